/// <summary>
/// A slow on a creep: slowFactor (0 to 1) of its speed is taken away for duration seconds.
/// </summary>
public class Slow
{
	public float duration;
	public float slowFactor;
}
