using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 	Named clocks for timing loads; a stop logs the time since the latest start.
/// </summary>
public static class TimingLogger
{
	private static Dictionary<string, float> m_Clocks = new Dictionary<string, float>();
	private static string m_LatestClock = null;

	public static void StartClock(string a_Name)
	{
		m_Clocks[a_Name] = Time.realtimeSinceStartup;
		m_LatestClock = a_Name;
	}

	public static void StopClock(string a_Name)
	{
		string l_Started = m_Clocks.ContainsKey(a_Name) ? a_Name : m_LatestClock;
		if (l_Started == null)
		{
			Debug.LogWarning("TimingLogger: no clock running for " + a_Name);
			return;
		}
		Debug.Log("TimingLogger: " + a_Name + " took " + (Time.realtimeSinceStartup - m_Clocks[l_Started]) + "s since " + l_Started);
		m_Clocks.Remove(l_Started);
		m_LatestClock = null;
	}
}
