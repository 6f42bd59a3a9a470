// Stand-in for the Unity engine's Transform: a plain hierarchy of local position, rotation and scale, not Unity.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		private Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform a_Parent, bool a_WorldPositionStays = true)
		{
			// Only world position and rotation are restored below; localScale is kept as is,
			// whereas Unity also adjusts it to keep the world scale.
			Vector3 l_Position = position;
			Quaternion l_Rotation = rotation;
			bool l_Was = gameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = a_Parent;
			if (m_Parent != null) m_Parent.m_Children.Add(this);
			if (a_WorldPositionStays)
			{
				position = l_Position;
				rotation = l_Rotation;
			}
			if (!l_Was && gameObject.activeInHierarchy) Engine.Awaken(gameObject);
			else if (l_Was && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
		}

		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return m_Children.Count; } }
		public int GetChildCount() { return m_Children.Count; }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, unlike Unity's
		/// UnityException.
		/// </summary>
		public Transform GetChild(int a_Index) { return m_Children[a_Index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(m_Children).GetEnumerator(); }
		public bool IsChildOf(Transform a_Parent) { return this == a_Parent || (m_Parent != null && m_Parent.IsChildOf(a_Parent)); }

		public void DetachChildren()
		{
			foreach (Transform l_Child in new List<Transform>(m_Children)) l_Child.parent = null;
		}

		public Transform Find(string a_Name)
		{
			string[] l_Parts = a_Name.Split(new[] { '/' }, 2);
			foreach (Transform l_Child in m_Children)
			{
				if (l_Child.name != l_Parts[0]) continue;
				if (l_Parts.Length == 1) return l_Child;
				Transform l_Found = l_Child.Find(l_Parts[1]);
				if (l_Found != null) return l_Found;
			}
			return null;
		}

		public Transform FindChild(string a_Name) { return Find(a_Name); }

		public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>
		/// Applies the combined per-axis scale before rotation, so rotated parents with uneven
		/// scale give no shear, unlike Unity's matrix chain.
		/// </summary>
		public Vector3 TransformPoint(Vector3 a_Point) { return position + rotation * Vector3.Scale(lossyScale, a_Point); }

		public Vector3 InverseTransformPoint(Vector3 a_Point)
		{
			Vector3 l_Local = Quaternion.Inverse(rotation) * (a_Point - position);
			Vector3 l_Scale = lossyScale;
			return new Vector3(Divide(l_Local.x, l_Scale.x), Divide(l_Local.y, l_Scale.y), Divide(l_Local.z, l_Scale.z));
		}

		private static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 TransformDirection(Vector3 a_Direction) { return rotation * a_Direction; }
		public Vector3 InverseTransformDirection(Vector3 a_Direction) { return Quaternion.Inverse(rotation) * a_Direction; }

		public void Translate(Vector3 a_Delta, Space a_Space = Space.Self)
		{
			position += a_Space == Space.Self ? rotation * a_Delta : a_Delta;
		}

		public void Rotate(Vector3 a_Eulers, Space a_Space = Space.Self)
		{
			Quaternion l_Delta = Quaternion.Euler(a_Eulers);
			if (a_Space == Space.Self) localRotation = localRotation * l_Delta;
			else rotation = l_Delta * rotation;
		}

		public void Rotate(float a_X, float a_Y, float a_Z, Space a_Space = Space.Self) { Rotate(new Vector3(a_X, a_Y, a_Z), a_Space); }

		public void Rotate(Vector3 a_Axis, float a_Angle, Space a_Space = Space.Self)
		{
			Quaternion l_Delta = Quaternion.AngleAxis(a_Angle, a_Axis);
			if (a_Space == Space.Self) localRotation = localRotation * l_Delta;
			else rotation = l_Delta * rotation;
		}

		public void LookAt(Vector3 a_Target) { LookAt(a_Target, Vector3.up); }
		public void LookAt(Vector3 a_Target, Vector3 a_Up) { rotation = Quaternion.LookRotation(a_Target - position, a_Up); }
		public void LookAt(Transform a_Target) { LookAt(a_Target.position, Vector3.up); }
	}
}
