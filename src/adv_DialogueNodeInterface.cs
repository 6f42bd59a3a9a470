using System;
using System.Collections.Generic;

/* DIALOGUE NODE INTERFACE names the actions and the bool and int values a game system offers to dialogue
 * nodes; the name and type lists are what a node editor offers. */
public class adv_DialogueNodeInterface
{
	public enum CustomWindows
	{
		NONE,
		CHAR_PICKER
	}

	public string[] m_AvailableVariables;
	public string[] m_VariableTypes;
	public string[] m_AvailableMethods;
	public string[] m_MethodReturnTypes;
	public string[] m_ActionList;
	public CustomWindows[] m_OpenCustomWindowM;
	public CustomWindows[] m_OpenCustomWindowA;

	public adv_DialogueInterfaceType m_InterfaceObject;
	public Dictionary<string, Action<string>> m_Actions;
	public Dictionary<string, Func<string, bool>> m_BoolFunctions;
	public Dictionary<string, Func<string, int>> m_IntFunctions;
	public bool m_Populated;

	protected virtual void PopulateFunctions()
	{
		m_Actions = new Dictionary<string, Action<string>>();
		m_BoolFunctions = new Dictionary<string, Func<string, bool>>();
		m_IntFunctions = new Dictionary<string, Func<string, int>>();
	}
}
