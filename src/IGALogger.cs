/// <summary>
/// Where the analytics hits' progress is logged.
/// </summary>
public interface IGALogger
{
	void log (string a_Message);
	void logStartRequest (string a_Url);
	void logSuccessfulRequest (string a_Url);
	void logFailedRequest (string a_Url, string a_Error);
}
