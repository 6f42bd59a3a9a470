/// <summary>
/// A game server user.
/// </summary>
public class UserDetails
{
	public string m_UserID;
	public string m_ScreenName;
	public string m_DeviceID;
	public string m_Email;
}
