/// <summary>
/// Logs nothing.
/// </summary>
public class GAEmptyLogger : IGALogger
{
	/// <summary>
	/// Each call accepts its arguments and does nothing, so nothing is logged.
	/// </summary>
	public void log (string a_Message) { }
	public void logStartRequest (string a_Url) { }
	public void logSuccessfulRequest (string a_Url) { }
	public void logFailedRequest (string a_Url, string a_Error) { }
}
