using UnityEngine;

/// <summary>
/// The realm overview's live player panels.
/// </summary>
public class AsyncReferenceHelper : MonoBehaviour
{
	public static AsyncReferenceHelper m_Instance;

	public PlayerWrapper[] m_PlayerData = new PlayerWrapper[0];

	private void Awake ()
	{
		m_Instance = this;
	}
}
