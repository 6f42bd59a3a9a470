using System;
using UnityEngine;

/// <summary>
/// The message popup: a text with OK, or with Yes and No. Hiding it clears the button events, so a
/// later popup's buttons never reach an earlier caller.
/// </summary>
public class PopupMessageManager : MonoBehaviour
{
	public static event Action OKButtonPressed;
	public static event Action YesButtonPressed;
	public static event Action NoButtonPressed;
	private static void OKButtonPressedEvent () { if (OKButtonPressed != null) { OKButtonPressed(); } }
	private static void YesButtonPressedEvent () { if (YesButtonPressed != null) { YesButtonPressed(); } }
	private static void NoButtonPressedEvent () { if (NoButtonPressed != null) { NoButtonPressed(); } }

	private static PopupMessageManager m_Instance;

	public GameObject m_PopupRoot;
	public UILabel m_MessageLabel;
	public GameObject m_Blocker;
	public GameObject m_Background;
	public GameObject m_OKButton;
	public GameObject m_YesButton;
	public GameObject m_NoButton;

	private void Awake ()
	{
		m_Instance = this;
		m_PopupRoot.SetActive(false);
	}

	/// <summary>
	/// Shows a_Message with an OK button (a_ShowOKButton) or Yes and No; the other flags show the
	/// message label, the blocker behind the popup and its background.
	/// </summary>
	public static void ShowPopup (string a_Message, bool a_ShowOKButton, bool a_ShowMessage, bool a_ShowBlocker, bool a_ShowBackground)
	{
		Debug.Log("PopupMessageManager: " + a_Message);
		if (m_Instance == null)
		{
			Debug.LogWarning("No popup to show [" + a_Message + "] in!");
			return;
		}
		m_Instance.m_MessageLabel.text = a_Message;
		m_Instance.m_MessageLabel.gameObject.SetActive(a_ShowMessage);
		m_Instance.m_Blocker.SetActive(a_ShowBlocker);
		m_Instance.m_Background.SetActive(a_ShowBackground);
		m_Instance.m_OKButton.SetActive(a_ShowOKButton);
		m_Instance.m_YesButton.SetActive(!a_ShowOKButton);
		m_Instance.m_NoButton.SetActive(!a_ShowOKButton);
		m_Instance.m_PopupRoot.SetActive(true);
	}

	public static void HidePopup ()
	{
		OKButtonPressed = null;
		YesButtonPressed = null;
		NoButtonPressed = null;
		if (m_Instance != null)
		{
			m_Instance.m_PopupRoot.SetActive(false);
		}
	}

	private void OnOKClicked ()
	{
		OKButtonPressedEvent();
	}

	private void OnYesClicked ()
	{
		YesButtonPressedEvent();
	}

	private void OnNoClicked ()
	{
		NoButtonPressedEvent();
	}
}
