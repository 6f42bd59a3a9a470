/*
 * Runs the match-result sharing panel for Facebook and Twitter. Each network's shared flag is kept
 * in SecurePlayerPrefsiCloud under a key built from a prefix and the current match ID. From that
 * flag, OnEnable shows either the share button or the completed marker. Sharing steps through
 * login and permission callbacks raised by static Prime31 manager events, then a coroutine turns
 * on the screenshot camera and logo, captures the screen and posts it. Success stores the flag and
 * swaps the button for the completed marker, while failure only hides the loading indicator. A
 * per-network uploading flag blocks a second share while one is running.
 */
using System.Collections;
using Prime31;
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
	/// Prefers m_CurrentGCMatch's ID, then m_CurrentJALVIBEXGame's, and otherwise returns an empty
	/// string, so each match gets its own shared flags.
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
			// Missing keys read as 0, so only a stored 1 counts as shared.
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
		// The loading indicator is always hidden on enable, even if an uploading flag is still
		// set.
		m_FacebookLoadingParent.SetActive(false);
		m_FacebookCompleteParent.SetActive(HasSharedOnFacebook);

		// twitter
		m_TwitterButtonParent.SetActive(!HasSharedOnTwitter);
		m_TwitterLoadingParent.SetActive(false);
		m_TwitterCompleteParent.SetActive(HasSharedOnTwitter);
	}

	void OnDestroy()
	{
		// The handlers are attached to static events, so they are removed here to stop those
		// events calling into this destroyed component.
		FacebookManager.sessionOpenedEvent -= FacebookLoggedIn;
		FacebookManager.loginFailedEvent -= FacebookFailed;
		FacebookManager.reauthorizationSucceededEvent -= ReauthoriseSucceeded;
		FacebookManager.reauthorizationFailedEvent -= FacebookFailed;
		TwitterManager.loginSucceededEvent -= TwitterLoginSucceeded;
		TwitterManager.loginFailedEvent -= TwitterFailed;
		TwitterManager.requestDidFinishEvent -= TwitterPostSucceeded;
		TwitterManager.requestDidFailEvent -= TwitterFailed;
	}

	// The async score screen's flow: log in, get publish permission, then post the screenshot. A
	// success marks the match shared.
	private void ShareOnFacebook()
	{
		if (m_FacebookIsUploading)
		{
			return;
		}
		m_FacebookIsUploading = true;
		m_FacebookLoadingParent.SetActive(true);

		// Removing before adding keeps each handler subscribed once. The Facebook handlers stay
		// attached after a share, so a second += would make them run twice.
		FacebookManager.sessionOpenedEvent -= FacebookLoggedIn;
		FacebookManager.loginFailedEvent -= FacebookFailed;
		FacebookManager.reauthorizationSucceededEvent -= ReauthoriseSucceeded;
		FacebookManager.reauthorizationFailedEvent -= FacebookFailed;
		FacebookManager.sessionOpenedEvent += FacebookLoggedIn;
		FacebookManager.loginFailedEvent += FacebookFailed;
		FacebookManager.reauthorizationSucceededEvent += ReauthoriseSucceeded;
		FacebookManager.reauthorizationFailedEvent += FacebookFailed;

		// If not logged in, log in and let sessionOpenedEvent call FacebookLoggedIn. If logged in
		// without publish permission, reauthorise now. Otherwise, post straight away.
		if (!FacebookHelper.IsLoggedIn())
		{
			FacebookHelper.LoginWithEmailPermissions();
		}
		else if (!FacebookHelper.HasPermission(FacebookHelper.PERMISSION_PUBLISH_STREAM))
		{
			FacebookLoggedIn();
		}
		else
		{
			StartCoroutine(DoShareOnFacebook());
		}
	}

	private void FacebookLoggedIn()
	{
		FacebookHelper.ReauthoriseWithStandardPublishPermissions(FacebookSessionDefaultAudience.Everyone);
	}

	private void ReauthoriseSucceeded()
	{
		StartCoroutine(DoShareOnFacebook());
	}

	private void FacebookFailed(P31Error a_Error)
	{
		Debug.Log("Facebook share failed with error [" + a_Error + "].");
		m_FacebookIsUploading = false;
		m_FacebookLoadingParent.SetActive(false);
	}

	private byte[] TakeScreenshot()
	{
		// Captures first, then turns off the camera and logo that the share coroutines turned on.
		byte[] l_Image = m_ScreenshotTaker.SaveScreenshot();
		m_ScreenshotTaker.DisableCamera();
		m_ScreenshotTaker.DisableSCTDLogo();
		return l_Image;
	}

	private IEnumerator DoShareOnFacebook()
	{
		m_ScreenshotTaker.EnableCamera();
		m_ScreenshotTaker.EnableSCTDLogo();
		// Two frames let the screenshot camera and logo render before the capture.
		yield return null;
		yield return null;
		Facebook.instance.postImage(TakeScreenshot(), "Check out my awesome defense in #SiegecraftTD Multiplayer!", FacebookImageUploadComplete);
	}

	private void FacebookImageUploadComplete(string a_Error, object a_Result)
	{
		m_FacebookIsUploading = false;
		m_FacebookLoadingParent.SetActive(false);
		// A null error means the post worked. On an error the button stays visible for another
		// try.
		if (a_Error == null)
		{
			HasSharedOnFacebook = true;
			m_FacebookButtonParent.SetActive(false);
			m_FacebookCompleteParent.SetActive(true);
			HelperFunctions.SharedContentOnSocialMedia();
		}
	}

	private void ShareOnTwitter()
	{
		if (m_TwitterIsUploading)
		{
			return;
		}
		SocialScreenManager.InitialiseTwitter();
		m_TwitterIsUploading = true;
		m_TwitterLoadingParent.SetActive(true);

		if (TwitterAndroid.isLoggedIn())
		{
			StartCoroutine(DoPostOnTwitter());
		}
		else
		{
			// Login handlers are added only when a login dialog is needed, and
			// TwitterLoginSucceeded or TwitterFailed removes them again.
			TwitterManager.loginSucceededEvent += TwitterLoginSucceeded;
			TwitterManager.loginFailedEvent += TwitterFailed;
			TwitterAndroid.showLoginDialog(false);
		}
	}

	private void TwitterLoginSucceeded(string a_Response)
	{
		TwitterManager.loginSucceededEvent -= TwitterLoginSucceeded;
		TwitterManager.loginFailedEvent -= TwitterFailed;
		StartCoroutine(DoPostOnTwitter());
	}

	private IEnumerator DoPostOnTwitter()
	{
		m_ScreenshotTaker.EnableCamera();
		m_ScreenshotTaker.EnableSCTDLogo();
		yield return null;
		yield return null;
		// Post handlers are added just before posting and removed by whichever of
		// TwitterPostSucceeded or TwitterFailed runs.
		TwitterManager.requestDidFinishEvent += TwitterPostSucceeded;
		TwitterManager.requestDidFailEvent += TwitterFailed;
		TwitterAndroid.postStatusUpdate("Check out my awesome defense in #SiegecraftTD Multiplayer!", TakeScreenshot());
	}

	private void TwitterPostSucceeded(object a_Response)
	{
		TwitterManager.requestDidFinishEvent -= TwitterPostSucceeded;
		TwitterManager.requestDidFailEvent -= TwitterFailed;
		m_TwitterIsUploading = false;
		HasSharedOnTwitter = true;
		m_TwitterButtonParent.SetActive(false);
		m_TwitterLoadingParent.SetActive(false);
		m_TwitterCompleteParent.SetActive(true);
		HelperFunctions.SharedContentOnSocialMedia();
	}

	private void TwitterFailed(string a_Error)
	{
		Debug.Log("Twitter share failed with error [" + a_Error + "].");
		// Removes all four handlers because the failure may come from either the login step or the
		// post step. The shared flag is left unset.
		TwitterManager.loginSucceededEvent -= TwitterLoginSucceeded;
		TwitterManager.loginFailedEvent -= TwitterFailed;
		TwitterManager.requestDidFinishEvent -= TwitterPostSucceeded;
		TwitterManager.requestDidFailEvent -= TwitterFailed;
		m_TwitterIsUploading = false;
		m_TwitterLoadingParent.SetActive(false);
	}
}
