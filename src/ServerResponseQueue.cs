using System.Collections.Generic;

#region Server Response
/// <summary>
/// State structure that stores data returned from the server as well as the original request object.
/// </summary>
public class ServerResponse
{
	public ServerStateObject m_ServerStateObject;
	public string m_Response;
	public string m_ErrorMessage;	// "" string if there was no error?
	
	/// <summary>
	/// Non-error responses get string.Empty as the error message.
	/// </summary>
	public ServerResponse(ServerStateObject serverStateObject, string response)
		: this(serverStateObject, response, string.Empty)
	{
	}
	
	public ServerResponse(ServerStateObject serverStateObject, string response, string errorMessage)
	{
		m_ServerStateObject = serverStateObject;
		m_Response = response;
		m_ErrorMessage = errorMessage;
	}
		
	// Purely getter for easier acccess
	public ServerMessageType MessageType
	{
		get
		{
			return m_ServerStateObject.m_ServerRequestData.m_MessageType;
		}
	}
}

/// <summary>
/// Class that catches all of the server responses and errors.
/// </summary>
public static class ServerResponseQueue
{
	/// <summary>
	/// Shared by network threads and the main thread. Every access must lock the queue instance
	/// itself, as JALVIBEXServerManager.Update does. Reassigning either field would split the lock.
	/// </summary>
	public static Queue<ServerResponse> m_ServerResponses = new Queue<ServerResponse>();
	public static Queue<ServerResponse> m_ServerResponseErrors = new Queue<ServerResponse>();
	
	// As we receive a new server response, we add it to the queue
	// We make it add to queue of whatever thread it was received on, so access it instead of using any Unity functions
	public static void AddNewServerResponse(ServerStateObject a_ServerStateObject, string a_Response)
	{
		AddNewServerResponse(new ServerResponse(a_ServerStateObject, a_Response));
	}
	public static void AddNewServerResponse(ServerResponse a_ServerResponse)
	{
		lock (m_ServerResponses)
		{
			m_ServerResponses.Enqueue(a_ServerResponse);
		}
	}
	
	public static void AddNewServerResponseError(ServerStateObject a_ServerStateObject, string a_Response, string a_ErrorMessage)
	{
		AddNewServerResponseError(new ServerResponse(a_ServerStateObject, a_Response, a_ErrorMessage));
	}
	public static void AddNewServerResponseError(ServerResponse a_ServerResponse)
	{
		lock (m_ServerResponseErrors)
		{
			m_ServerResponseErrors.Enqueue(a_ServerResponse);
		}
	}
}
#endregion
