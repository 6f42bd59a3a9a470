// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: a plain runtime, not Unity.
// The engine part (EngineHost.cs) calls Awake, OnEnable, Start, Update... by name, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		private GameObject m_GameObject;

		internal void Attach(GameObject a_Object) { m_GameObject = a_Object; }

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public bool CompareTag(string a_Tag) { return m_GameObject.tag == a_Tag; }
		public Component GetComponent(Type a_Type) { return m_GameObject.GetComponent(a_Type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string a_Type) { return m_GameObject.GetComponent(a_Type); }
		public Component[] GetComponents(Type a_Type) { return m_GameObject.GetComponents(a_Type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type a_Type) { return m_GameObject.GetComponentInChildren(a_Type); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type a_Type, bool a_IncludeInactive = false) { return m_GameObject.GetComponentsInChildren(a_Type, a_IncludeInactive); }
		public T[] GetComponentsInChildren<T>(bool a_IncludeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(a_IncludeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		public void SendMessage(string a_Method, object a_Value = null, SendMessageOptions a_Options = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.SendMessage(a_Method, a_Value, a_Options);
		}

		public void SendMessage(string a_Method, SendMessageOptions a_Options) { m_GameObject.SendMessage(a_Method, null, a_Options); }

		public void BroadcastMessage(string a_Method, object a_Value = null, SendMessageOptions a_Options = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.BroadcastMessage(a_Method, a_Value, a_Options);
		}

		public void SendMessageUpwards(string a_Method, object a_Value = null, SendMessageOptions a_Options = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.SendMessageUpwards(a_Method, a_Value, a_Options);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_EnableCalled;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator a_Routine)
		{
			// No check for an inactive object is made, unlike Unity, which refuses to start a
			// coroutine on an inactive game object and logs an error.
			Coroutine l_Coroutine = new Coroutine(this, a_Routine, null);
			m_Coroutines.Add(l_Coroutine);
			l_Coroutine.Advance();
			return l_Coroutine;
		}

		public Coroutine StartCoroutine(string a_Method, object a_Value = null)
		{
			// A missing method gives null, so the coroutine is done at once with no message, where
			// Unity logs that it couldn't be started.
			IEnumerator l_Routine = (IEnumerator)Engine.Call(this, a_Method, a_Value, true);
			Coroutine l_Coroutine = new Coroutine(this, l_Routine, a_Method);
			m_Coroutines.Add(l_Coroutine);
			l_Coroutine.Advance();
			return l_Coroutine;
		}

		public void StopCoroutine(IEnumerator a_Routine) { m_Coroutines.RemoveAll(c => c.Stop(c.m_Root == a_Routine)); }
		public void StopCoroutine(Coroutine a_Coroutine) { m_Coroutines.RemoveAll(c => c.Stop(c == a_Coroutine)); }
		public void StopCoroutine(string a_Method) { m_Coroutines.RemoveAll(c => c.Stop(c.m_Method == a_Method)); }
		public void StopAllCoroutines() { m_Coroutines.RemoveAll(c => c.Stop(true)); }

		public void Invoke(string a_Method, float a_Delay) { Engine.AddInvoke(this, a_Method, a_Delay, -1f); }
		public void InvokeRepeating(string a_Method, float a_Delay, float a_Rate) { Engine.AddInvoke(this, a_Method, a_Delay, a_Rate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string a_Method) { Engine.CancelInvoke(this, a_Method); }
		public bool IsInvoking(string a_Method) { return Engine.IsInvoking(this, a_Method); }

		public static void print(object a_Message) { Debug.Log(a_Message); }
	}
}
