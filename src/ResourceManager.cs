/// <summary>
/// The player's resources, as GameControl keeps them.
/// </summary>
public static class ResourceManager
{
	public static int GetResourceVal (int a_ResourceID = 0)
	{
		return GameControl.GetResourceVal(a_ResourceID);
	}
}
