using UnityEngine;

public class MultiplayerSocialManager : MonoBehaviour
{
	public GameLevelAsyncManager m_Manager;
	public ScreenshotTaker m_ScreenshotTaker;

	private bool m_FacebookIsUploading = false;
	private bool m_TwitterIsUploading = false;

	public GameObject m_FacebookButtonParent;
	public GameObject m_FacebookLoadingParent;
	public GameObject m_FacebookCompleteParent;

	public GameObject m_TwitterButtonParent;
	public GameObject m_TwitterLoadingParent;
	public GameObject m_TwitterCompleteParent;

	/// <summary>
	/// Falls back to an empty string when no match is current, so all matchless shares read and
	/// write the same keys.
	/// </summary>
	string MatchID
	{
		get
		{
			if (GameLevelAsyncManager.m_CurrentGCMatch != null)
			{
				return GameLevelAsyncManager.m_CurrentGCMatch.matchId;
			}
			else if (GameLevelAsyncManager.m_CurrentJALVIBEXGame != null)
			{
				return GameLevelAsyncManager.m_CurrentJALVIBEXGame.m_GameID;
			}
			else
			{
				return string.Empty;
			}
		}
	}

	private bool HasSharedOnFacebook
	{
		get
		{
			// Stored per match, so sharing one match leaves the buttons shown for other matches.
			return SecurePlayerPrefsiCloud.GetInt("MPSharedFB" + MatchID, 0, false) == 1;
		}
		set
		{
			SecurePlayerPrefsiCloud.SetInt("MPSharedFB" + MatchID, value ? 1 : 0);
		}
	}

	private bool HasSharedOnTwitter
	{
		get
		{
			return SecurePlayerPrefsiCloud.GetInt("MPSharedTwitter" + MatchID, 0, false) == 1;
		}
		set
		{
			SecurePlayerPrefsiCloud.SetInt("MPSharedTwitter" + MatchID, value ? 1 : 0);
		}
	}

	void OnEnable()
	{
		// facebook
		m_FacebookButtonParent.SetActive(!HasSharedOnFacebook);
		m_FacebookLoadingParent.SetActive(false);
		m_FacebookCompleteParent.SetActive(HasSharedOnFacebook);

		// twitter
		m_TwitterButtonParent.SetActive(!HasSharedOnTwitter);
		m_TwitterLoadingParent.SetActive(false);
		m_TwitterCompleteParent.SetActive(HasSharedOnTwitter);
	}

	private void ShareOnFacebook()
	{
	}

	private void ShareOnTwitter()
	{
	}
}
