using System;

/* DIALOGUE NODE is one line of a conversation: its speaker says the translated text and its voice clip
 * plays. The line counts as finished once shown and its voice has ended, so a Continue meanwhile keeps
 * it on screen. A node may first run one of adv_DialogueDialogueInterface's actions; one with no text
 * then goes on, unless its action started another tree. */
[Serializable]
public class adv_DialogueNode
{
	public string m_SpeakerID;			// empty: the tree's owner speaks
	public string m_TextTag;
	public string m_AudioName;
	public int m_Next = -1;				// -1 ends the dialogue
	public string m_Action;				// empty: no action
	public string m_ActionArgument;

	[NonSerialized]
	public adv_DialogueTree m_Tree;
	[NonSerialized]
	bool m_Shown;

	public void Process()
	{
		if(m_Shown)
		{
			return;
		}
		m_Shown = true;

		if(!string.IsNullOrEmpty(m_Action))
		{
			if(RunActionStartedATree())
			{
				return;
			}
			if(string.IsNullOrEmpty(m_TextTag))
			{
				adv_DialogueManager.m_DialogueManager.Continue();
				return;
			}
		}

		adv_CharacterData t_Speaker = string.IsNullOrEmpty(m_SpeakerID) ? m_Tree.m_Owner.m_DlgData : adv_CharacterManager.m_CharManager.GetCharData(m_SpeakerID);
		adv_DialogueManager.m_DialogueManager.DisplaySpeechGUI(t_Speaker, I18nManager.GetTranslatedString(m_TextTag), m_AudioName, m_Next == -1);
	}

	bool RunActionStartedATree()
	{
		bool t_Started = false;
		Action<adv_DialogueTree> t_OnStarted = delegate { t_Started = true; };
		adv_DialogueManager.DialogueStartedDelegate += t_OnStarted;
		adv_DialogueDialogueInterface.m_DlgInterface.m_Actions[m_Action](m_ActionArgument);
		adv_DialogueManager.DialogueStartedDelegate -= t_OnStarted;
		return t_Started;
	}

	public bool FinishedProcessing()
	{
		UnityEngine.AudioSource t_Voice = adv_DialogueManager.m_DialogueManager.m_AudioSource;
		return m_Shown && (t_Voice == null || !t_Voice.isPlaying);
	}

	public void Reset()
	{
		m_Shown = false;
	}

	public int GetNext()
	{
		return m_Next;
	}
}
