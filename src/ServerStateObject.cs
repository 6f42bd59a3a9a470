using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Net.Security;

/// <summary>
/// Server state object class.
/// </summary>
public class ServerStateObject
{
	public const int BUFFER_SIZE = 1024;
	
	public Socket m_Socket;										// http/https socket
	public byte[] m_Buffer = new byte[BUFFER_SIZE];				// Where we store the byte response from server
	public List<byte> m_AllBytesReceived = new List<byte>();	// As we received data, buffer gets overridden by next packet. Store all here.
	public StringBuilder m_StringBuilder = new StringBuilder();	// Buffer holds bytes, this is our string of received bytes (usually xml)
	public byte[] m_BytesToSend;								// The raw bytes sent to server
	public SocketError m_SocketError;							// Socket errors
	public NetworkStream m_NetworkStream;						// http stream
	public SslStream m_SSLStream;								// https stream
	
	/// <summary>
	/// Each instance owns its own request data. RequestString, RequestData and MessageType all
	/// forward to it, so replacing it changes all three.
	/// </summary>
	public ServerRequestData m_ServerRequestData = new ServerRequestData();
	// Alias getters because this object contains ServerRequestData now
	public string RequestString
	{
		get
		{
			return m_ServerRequestData.m_RequestString;
		}
		set
		{
			m_ServerRequestData.m_RequestString = value;
		}
	}
	
	// Supplementary data (easier to store away here than look up elsewhere)
	public object RequestData
	{
		// Holds whatever the Process methods cast back: UserDetails, a username string, a boxed
		// int, LeaderboardSubmit[] or LeaderboardRetrievalRequest, depending on MessageType.
		get
		{
			return m_ServerRequestData.m_RequestData;
		}
		set
		{
			m_ServerRequestData.m_RequestData = value;
		}
	}
	
	/// <summary>
	/// Server request message type.
	/// </summary>
	public ServerMessageType MessageType
	{
		get
		{
			return m_ServerRequestData.m_MessageType;
		}
		set
		{
			m_ServerRequestData.m_MessageType = value;
		}
	}
	
	public override string ToString ()
	{
		// RequestData is formatted by its own ToString, so arrays show only their type name.
		string l_String = "(SSO | MessageType [" + this.MessageType + "], Request [" + this.RequestString + "], RequestData [" + this.RequestData + "])";
		return l_String;
	}
}
