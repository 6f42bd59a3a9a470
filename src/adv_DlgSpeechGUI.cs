/*
 * Speech panel for one dialogue line. The four-argument Initialise fills in the name, text and
 * portrait, shows the panel, plays the line's audio, labels the next button and shows the good or
 * bad icon set. Releasing Space, or calling DefaultClose, asks the dialogue manager to continue,
 * while Close hides the panel.
 */
using UnityEngine;

public class adv_DlgSpeechGUI : Generic_GUI
{
	public UILabel m_Text;
    public UILabel m_NameText;
    public UITexture m_CharPortrait;
	public UILabel m_NextButtonLabel;
    
    public GameObject m_GoodParent;
    public GameObject m_BadParent;

	protected bool m_DisableInput;
	
	/// <summary>
	/// The parameterless overload only logs; the panel is set up through the four-argument one.
	/// </summary>
	public override void Initialise()
	{
		jalvibexDebug.Log("You cannot use a default constructor for a DialogueSpeechGUI");
	}
	
	#region Unity Functions
	void Start()
	{		
	
	}

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Space) && m_DisableInput == false)
		{
			DefaultClose();
		}
	}
	#endregion
	
	public void Initialise(adv_CharacterData a_Character, string a_Text, string a_AudioToPlay, bool a_IsLastSpeech)
	{
        m_NameText.text = a_Character.CharacterNameTranslated;
		m_Text.text = a_Text;
		
        // Set Character Portrait
        m_CharPortrait.mainTexture = a_Character.GetPortrait();

		Enable();
	
	    // Play Audio
        adv_DialogueManager.m_DialogueManager.PlayAudio(a_AudioToPlay);

		// Set text to close or continue
		if(m_NextButtonLabel != null)
		{
			if(a_IsLastSpeech)
			{
				m_NextButtonLabel.text = I18nManager.GetTranslatedString("TapToStart");
			}
			else
			{
				m_NextButtonLabel.text = I18nManager.GetTranslatedString("TapToContinue");
			}
		}

        // Show Good/Bad Icons
        if(m_GoodParent != null && m_BadParent != null)
        {
            // Exactly one icon set shows, and only when both parents are assigned.
            m_GoodParent.SetActive(a_Character.m_IsGoodGuy);
            m_BadParent.SetActive(!a_Character.m_IsGoodGuy);
        }	
	}
	
	public override void DefaultClose()
	{
        // Continue Dialogue
        adv_DialogueManager.m_DialogueManager.Continue();
	}
	
	public void Close()
	{
		Disable();
	}
}
