// Stand-in for the Unity engine's GameObject: a plain runtime, not Unity.
// Components live in a list; SendMessage and BroadcastMessage reach private methods by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		internal bool m_IsPrefab;
		private Transform m_Transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string a_Name, params Type[] a_Components)
		{
			name = a_Name;
			m_Transform = new Transform();
			m_Transform.Attach(this);
			m_Components.Add(m_Transform);
			Engine.s_GameObjects.Add(this);
			foreach (Type l_Type in a_Components) AddComponent(l_Type);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return !m_Destroyed && !m_IsPrefab && m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public bool CompareTag(string a_Tag) { return tag == a_Tag; }

		public void SetActive(bool a_Value)
		{
			if (m_ActiveSelf == a_Value) return;
			bool l_Was = activeInHierarchy;
			m_ActiveSelf = a_Value;
			if (!l_Was && activeInHierarchy) Engine.Awaken(this);
			else if (l_Was && !activeInHierarchy) Engine.Deactivate(this);
		}

		public void SetActiveRecursively(bool a_Value)
		{
			foreach (Transform l_Child in transform) l_Child.gameObject.SetActiveRecursively(a_Value);
			SetActive(a_Value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type a_Type)
		{
			foreach (RequireComponent l_Require in a_Type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type l_Type in l_Require.m_Types)
				{
					if (GetComponent(l_Type) == null) AddComponent(l_Type);
				}
			}
			Component l_Component = (Component)Activator.CreateInstance(a_Type, true);
			l_Component.Attach(this);
			m_Components.Add(l_Component);
			Engine.ComponentAdded(l_Component);
			return l_Component;
		}

		public Component GetComponent(Type a_Type) { return m_Components.FirstOrDefault(c => !c.m_Destroyed && a_Type.IsInstanceOfType(c)); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string a_Type) { return m_Components.FirstOrDefault(c => !c.m_Destroyed && c.GetType().Name == a_Type); }

		public Component[] GetComponents(Type a_Type) { return m_Components.Where(c => !c.m_Destroyed && a_Type.IsInstanceOfType(c)).ToArray(); }

		public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray(); }

		internal IEnumerable<GameObject> SelfAndDescendants(bool a_IncludeInactive)
		{
			if (!a_IncludeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform l_Child in transform)
			{
				foreach (GameObject l_Object in l_Child.gameObject.SelfAndDescendants(a_IncludeInactive)) yield return l_Object;
			}
		}

		public Component GetComponentInChildren(Type a_Type)
		{
			return SelfAndDescendants(false).Select(o => o.GetComponent(a_Type)).FirstOrDefault(c => c != null);
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type a_Type, bool a_IncludeInactive = false)
		{
			return SelfAndDescendants(a_IncludeInactive).SelectMany(o => o.GetComponents(a_Type)).ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool a_IncludeInactive = false)
		{
			return SelfAndDescendants(a_IncludeInactive).SelectMany(o => o.GetComponents<T>()).ToArray();
		}

		/// <summary>
		/// Walks up from this object through its parents, inactive ones included, and returns the
		/// first match; Unity returns components only from active game objects here.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform l_Transform = transform; l_Transform != null; l_Transform = l_Transform.parent)
			{
				T l_Component = l_Transform.gameObject.GetComponent<T>();
				if (l_Component != null) return l_Component;
			}
			return default(T);
		}

		public void SendMessage(string a_Method, object a_Value = null, SendMessageOptions a_Options = SendMessageOptions.RequireReceiver)
		{
			bool l_Received = false;
			foreach (Component l_Component in m_Components.ToArray())
			{
				if (l_Component.m_Destroyed) continue;
				l_Received |= Engine.CallMessage(l_Component, a_Method, a_Value);
			}
			if (!l_Received && a_Options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + a_Method + " has no receiver on " + name);
			}
		}

		public void SendMessage(string a_Method, SendMessageOptions a_Options) { SendMessage(a_Method, null, a_Options); }

		/// <summary>
		/// a_Options is ignored and every object gets the message with DontRequireReceiver, so a
		/// message nobody takes logs no error, while Unity logs one under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string a_Method, object a_Value = null, SendMessageOptions a_Options = SendMessageOptions.RequireReceiver)
		{
			foreach (GameObject l_Object in SelfAndDescendants(false).ToArray())
			{
				l_Object.SendMessage(a_Method, a_Value, SendMessageOptions.DontRequireReceiver);
			}
		}

		public void BroadcastMessage(string a_Method, SendMessageOptions a_Options) { BroadcastMessage(a_Method, null, a_Options); }

		/// <summary>
		/// As in BroadcastMessage, a_Options is ignored: no error is logged when neither this
		/// object nor any parent takes the message, unlike Unity under RequireReceiver.
		/// </summary>
		public void SendMessageUpwards(string a_Method, object a_Value = null, SendMessageOptions a_Options = SendMessageOptions.RequireReceiver)
		{
			for (Transform l_Transform = transform; l_Transform != null; l_Transform = l_Transform.parent)
			{
				l_Transform.gameObject.SendMessage(a_Method, a_Value, SendMessageOptions.DontRequireReceiver);
			}
		}

		public static GameObject Find(string a_Name)
		{
			if (a_Name.Contains("/"))
			{
				string[] l_Parts = a_Name.Trim('/').Split(new[] { '/' }, 2);
				GameObject l_Root = Engine.s_GameObjects.FirstOrDefault(o => o.activeInHierarchy && o.transform.parent == null && o.name == l_Parts[0]);
				Transform l_Found = l_Root == null ? null : l_Root.transform.Find(l_Parts[1]);
				return l_Found != null && l_Found.gameObject.activeInHierarchy ? l_Found.gameObject : null;
			}
			return Engine.s_GameObjects.FirstOrDefault(o => o.activeInHierarchy && o.name == a_Name);
		}

		public static GameObject FindGameObjectWithTag(string a_Tag) { return FindGameObjectsWithTag(a_Tag).FirstOrDefault(); }

		public static GameObject FindWithTag(string a_Tag) { return FindGameObjectWithTag(a_Tag); }

		/// <summary>
		/// Any string works as a tag: one never defined gives an empty array here (and null from
		/// FindGameObjectWithTag), where Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string a_Tag)
		{
			return Engine.s_GameObjects.Where(o => o.activeInHierarchy && o.tag == a_Tag).ToArray();
		}
	}
}
