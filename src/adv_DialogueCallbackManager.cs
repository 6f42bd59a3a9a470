/*
 * Tracks, for each dialogue objective tag or object ID, a list of watcher callbacks, and calls
 * every watcher for an ID with (1, false) whenever Interacted reports that ID. The first instance
 * to wake becomes the static m_DlgCallbackManager and owns the table, so AddWatch and RemoveWatch
 * must be called on it after its Awake has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Adventure Framework/Managers/Dialogue Callback Manager")]
public class adv_DialogueCallbackManager : MonoBehaviour
{
	public static adv_DialogueCallbackManager m_DlgCallbackManager;
	private Dictionary< string, List< Action<int, bool> > > m_CallbackDB;
	
	void Awake()
	{
		if(m_DlgCallbackManager != null && m_DlgCallbackManager != this)
		{
			return;
		}
		m_DlgCallbackManager = this;
		
		m_CallbackDB = new Dictionary<string, List<Action<int,bool>>>();

	}
	
	public void Interacted(string a_ObjectID)
	{
		if(m_CallbackDB.ContainsKey(a_ObjectID))
		{
			// Callbacks must not add or remove watches for this same ID while they run, because
			// the list is being enumerated here.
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
	
	public void RemoveWatch(string a_ObjectID, Action <int, bool> a_Callback)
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
