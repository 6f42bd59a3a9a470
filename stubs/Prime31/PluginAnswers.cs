// Part of the Prime31 stand-ins: raises the plug-ins' answers on a later frame, as the native plug-ins'
// messages arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	internal class PluginAnswers : MonoBehaviour
	{
		private static PluginAnswers s_Instance;
		private readonly List<Action> m_Pending = new List<Action>();
		private readonly List<Action> m_Due = new List<Action>();

		// The plug-in's object that lives through scene loads, made on first use.
		internal static T Persistent<T>(ref T a_Instance) where T : MonoBehaviour
		{
			if (a_Instance == null)
			{
				GameObject l_Object = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(l_Object);
				a_Instance = l_Object.AddComponent<T>();
			}
			return a_Instance;
		}

		// Answers given in one frame are raised in the next one.
		internal static void Later(Action a_Answer)
		{
			Persistent(ref s_Instance).m_Pending.Add(a_Answer);
		}

		private void Update()
		{
			Action[] l_Due = m_Due.ToArray();
			m_Due.Clear();
			m_Due.AddRange(m_Pending);
			m_Pending.Clear();
			foreach (Action l_Answer in l_Due) l_Answer();
		}
	}
}
