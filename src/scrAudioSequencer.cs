using UnityEngine;

/// <summary>
/// The game's music player; it lives through scene loads so the level music can start before one.
/// </summary>
public class scrAudioSequencer : MonoBehaviour
{
	private static scrAudioSequencer m_Instance;

	public AudioClip m_LevelMusic;
	public AudioSource m_AudioSource;

	public static scrAudioSequencer Instance
	{
		get { return m_Instance; }
	}

	private void Awake ()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void PlayLevelMusic ()
	{
		m_AudioSource.clip = m_LevelMusic;
		m_AudioSource.loop = true;
		m_AudioSource.volume = AudioHelper.MusicVolume;
		m_AudioSource.Play();
	}
}
