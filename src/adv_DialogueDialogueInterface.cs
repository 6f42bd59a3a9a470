/*
 * Supplies the dialogue editor's node interface with the names of the dialogue manager's actions
 * and methods. Its constructor fills the base-class name arrays and registers itself as the static
 * m_DlgInterface. While the game is playing, it then binds each name to a method on
 * adv_DialogueManager.m_DialogueManager. A node can then call that method by the shown string.
 */
using UnityEngine;
using System;

public class adv_DialogueDialogueInterface : adv_DialogueNodeInterface
{
	static public adv_DialogueDialogueInterface		m_DlgInterface;

	string[]										_AvailableVariables = new string[]{string.Empty};
	string[]										_VariableTypes = new string[]{"BOOL"};
	string[]										_AvailableMethods = new string[]{"Get Speak Count"};
	string[]										_MethodReturnTypes = new string[]{"INT"};
	adv_DialogueNodeInterface.CustomWindows[]		_OpenCustomWindowM = new adv_DialogueNodeInterface.CustomWindows[]{adv_DialogueNodeInterface.CustomWindows.CHAR_PICKER};
	
	string[]										_Actions = new string[]{ "Switch Dialogue", 
																			 "Send Objective", 
																			 "Set Tree Speak Count",
																		     "Randomise Count in Range"};

	/// <summary>
	/// One entry per action in _Actions, left at the enum's default value, so the two arrays line
	/// up index for index.
	/// </summary>
	adv_DialogueNodeInterface.CustomWindows[]		_OpenCustomWindowA = new adv_DialogueNodeInterface.CustomWindows[4];

	public adv_DialogueDialogueInterface()
	{
		// call the base initialise to setup the member variables
		m_AvailableVariables = _AvailableVariables;
		m_VariableTypes = _VariableTypes;
		m_AvailableMethods = _AvailableMethods;
		m_MethodReturnTypes = _MethodReturnTypes;
		m_ActionList = _Actions;
		m_OpenCustomWindowM = _OpenCustomWindowM;
		m_OpenCustomWindowA = this._OpenCustomWindowA;
		// Must be set before PopulateFunctions below, whose null check on m_DlgInterface would
		// otherwise fail and leave m_Populated false.
		m_DlgInterface = this;
		
		// do the rest of the initialisation
		if(Application.isPlaying)
		{
			m_InterfaceObject = adv_DialogueManager.m_DialogueManager;
			PopulateFunctions();
		}
	}
	
	protected override void PopulateFunctions ()
	{
		base.PopulateFunctions();
		
		if(m_DlgInterface != null)
		{
			adv_DialogueManager manager = (adv_DialogueManager)m_InterfaceObject;
			
			/* ACTIONS */
			m_Actions.Add(_Actions[0], new Action<string>(manager.SwitchDialogue));
			m_Actions.Add(_Actions[1], new Action<string>(manager.SendDialogueObjective));
			// Action<string> selects the one-argument SetSpeakCount overload, which writes the
			// count of the NPC currently in dialogue.
			m_Actions.Add(_Actions[2], new Action<string>(manager.SetSpeakCount)); 
			// The node's string is read as an exclusive upper bound: "5" stores a random count
			// from 0 to 4.
			m_Actions.Add(_Actions[3], new Action<string>(manager.SetRandomSpeakCountInRange));
			
			/* FUNCTIONS */
			m_IntFunctions.Add(_AvailableMethods[0], new Func<string, int>(manager.GetCharSpeakCount));
			
			m_Populated = true;
		}
		else
		{
			jalvibexDebug.LogError("Population failed! InterfaceObject is null!");
			m_Populated = false;
		}			
	}
}
