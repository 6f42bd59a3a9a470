using UnityEngine;
using P31RestKit;
using System;
using System.Collections.Generic;

[AddComponentMenu("Adventure Framework/Managers/Dialogue Manager")]
public class adv_DialogueManager : adv_DialogueInterfaceType
{
	/// <summary>
	/// Single live instance. OnEnable destroys any later copy, and OnDestroy clears this only when
	/// the instance being destroyed is the one held here.
	/// </summary>
	public static adv_DialogueManager 		  	m_DialogueManager;
	private adv_DialogueTree       		  		m_CurrentTree;
	private int										m_CurrentNodeIndex = 0;
	public adv_DlgSpeechGUI						m_SpeechGUI;

	/* FLAGS */
	public bool									m_StopMovement = true;
	public bool									m_InDialogue = false;
	public bool		  							m_InChoice = false;

	/* VOICE */
	public AudioSource							m_AudioSource;

	/* SPEAK COUNT */
	public Dictionary<string, int>				m_CharSpeakCount = new Dictionary<string,int>();
	string 										m_CurrentNPC;

	/* CAMERA */
	float										m_CamSwitchTimer = 0;
	public float								m_CameraSwitchThreshold = 2.0f;

	/* AUDIO */
	public float								m_MasterVoiceVolume = 1.0f;

	/* OPTIMIZE */	
	public bool									m_HasLoadedGUIs;

	/* EVENTS */
	public static event Action<adv_DialogueTree> DialogueStartedDelegate;
	public static event Action<adv_DialogueTree> DialogueCompleteDelegate;
	public static event Action DialogueGUIOpenedDelegate;

	// this function is the actual event dispatch call
	static private void DialogueStartedEvent(adv_DialogueTree a_Dialogue)
	{
		if (DialogueStartedDelegate != null)
		{
			DialogueStartedDelegate( a_Dialogue );
		}
	}
	
	// this function is the actual event dispatch call
	static private void DialogueCompleteEvent(adv_DialogueTree a_Dialogue)
	{
		if (DialogueCompleteDelegate != null)
		{
			DialogueCompleteDelegate( a_Dialogue );
		}
	}

	// this function is the actual event dispatch call
	static private void DialogueGUIOpenedEvent()
	{
		if (DialogueGUIOpenedDelegate != null)
		{
			DialogueGUIOpenedDelegate( );
		}
	}

	void OnEnable()
	{
		if(m_DialogueManager != null && m_DialogueManager != this)
		{
			// A second manager removes its whole GameObject and returns before building a dialogue
			// interface, so only the first instance ever registers the node actions.
			DestroyObject(gameObject);
			return;
		}
		m_DialogueManager = this;

		// The interface constructor reads m_DialogueManager, so the assignment above has to come
		// first or the actions bind to null.
		adv_DialogueDialogueInterface.m_DlgInterface = new adv_DialogueDialogueInterface();

		m_SpeechGUI.Close();
	}

	void Update()
	{
		if(m_InDialogue)
		{
			// Counts up only while a dialogue runs and never resets in the code here.
			m_CamSwitchTimer += Time.deltaTime;
		}
	}

	void OnDestroy()
	{
		if(m_DialogueManager == this)
		{
			m_DialogueManager = null;
		}
	}

	void OnLevelWasLoaded(int a_Level)
	{
		m_SpeechGUI.Close();
	}

	/*
	 * START DIALOGUE is the public function that begins a dialogue session with the provided dialogue tree.
	 * 
	 * NOTE: The initial node for the tree is executed, so you don't need to call Continue to go to the next NODE. (speech or bubbletext, whatever)
	*/
	public void StartDialogue(adv_DialogueTree a_Tree)
	{
		if(!m_InDialogue)
		{
			// Reset per session so EndDialogue unloads assets only when this session actually
			// opened a speech or choice GUI.
			m_HasLoadedGUIs = false;
		
			/* GET CHAR DATA */
			m_CurrentNPC = a_Tree.m_Owner.m_CharacterID;
			// Seed a zero count so EndDialogue's increment and the SetSpeakCount actions always
			// find a key for this NPC.
			if(!m_CharSpeakCount.ContainsKey(m_CurrentNPC))
			{
				m_CharSpeakCount.Add(m_CurrentNPC, 0);
			}

			this.m_CurrentTree = a_Tree;
			this.m_CurrentNodeIndex = 0;
			this.m_InDialogue = true;

			// Processing the root here means callers must not call Continue to reach the first
			// node. Index 0 is taken to be the root.
			m_CurrentTree.GetRoot().Process();

			// Fired after the root has processed, so listeners see a dialogue whose first node is
			// already showing.
			DialogueStartedEvent(a_Tree);
		}
	}
	/* SWICH DIALOGUE switches the current dialogue with the next dialogue with a specified identifier. */
	public void SwitchDialogue(string a_Identifier)
	{
		jalvibexDebug.Log("Switching to " + a_Identifier);
		// Read the trees before EndDialogue, because that call nulls m_CurrentTree. Only trees on
		// the same GameObject can be switched to.
		adv_DialogueTree [] t_Dialogues = m_CurrentTree.gameObject.GetComponents<adv_DialogueTree>();

		// normal end dialogue stuff, but we don't want to persist the speak count.
		EndDialogue(false);
		DeactivateGUIs();

		foreach(adv_DialogueTree d in t_Dialogues)
		{
			if(d.m_Identifier == a_Identifier)
			{
				StartDialogue(d);
				break;
			}
		}
	}

	public void SetCurrentTree(adv_DialogueTree a_Tree)
	{
		m_CurrentTree = a_Tree;
	}

	/* CONTINUE executes the next node based on the SELECTION INDEX in the current speech node. or....close if the dialogue has ended.*/
	public void Continue()
	{
		if(m_CurrentTree != null && m_CurrentTree.GetNode(m_CurrentNodeIndex) != null)
		{
			// Advance only once the current node reports it is finished. Otherwise the same node
			// is processed again.
			if(m_CurrentTree.GetNode(m_CurrentNodeIndex).FinishedProcessing())
			{
				NextNode();
			}
		}

		// A next index of -1 marks the end of the tree.
		if(m_CurrentNodeIndex == -1)
		{
			EndDialogue();
		}
		else
		{
			if(m_CurrentTree != null && m_CurrentTree.GetNode(m_CurrentNodeIndex) != null)
			{
				m_CurrentTree.GetNode(m_CurrentNodeIndex).Process();
			}
		}
	}

	public void NextNode()
	{
		m_CurrentTree.GetNode(m_CurrentNodeIndex).Reset();
		// Reset runs before GetNext, so the next index comes from the node after it has been
		// reset.
		m_CurrentNodeIndex = m_CurrentTree.GetNode(m_CurrentNodeIndex).GetNext();
	}

	/* EVENT CALLED TO CLOSE OUT A DIALOGUE SEQUENCE MID STREAM.*/
	public void EndDialogue(bool a_AddToCount = true)
	{
		if(m_InDialogue)
		{

			if(a_AddToCount)
				m_CharSpeakCount[m_CurrentNPC]++;
	
			// Keep a local reference because the listeners are called after m_CurrentTree has been
			// cleared.
			adv_DialogueTree curTree = m_CurrentTree;
			m_CurrentNodeIndex = 0;
			m_CurrentTree = null;
			// State is cleared before listeners run, so a DialogueCompleteDelegate handler can
			// start a new dialogue.
			m_InDialogue = false;
			m_InChoice = false;

			/* DEACTIVATE */
			DeactivateGUIs();

			if(m_AudioSource != null)
			{
				m_AudioSource.Stop();
				m_AudioSource.clip = null;
			}

			if(a_AddToCount)
			{
				DialogueCompleteEvent (curTree);
			}

			curTree = null;
			// final cleanup for the frame
			if(m_HasLoadedGUIs)
			{
				// Only done when a GUI was shown this session, because unloading is costly.
				Resources.UnloadUnusedAssets();
			}
		}
	}

	/* SEND DIALOGUE OBJECTIVE gets called by the dialogue quest objective */
	public void SendDialogueObjective(string a_Tag)
	{
		/* SEND UPDATE */
		jalvibexDebug.Log("Sending Dialogue Objective: " + a_Tag);
		adv_DialogueCallbackManager.m_DlgCallbackManager.Interacted(a_Tag);
	}

	/* SPEAK COUNT FUNCTIONS */
	public int GetCharSpeakCount(string a_CharTag)
	{
		if(a_CharTag == "#Self")
		{
			// "#Self" resolves to the owner of the running tree and needs an active dialogue,
			// since m_CurrentTree is null outside one.
			return this.GetCharSpeakCount(m_CurrentTree.m_Owner.m_CharacterID);
		}
		else if(m_CharSpeakCount.ContainsKey(a_CharTag))
		{
			return m_CharSpeakCount[a_CharTag];
		}
		
		return 0;
	}

	public void SetSpeakCount(string a_NPC, string a_Value)
	{
		int t_Test;
		// A non-numeric value leaves the count as it was and only logs a warning.
		if(int.TryParse(a_Value, out t_Test))
		{
			m_CharSpeakCount[a_NPC] = t_Test;
		}
		else
		{
			jalvibexDebug.LogWarning("Invalid Speak Count: " + a_Value + " for " + a_NPC);
		}

	}

	public void SetSpeakCount(string a_Value)
	{
		int t_Test;
		if(int.TryParse(a_Value, out t_Test))
		{
			m_CharSpeakCount[m_CurrentNPC] = t_Test;
		}
		else
		{
			jalvibexDebug.LogWarning("Invalid Speak Count: " + a_Value);
		}
	}

	public void SetRandomSpeakCountInRange(string a_Range)
	{
		int t_Test;
		if(int.TryParse(a_Range, out t_Test))
		{
			// The upper bound is exclusive, so "3" gives 0, 1 or 2. A range of 0 gives 0.
			m_CharSpeakCount[m_CurrentNPC] = UnityEngine.Random.Range(0, t_Test);
		}
		else
		{
			jalvibexDebug.LogWarning("Invalid Speak Count Range: " + a_Range);
		}
	}

	/* SPEECH FUNCTIONS */
	public void DisplaySpeechGUI(adv_CharacterData a_Speaker, string a_Text, string a_AudioToPlay, bool a_IsLastSpeech)
	{
		DialogueGUIOpenedEvent();

		m_HasLoadedGUIs = true;

		if(m_AudioSource != null)
		{
			m_AudioSource.Stop();
		}
		m_SpeechGUI.Initialise(a_Speaker, a_Text, a_AudioToPlay, a_IsLastSpeech);
		m_InChoice = false;
	}

	public void DisplayChoiceGUI(adv_CharacterData a_Speaker, string a_Text, string[] a_ChoiceText, int a_Default, string a_AudioToPlay)
	{
		DialogueGUIOpenedEvent();

		m_HasLoadedGUIs = true;

		if(m_AudioSource != null)
		{
			m_AudioSource.Stop();
		}
		
		m_InChoice = true;
	}

	public void DeactivateGUIs()
	{
		m_SpeechGUI.Close();
		if(m_AudioSource != null)
		{
			m_AudioSource.Stop();
		}			
	}

	/* AUDIO PLAYER */
	public void PlayAudio(string a_Name)
	{
		/* IF WE HAVE SOUNDS, GET THE CORRECT SOUND AND PLAY IT!*/
		adv_DialogueAudioDatabase t_Database = m_CurrentTree.gameObject.GetComponent<adv_DialogueAudioDatabase>();
		if(t_Database != null)
		{
			AudioClip sound = t_Database.GetSound(a_Name);
			if(sound != null && m_AudioSource != null)
			{
				// The user's voice setting, defaulting to 1, is scaled by the master volume. For
				// example 0.5 * 0.8 = 0.4.
				m_AudioSource.volume = SecurePlayerPrefsiCloud.GetFloat("volumeVoice", 1.0f, false) * m_MasterVoiceVolume;
				m_AudioSource.clip = sound;
				m_AudioSource.Play();
			}
		}
	}

	/* SERIALIZATION */
	public string CharSpeakDataToJSON()
	{
		string t_JSON = string.Empty;
		try
		{
			// If JsonFx throws, MiniJSON is tried next. If both fail the result is an empty
			// string.
			t_JSON = JsonFx.Json.JsonWriter.Serialize(m_CharSpeakCount);
		}
		catch(Exception e)
		{
			jalvibexDebug.Log("JsonWriter exception caught! Exception:\n" + e.ToString());
			try
			{
				t_JSON = MiniJSONKyle.Json.Serialize(m_CharSpeakCount);
			}
			catch(Exception exc)
			{
				jalvibexDebug.LogError("MiniJson Exception caught! Cannot continue! Exception:\n" + exc.ToString());
				return string.Empty;
			}
		}

		return t_JSON;
	}

	public void LoadCharSpeakDataFromJSON(string a_JSON)
	{
		// Replaces the whole dictionary rather than merging into it.
		m_CharSpeakCount = JsonFx.Json.JsonReader.Deserialize< Dictionary<string,int> >(a_JSON);
	}
}
