/// <summary>
/// What a request to the game server was: its text, its type and the data the reply is matched with.
/// </summary>
public class ServerRequestData
{
	public string m_RequestString;
	public object m_RequestData;
	public ServerMessageType m_MessageType;
}
