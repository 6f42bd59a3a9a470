using UnityEngine;

/// <summary>
/// The graphics tier, kept in prefs; by default the tier this device's memory class allows.
/// </summary>
public static class JALVIBEXQuality
{
	private const string PLAYER_PREFS_QUALITY_LEVEL = "PPrefsQualityLevel";

	public static JALVIBEXQualityLevel DeviceQualityLevel
	{
		get
		{
			int l_Memory = SystemInfo.systemMemorySize;
			if (l_Memory < 512) { return JALVIBEXQualityLevel.Low; }
			if (l_Memory < 1024) { return JALVIBEXQualityLevel.Medium; }
			if (l_Memory < 2048) { return JALVIBEXQualityLevel.High; }
			return JALVIBEXQualityLevel.Ultra;
		}
	}

	public static JALVIBEXQualityLevel CurrentQualityLevel
	{
		get { return (JALVIBEXQualityLevel)PlayerPrefs.GetInt(PLAYER_PREFS_QUALITY_LEVEL, (int)DeviceQualityLevel); }
		set { PlayerPrefs.SetInt(PLAYER_PREFS_QUALITY_LEVEL, (int)value); }
	}
}
