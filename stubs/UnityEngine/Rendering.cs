// Stand-in for the Unity engine's renderers, materials and legacy animation: a plain runtime, not Unity.
// Nothing is drawn; Animation keeps which clip plays and starts a queued one when the current one ends.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		private bool m_Instanced;

		// As in Unity, reading materials gives this renderer its own copies.
		public Material[] materials
		{
			get
			{
				if (!m_Instanced)
				{
					sharedMaterials = sharedMaterials.Select(m => (Material)m.CloneAsset()).ToArray();
					m_Instanced = true;
				}
				return sharedMaterials;
			}
		}

		public Material material { get { return materials.FirstOrDefault(); } }
	}

	public class MeshRenderer : Renderer { }

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class Animation : Behaviour
	{
		private readonly Dictionary<string, float> m_Lengths = new Dictionary<string, float>();
		private readonly Queue<string> m_Queued = new Queue<string>();
		private string m_Playing;
		private float m_StartTime;

		public void AddClip(AnimationClip a_Clip, string a_Name) { m_Lengths[a_Name] = a_Clip.length; }

		public bool isPlaying { get { Advance(); return m_Playing != null; } }

		public bool IsPlaying(string a_Name) { Advance(); return m_Playing == a_Name; }

		public void Play(string a_Name) { CrossFade(a_Name); }

		public void CrossFade(string a_Name)
		{
			m_Queued.Clear();
			m_Playing = a_Name;
			m_StartTime = Time.time;
		}

		public void CrossFadeQueued(string a_Name)
		{
			Advance();
			if (m_Playing == null) CrossFade(a_Name);
			else m_Queued.Enqueue(a_Name);
		}

		private float Length(string a_Name)
		{
			float l_Length;
			return m_Lengths.TryGetValue(a_Name, out l_Length) ? l_Length : 1f;
		}

		// Moves through the queue by the time passed since the current clip started.
		private void Advance()
		{
			while (m_Playing != null && Time.time - m_StartTime >= Length(m_Playing))
			{
				m_StartTime += Length(m_Playing);
				m_Playing = m_Queued.Count > 0 ? m_Queued.Dequeue() : null;
			}
		}
	}
}

namespace UnityEngine
{
	// Plays for its duration (in game time) unless it loops.
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float duration = 1f;
		public bool loop;
		private float m_StartTime = -1f;
		public bool isPlaying { get { return m_StartTime >= 0f && (loop || Time.time - m_StartTime < duration); } }
		public void Play() { m_StartTime = Time.time; }
		public void Stop() { m_StartTime = -1f; }
	}
}
