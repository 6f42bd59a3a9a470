/*
 * Handles a social screen's actions. Its buttons open a web view for a Facebook page, or follow a
 * Twitter account. A follow stores the target's screen name and user ID in static fields, then
 * posts at once if logged in, or opens the login dialog and lets the login-succeeded handler post
 * it. Twitter event handlers are attached only while the screen is enabled. Twitter is initialised
 * once, through a static flag shared by all instances.
 */
using Prime31;
using UnityEngine;
using System.Collections.Generic;

public class SocialScreenManager : MonoBehaviour
{
    public GameObject m_CreditsParent;

    private static string m_LastFacebookUserID;
    /// <summary>
    /// The pending follow target is static, so it outlives any one instance. TwitterFollow clears
    /// both fields after each attempt, so a later login with nothing pending posts nothing.
    /// </summary>
    private static string m_LastTwitterUsername;
    private static string m_LastTwitterUserID;
    
    void Awake()
    {
        InitialiseTwitter();
    }

    // Attached each time the screen opens and removed in OnDisable, so reopening it after the
    // credits attaches them again.
    void OnEnable()
    {
        TwitterManager.requestDidFinishEvent += TwitterRequestFinished;
        TwitterManager.requestDidFailEvent += TwitterRequestFailed;

        TwitterManager.loginSucceededEvent += TwitterLoginAndroid;
        TwitterManager.loginFailedEvent += TwitterLoginFailed;
    }

    void OnDisable()
    {
        TwitterManager.requestDidFinishEvent -= TwitterRequestFinished;
        TwitterManager.requestDidFailEvent -= TwitterRequestFailed;

        TwitterManager.loginSucceededEvent -= TwitterLoginAndroid;
        TwitterManager.loginFailedEvent -= TwitterLoginFailed;
    }

    /// <summary>
    /// Guards the plugin init so that repeated Awake calls initialise it only once. The flag is set
    /// before init is called.
    /// </summary>
    private static bool m_TwitterInitialised = false;
    public static void InitialiseTwitter()
    {
        if(!m_TwitterInitialised)
        {
        	m_TwitterInitialised = true;

            Debug.Log("Initialising twitter with consumer data = [YOUR_TWITTER_CONSUMER_KEY], [secret].");

            TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", "twitterplugin");
        }
    }

    void ShowCredits()
    {
        // Hides this screen before showing the credits, which also runs OnDisable and detaches the
        // Twitter handlers.
        this.gameObject.SetActive(false);
        m_CreditsParent.SetActive(true);
    }

    void FacebookBlowfish()
    {
        Debug.Log("Facebook Example Team");
        LikeOnFacebook("http://www.facebook.com/exampleteam");
    }
    
    void FacebookLorriTec()
    {
        Debug.Log("Facebook Sample Publisher");
        LikeOnFacebook("http://www.facebook.com/samplepublisher");
    }
    
    void LikeOnFacebook(string facebookPageURL)
    {
        Debug.Log("Opening url [" + facebookPageURL + "]...");

        Prime31.EtceteraAndroid.showWebView(facebookPageURL);
    }

    void TwitterBlowfish()
    {
        Debug.Log("Twitter Example Team");
        FollowOnTwitter("exampleteam", "100000001");
    }
    
    void TwitterLorriTec()
    {
        Debug.Log("Twitter Sample Publisher");
        FollowOnTwitter("samplepublisher", "100000002");
    }

    static bool TwitterIsLoggedIn()
    {
        return TwitterAndroid.isLoggedIn();
    }

    void FollowOnTwitter(string twitterUserName, string twitterUserID)
    {
        Debug.Log("Trying to follow user [" + twitterUserID + "] on twitter.");
        
        // The target is stored before the login check, because on the login path
        // TwitterLoginAndroid calls TwitterFollow later and needs it.
        m_LastTwitterUsername = twitterUserName;
        m_LastTwitterUserID = twitterUserID;

        if(TwitterIsLoggedIn())
        {
            Debug.Log("You are logged in - following user now...");
            TwitterFollow();
        }
        else
        {
            Debug.Log("You are not logged in - trying to log-in first...");

            TwitterAndroid.showLoginDialog(false);
        }
    }

    void TwitterFollow()
    {
        // Posts to the Twitter v1.1 friendships/create endpoint with the screen name, user ID and
        // follow=true, but only when both values are set. Both are cleared afterwards, whether or
        // not a request went out.
        if(m_LastTwitterUserID != null && m_LastTwitterUsername != null)
        {
            Dictionary<string,string> dict = new Dictionary<string,string>();
            dict["screen_name"] = m_LastTwitterUsername;
            dict["user_id"] = m_LastTwitterUserID;
            dict["follow"] = "true";

            TwitterAndroid.performRequest("post", "/1.1/friendships/create.json", dict);
        }

        m_LastTwitterUserID = null;
        m_LastTwitterUsername = null;
    }

    void TwitterRequestFinished(object response)
    {
        Debug.Log("Twitter request finished.");
    }
    
    void TwitterRequestFailed(string error)
    {
        Debug.LogWarning("Twitter request failed with error [" + error + "]");
    }

    void TwitterLogin(string a_String)
    {
        Debug.LogWarning("Twitter login (ios) was successful!");
        TwitterFollow();
    }
    
    void TwitterLoginAndroid(string message)
    {
        Debug.Log("Twitter login (android) was successful! Response = [" + message + "].");
        // Completes a follow that was waiting for login.
        TwitterFollow();
    }
    
    void TwitterLoginFailed(string error)
    {
        Debug.LogWarning("Twiter login failed! Error [" + error + "].");
    }
}
