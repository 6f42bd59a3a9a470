using UnityEngine;

/// <summary>
/// Holds the live language for the whole run; it takes the saved language on Awake and loads its keys
/// and tags, with the downloaded cache.
/// </summary>
public class I18nMonoBehaviour : MonoBehaviour
{
	public static I18nMonoBehaviour m_Instance;

	public I18nLanguage m_Language;

	private void Awake()
	{
		if (m_Instance != null && m_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);

		// Read before m_Instance is set, since StaticLanguage prefers the live instance's language.
		m_Language = I18nManager.StaticLanguage;
		m_Instance = this;
		I18nManager.LoadKeysAndTagsForLanguage(m_Language, true, true);
	}

	private void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}
}
