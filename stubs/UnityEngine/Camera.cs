// Stand-in for the Unity engine's Camera and audio components: a plain runtime, not Unity. A perspective
// camera turns screen points into rays; audio sources only keep what they were told to play.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 a_Position)
		{
			float l_Tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float l_X = (2f * a_Position.x / Screen.width - 1f) * l_Tan * aspect;
			float l_Y = (2f * a_Position.y / Screen.height - 1f) * l_Tan;
			// The ray starts at the camera's own position rather than on the near clip plane as in
			// Unity, and only a perspective camera is handled.
			return new Ray(transform.position, transform.rotation * new Vector3(l_X, l_Y, 1f));
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		private float m_StartTime = -1f;

		public bool isPlaying { get { return clip != null && m_StartTime >= 0f && (loop || Time.time - m_StartTime < clip.length); } }

		public void Play() { m_StartTime = Time.time; }
		public void Stop() { m_StartTime = -1f; }

		public void PlayOneShot(AudioClip a_Clip, float a_Volume = 1f)
		{
			PlayClipAtPoint(a_Clip, transform.position, a_Volume * volume);
		}

		public static void PlayClipAtPoint(AudioClip a_Clip, Vector3 a_Position, float a_Volume = 1f)
		{
			GameObject l_Object = new GameObject("One shot audio");
			l_Object.transform.position = a_Position;
			AudioSource l_Source = l_Object.AddComponent<AudioSource>();
			l_Source.clip = a_Clip;
			l_Source.volume = a_Volume;
			l_Source.Play();
			Object.Destroy(l_Object, a_Clip.length);
		}
	}
}
