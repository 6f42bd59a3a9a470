/*
 * Name-entry popup for one hotseat player. ShowNameEntry shows a 1-based player number and
 * prefills a translated default name, and submitting hands the typed text to the stored callback
 * once before hiding the popup.
 */
using UnityEngine;

public class HotseatPlayerNameEntry : MonoBehaviour
{
	public GameObject m_Root;
	public I18nUILabelPrefixSuffix m_Description;
	public UIInput m_InputLabel;
	private System.Action<string> m_NameEnteredCallback;

	public string InputText { get { return m_InputLabel.text; } }

	void Awake()
	{
		m_InputLabel.maxChars = 15;
		HideNameEntry();
	}

	void OnEnable()
	{
		m_InputLabel.validator += PlayerNameInputValidator;
	}

	void OnDisable()
	{
		m_InputLabel.validator -= PlayerNameInputValidator;
	}

	private char PlayerNameInputValidator(string currentText, char nextChar)
	{
		char outputChar = '\0';

		// Returns '\0' for any character typed once the text already holds 15 characters, matching
		// the maxChars set in Awake.
		if (currentText.Length < 15)
		{
			outputChar = nextChar;
		}

		return outputChar;
	}

	void OnClickSubmit()
	{
		if (m_NameEnteredCallback != null)
		{
			m_NameEnteredCallback(this.InputText);
		}

		HideNameEntry();
	}

	private void HideNameEntry()
	{
		// Clearing the callback means a later submit without a new ShowNameEntry calls nothing.
		m_NameEnteredCallback = null;
		m_Root.SetActive(false);
	}

	public void ShowNameEntry(int a_PlayerIndex, System.Action<string> a_NameEnteredCallback)
	{
		m_Description.IntValue = a_PlayerIndex + 1;

		m_InputLabel.text = I18nManager.GetTranslatedString("Player") + " " + (a_PlayerIndex + 1);

		m_NameEnteredCallback = a_NameEnteredCallback;
		m_Root.SetActive(true);
	}
}
