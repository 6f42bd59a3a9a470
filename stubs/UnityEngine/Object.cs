// Stand-in for the Unity engine's UnityEngine.Object: a plain runtime, not Unity.
// A destroyed object compares equal to null, as in Unity; Destroy is done at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		private string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		/// <summary>
		/// Unity hands out distinct IDs, but this stub returns the runtime identity hash, which two
		/// live objects can share.
		/// </summary>
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		private static bool IsNull(Object a_Object) { return ReferenceEquals(a_Object, null) || a_Object.m_Destroyed; }

		public static implicit operator bool(Object a_Object) { return !IsNull(a_Object); }

		public static bool operator ==(Object a, Object b)
		{
			bool l_ANull = IsNull(a), l_BNull = IsNull(b);
			if (l_ANull || l_BNull) return l_ANull && l_BNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object a_Other)
		{
			if (a_Other == null) return IsNull(this);
			return a_Other is Object && this == (Object)a_Other;
		}

		public override int GetHashCode() { return GetInstanceID(); }

		/// <summary>
		/// Gives only the name, where Unity also appends the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object a_Object) { Destroy(a_Object, 0f); }

		public static void Destroy(Object a_Object, float a_Delay)
		{
			if (!IsNull(a_Object)) Engine.QueueDestroy(a_Object, Time.time + a_Delay);
		}

		public static void DestroyObject(Object a_Object) { Destroy(a_Object, 0f); }

		public static void DestroyImmediate(Object a_Object)
		{
			if (!IsNull(a_Object)) Engine.DestroyNow(a_Object);
		}

		public static void DontDestroyOnLoad(Object a_Object)
		{
			GameObject l_Object = a_Object as GameObject ?? (a_Object is Component ? ((Component)a_Object).gameObject : null);
			// A child's root is marked here, while Unity only keeps root objects and warns for
			// others.
			if (l_Object != null) l_Object.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		protected virtual Object CloneObject() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object a_Original) { return Engine.Instantiate(a_Original, null, null, null); }

		public static Object Instantiate(Object a_Original, Vector3 a_Position, Quaternion a_Rotation)
		{
			return Engine.Instantiate(a_Original, a_Position, a_Rotation, null);
		}

		public static T Instantiate<T>(T a_Original) where T : Object { return (T)Engine.Instantiate(a_Original, null, null, null); }

		internal Object CloneAsset()
		{
			Object l_Clone = CloneObject();
			l_Clone.m_Destroyed = false;
			l_Clone.name = name + "(Clone)";
			return l_Clone;
		}

		public static Object FindObjectOfType(Type a_Type) { return FindObjectsOfType(a_Type).FirstOrDefault(); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type a_Type)
		{
			List<Object> l_Found = new List<Object>();
			foreach (GameObject l_Object in Engine.s_GameObjects.ToArray())
			{
				if (l_Object.m_Destroyed || !l_Object.activeInHierarchy) continue;
				if (a_Type.IsInstanceOfType(l_Object)) l_Found.Add(l_Object);
				foreach (Component l_Component in l_Object.m_Components)
				{
					if (a_Type.IsInstanceOfType(l_Component)) l_Found.Add(l_Component);
				}
			}
			Object[] l_Typed = (Object[])Array.CreateInstance(a_Type, l_Found.Count);
			l_Found.CopyTo(l_Typed);
			return l_Typed;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}
}
