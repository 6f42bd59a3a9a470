// Stand-in for the Unity engine's physics queries: a plain runtime, not Unity. Box and sphere colliders
// as axis-aligned shapes (rotation ignored); Raycast and OverlapSphere look over the live, enabled ones.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		private Vector3 m_Direction;
		public Ray(Vector3 a_Origin, Vector3 a_Direction) { origin = a_Origin; m_Direction = a_Direction.normalized; }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public Vector3 GetPoint(float a_Distance) { return origin + m_Direction * a_Distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;
		public Bounds(Vector3 a_Center, Vector3 a_Size) { center = a_Center; size = a_Size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Contains(Vector3 p) { return ClosestPoint(p) == p; }
		public Vector3 ClosestPoint(Vector3 p) { return Vector3.Max(min, Vector3.Min(max, p)); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center = Vector3.zero;
		public virtual Bounds bounds { get { return new Bounds(transform.position + Vector3.Scale(transform.lossyScale, center), Vector3.zero); } }
		internal virtual float Distance(Ray a_Ray) { return -1f; }
		internal virtual bool Overlaps(Vector3 a_Center, float a_Radius) { return (bounds.ClosestPoint(a_Center) - a_Center).sqrMagnitude <= a_Radius * a_Radius; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 l_Scale = transform.lossyScale;
				// Sized from the scaled box alone with rotation ignored, while Unity's bounds
				// enclose the rotated box.
				return new Bounds(transform.position + Vector3.Scale(l_Scale, center), new Vector3(Mathf.Abs(l_Scale.x * size.x), Mathf.Abs(l_Scale.y * size.y), Mathf.Abs(l_Scale.z * size.z)));
			}
		}

		// Slab test against the box; -1 when missed.
		internal override float Distance(Ray a_Ray)
		{
			Bounds l_Bounds = bounds;
			// Starting l_Near at zero reports a ray whose origin is inside the box as a hit at
			// distance 0, whereas Unity's Raycast does not detect colliders the ray starts inside.
			float l_Near = 0f, l_Far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float l_Origin = a_Ray.origin[i], l_Direction = a_Ray.direction[i];
				if (Mathf.Abs(l_Direction) < 1e-8f)
				{
					if (l_Origin < l_Bounds.min[i] || l_Origin > l_Bounds.max[i]) return -1f;
					continue;
				}
				float l_T1 = (l_Bounds.min[i] - l_Origin) / l_Direction, l_T2 = (l_Bounds.max[i] - l_Origin) / l_Direction;
				l_Near = Mathf.Max(l_Near, Mathf.Min(l_T1, l_T2));
				l_Far = Mathf.Min(l_Far, Mathf.Max(l_T1, l_T2));
				if (l_Near > l_Far) return -1f;
			}
			return l_Near;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		private float WorldRadius { get { Vector3 l_Scale = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(l_Scale.x), Mathf.Max(Mathf.Abs(l_Scale.y), Mathf.Abs(l_Scale.z))); } }

		public override Bounds bounds { get { return new Bounds(base.bounds.center, Vector3.one * WorldRadius * 2f); } }

		internal override float Distance(Ray a_Ray)
		{
			Vector3 l_ToCenter = bounds.center - a_Ray.origin;
			float l_Along = Vector3.Dot(l_ToCenter, a_Ray.direction);
			float l_Square = WorldRadius * WorldRadius - (l_ToCenter.sqrMagnitude - l_Along * l_Along);
			if (l_Square < 0f) return -1f;
			float l_Half = Mathf.Sqrt(l_Square);
			if (l_Along + l_Half < 0f) return -1f;
			// Likewise an origin inside the sphere gives distance 0 here, not a miss as in Unity.
			return Mathf.Max(0f, l_Along - l_Half);
		}

		internal override bool Overlaps(Vector3 a_Center, float a_Radius)
		{
			float l_Reach = a_Radius + WorldRadius;
			return (bounds.center - a_Center).sqrMagnitude <= l_Reach * l_Reach;
		}
	}

	public static class Physics
	{
		private static IEnumerable<Collider> LiveColliders()
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled);
		}

		public static bool Raycast(Ray a_Ray, out RaycastHit a_Hit, float a_MaxDistance = Mathf.Infinity)
		{
			a_Hit = new RaycastHit();
			float l_Best = a_MaxDistance;
			bool l_Found = false;
			foreach (Collider l_Collider in LiveColliders())
			{
				float l_Distance = l_Collider.Distance(a_Ray);
				if (l_Distance < 0f || l_Distance > l_Best) continue;
				l_Best = l_Distance;
				l_Found = true;
				a_Hit = new RaycastHit { point = a_Ray.GetPoint(l_Distance), distance = l_Distance, collider = l_Collider };
			}
			return l_Found;
		}

		public static Collider[] OverlapSphere(Vector3 a_Center, float a_Radius)
		{
			return LiveColliders().Where(c => c.Overlaps(a_Center, a_Radius)).ToArray();
		}
	}
}
