using UnityEngine;

/* JALVIBEX RESOURCES loads the game's assets from Resources. */
public static class jalvibexResources
{
	public static Object Load(string a_Path)
	{
		return Resources.Load(a_Path);
	}
}
