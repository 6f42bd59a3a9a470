using UnityEngine;

/// <summary>
/// Logs the analytics hits to the console.
/// </summary>
public class GADebugLogger : IGALogger
{
	public void log (string a_Message) { Debug.Log("GA: " + a_Message); }
	public void logStartRequest (string a_Url) { Debug.Log("GA: sending " + a_Url); }
	public void logSuccessfulRequest (string a_Url) { Debug.Log("GA: sent " + a_Url); }
	public void logFailedRequest (string a_Url, string a_Error) { Debug.LogWarning("GA: failed [" + a_Error + "] " + a_Url); }
}
