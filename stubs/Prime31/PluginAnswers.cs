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

		// Answers given in one frame are raised in the next one.
		internal static void Later(Action a_Answer)
		{
			if (s_Instance == null)
			{
				GameObject l_Object = new GameObject("Prime31PluginAnswers");
				DontDestroyOnLoad(l_Object);
				s_Instance = l_Object.AddComponent<PluginAnswers>();
			}
			s_Instance.m_Pending.Add(a_Answer);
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
