using System;

/// <summary>
/// A tower buff: damageBuff is added to the tower's damage multiplier while it is on.
/// </summary>
[Serializable]
public class BuffStat
{
	public int buffID;
	public float damageBuff;
}
