using UnityEngine;

/// <summary>
/// The graphics tier, kept in prefs; by default the tier this device's memory class allows. A change is
/// only taken as safe once it is committed (SetGraphicsChangeCompletedSuccessfully).
/// </summary>
public static class JALVIBEXQuality
{
	private const string PLAYER_PREFS_QUALITY_LEVEL = "PPrefsQualityLevel";
	private const string PLAYER_PREFS_PREV_QUALITY_LEVEL = "PPrefsPrevQualityLevel";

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

	public static bool IsLowPerformanceDevice () { return DeviceQualityLevel == JALVIBEXQualityLevel.Low; }
	public static bool IsStandardPerformanceDevice () { return DeviceQualityLevel == JALVIBEXQualityLevel.Medium; }
	public static bool IsHighPerformanceDevice () { return DeviceQualityLevel == JALVIBEXQualityLevel.High; }
	public static bool IsUltraHighPerformanceDevice () { return DeviceQualityLevel == JALVIBEXQualityLevel.Ultra; }

	/// <summary>
	/// The last tier known to run well on this device.
	/// </summary>
	public static JALVIBEXQualityLevel PrevQualityLevel
	{
		get { return (JALVIBEXQualityLevel)PlayerPrefs.GetInt(PLAYER_PREFS_PREV_QUALITY_LEVEL, (int)CurrentQualityLevel); }
	}

	public static void SetGraphicsChangeCompletedSuccessfully ()
	{
		PlayerPrefs.SetInt(PLAYER_PREFS_PREV_QUALITY_LEVEL, (int)CurrentQualityLevel);
	}

	/// <summary>
	/// Sets the engine's quality to the current tier, its costly changes too when asked.
	/// </summary>
	public static void ApplySettings (bool a_ApplyExpensiveChanges)
	{
		QualitySettings.SetQualityLevel((int)CurrentQualityLevel, a_ApplyExpensiveChanges);
	}
}
