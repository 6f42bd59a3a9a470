using System.IO;
using UnityEngine;

/// <summary>
/// Whole text files on the device's own storage.
/// </summary>
public static class LocalStorage
{
	/// <summary>
	/// The file's text, or null when it can't be read.
	/// </summary>
	public static string ReadString(string a_FullPath)
	{
		try
		{
			return File.Exists(a_FullPath) ? File.ReadAllText(a_FullPath) : null;
		}
		catch (IOException l_Exception)
		{
			Debug.LogWarning("LocalStorage: couldn't read [" + a_FullPath + "]: " + l_Exception.Message);
			return null;
		}
	}

	/// <summary>
	/// Writes the text, making any missing folders first.
	/// </summary>
	public static void SaveString(string a_FullPath, string a_Contents)
	{
		string l_Folder = Path.GetDirectoryName(a_FullPath);
		if (!string.IsNullOrEmpty(l_Folder))
		{
			Directory.CreateDirectory(l_Folder);
		}
		File.WriteAllText(a_FullPath, a_Contents ?? string.Empty);
	}
}
