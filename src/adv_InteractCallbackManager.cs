/*
 * Lets world objects report an interaction by object ID, and forwards it to every callback
 * registered for that ID with the arguments (1, false). The first instance to wake becomes the
 * static m_InteractManager and owns the callback table. Registering again with the same delegate
 * is ignored, so each watcher fires once per interaction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Adventure Framework/Managers/Interact Callback Manager")]
public class adv_InteractCallbackManager : MonoBehaviour
{
	public static adv_InteractCallbackManager m_InteractManager;
	private Dictionary< string, List< Action<int, bool> > > m_CallbackDB;

	void Awake()
	{
		if(m_InteractManager != null && m_InteractManager != this)
		{
			return;
		}
		m_InteractManager = this;
		
		m_CallbackDB = new Dictionary<string, List<Action<int,bool>>>();

	}
	
	public void Interacted(string a_ObjectID)
	{
		if(m_CallbackDB.ContainsKey(a_ObjectID))
		{
			foreach(Action<int,bool> callback in m_CallbackDB[a_ObjectID])
			{			
				callback(1, false);
			}
		}
	}
	
	public void AddWatch(string a_ObjectID, Action <int, bool> a_Callback)
	{
		if(!m_CallbackDB.ContainsKey(a_ObjectID))
		{
			m_CallbackDB.Add(a_ObjectID, new List<Action<int, bool>>());
		}

		if(!m_CallbackDB[a_ObjectID].Contains(a_Callback))
		{
			m_CallbackDB[a_ObjectID].Add(a_Callback);
		}
	}
	
	public void RemoveWatch(string a_ObjectID, Action<int, bool> a_Callback)
	{
		if(m_CallbackDB.ContainsKey(a_ObjectID))
		{
			if(m_CallbackDB[a_ObjectID].Contains(a_Callback))
			{			
				m_CallbackDB[a_ObjectID].Remove(a_Callback);
			}
		}
	}
}
