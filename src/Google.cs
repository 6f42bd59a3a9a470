using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/**
 * Main Google Analytics class.
 * Add to a game object in your scene.
 * Only one instance of this class is allowed.
 * 
 */
public sealed class Google : MonoBehaviour
{
	/// The base URL for sending requests
	private const string _baseURL = "http://www.google-analytics.com/__utm.gif?";
	
	/// A string for separating archived URL requests.
	/// Used when saving and loading queued requests between sessions.
	private const string _archivedURLSeperator = "||~||";
	
	/// The key for saving and loading queued requests between sessions.
	private const string _SecurePlayerPrefsKey = "_GAUnfinishedRequests";
	
        public float wwwTimeout = 15.0f;
    /// Static instance of Google
    public static Google analytics = null;
    
    /// Flag for skipping the application boot signal boot between option changes
    public bool ignoreBootSignal;
    
    /// Flag for setting whether to launch the debug window for requests and responses.
	public bool debug;
	
	/// Your tracking code from Google.
	public string trackingCode;
	
	/// The domain of your website.
	public string domain;
	
	/// A queue for tracking requests.
	private Queue<string> _requestQueue = new Queue<string>();
	
	/// The logger interface.
	/// Used to print debugging requests and responses.
	private IGALogger _logger;
	
	/// Is the queue processing?
	private bool _queueIsProcessing;
	
	/// Hash of domain used in some of the required parameters.
	private int _domainHash;
    
    /// The epoch (UTC) from system.
	private double _epochTime
	{
		get {
			return (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		}
	}
    
    private static int firstTimeStamp = 0;
    private static int previousTimeStamp = 0;
    private static int currentTimeStamp = 0;
    private static int sessionCount = 0;
    
    private void SetupTimeStamps()
    {
        if (!ignoreBootSignal)
        {
            Debug.Log("Setting up timesteps for GA");
            // Seconds since the Unix epoch, truncated to an int.
            int time = (int)_epochTime;
            firstTimeStamp = SecurePlayerPrefs.GetInt("FirstGASessionTime", 0);
            previousTimeStamp = SecurePlayerPrefs.GetInt("PreviousGASessionTime", 0);
            sessionCount = SecurePlayerPrefs.GetInt("SessionCount", 0) + 1;
            
            // A stored zero means no earlier session, so the first and previous session times both
            // start at now.
            if (firstTimeStamp == 0)
            {
                firstTimeStamp = time;
                SecurePlayerPrefs.SetInt("FirstGASessionTime", time);
            }
            if (previousTimeStamp == 0) 
            {
                previousTimeStamp = time;
            }
            
            // This session's time is stored as the previous time for the next session, before any
            // later session reads it.
            SecurePlayerPrefs.SetInt("PreviousGASessionTime", time);
            currentTimeStamp = time;
            SecurePlayerPrefs.SetInt("SessionCount", sessionCount);
        }
    }
	
	/// Associated with Unity's Awake method.
	/// Create or destroy instance of Google as required
	/// Create logger as required
	private void Awake()
	{
		// A second instance destroys its whole game object, so only the first survives scene
		// loads.
		if (Google.analytics != null) {
			Debug.Log("Found existing Google.  Commiting suidicide to avoid multiple instances.");
			UnityEngine.Object.Destroy(this.gameObject);
			return;
		}
		
		// Without a tracking code and domain the instance never registers, and the logger stays
		// unset.
		if (trackingCode.Length == 0 || domain.Length == 0) {
			Debug.Log("Please enter your tracking code and domain in the prefab!");
			return;
		}
        
        if (debug && !Application.isWebPlayer)
        {
            _logger = new GADebugLogger();
        }
        else
        {
            _logger = new GAEmptyLogger();
        }
		
		Google.analytics = this;
		DontDestroyOnLoad(this.gameObject);
		
		calculateDomainHash();
        
        SetupTimeStamps();
        // Each install key is set to 1 before its page view is logged, so the view is sent at most
        // once per key.
        if (SecurePlayerPrefsiCloud.GetInt("InstallCounted_Once",0) == 0)
        {
            SecurePlayerPrefsiCloud.SetInt("InstallCounted_Once",1);
            
            string __RuntimePlatform;
            
            if (Application.platform == RuntimePlatform.Android) 
            {
                __RuntimePlatform = "_Android_";
                Google.analytics.logPageView("/Installed_Once" + __RuntimePlatform + SystemInfo.deviceModel);
            } 
            else if (Application.platform == RuntimePlatform.IPhonePlayer) 
            {
                __RuntimePlatform = "_IOS_";
                Google.analytics.logPageView("/Installed_Once" + __RuntimePlatform + SystemInfo.deviceModel);
            } 
            else if (Application.platform == RuntimePlatform.OSXWebPlayer) 
            {
                Google.analytics.logPageView("/Installed_Once_Web_Mac");
            } 
            else if (Application.platform == RuntimePlatform.WindowsWebPlayer) 
            {
                Google.analytics.logPageView("/Installed_Once_Web_Windows");
            } 
            else if (Application.platform == RuntimePlatform.OSXPlayer) 
            {
                Google.analytics.logPageView("/Installed_Once_Mac");
            } 
            else if (Application.platform == RuntimePlatform.WindowsPlayer) 
            {
                Google.analytics.logPageView("/Installed_Once_Windows");
            } 
            else
            {
                Google.analytics.logPageView("/Installed_Once_Editor");
            }
        }
        if (SecurePlayerPrefsiCloud.GetInt("InstallCounted_v1",0) == 0)
        {
            SecurePlayerPrefsiCloud.SetInt("InstallCounted_v1",1);
            
            string __RuntimePlatform;
            
            if (Application.platform == RuntimePlatform.Android) 
            {
                __RuntimePlatform = "_Android_";
            } 
            else if (Application.platform == RuntimePlatform.IPhonePlayer) 
            {
                __RuntimePlatform = "_IOS_";
            } 
            else if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) 
            {
                __RuntimePlatform = "_Web_";
            } 
            else
            {
                __RuntimePlatform = "_Editor_";
            }
            
            Google.analytics.logPageView("/Installed_v1" + __RuntimePlatform + SystemInfo.deviceModel);
        }
		
		// Boot page views are queued here before the archived requests, so they are sent first.
		resurrectQueue();
	}
    
    #region system events
	/// Associated with Unity's OnEnable method.
	private void OnEnable()
	{
	}
	
	/// Associated with application pause events
	/// Persist queue on pause, resurrect on resume
	private void OnApplicationPause (bool didPause)
	{
		// An instance that Awake did not register (no tracking code or domain) stays off.
		if (analytics != this) return;
		if (didPause) persistQueue();
        else
        {
            // Resuming counts as a new session, so the timestamps and session count advance again.
            SetupTimeStamps();
			resurrectQueue();
        }
	}
	
	/// Associated with application exit events
	/// Persist queue
	public void OnApplicationQuit()
	{
		persistQueue();
	}
	#endregion
	
	#region public logging methods
	/// <summary>
    /// Log a Page View with the default values of the current level name and title
    /// </summary>
    public void logPageView()
	{
		logPageView(Application.loadedLevelName);
	}
	
	/// Log a Page View with the page and its title.
	/// @param page The page request.
	public void logPageView(string page)
	{
		logPageView(page, page);
	}
	
	/// Log a Page View with the page and its title.
	/// @param page The page request.
	/// @param pageTitle The document title for the page request.
	public void logPageView(string page, string pageTitle)
	{
		sendRequest(page, pageTitle, null, null, null, null);
	}
	
	/// Log an event with the specified parameters.
	/// @param page The name of the level/page.
	/// @param category The category of the event 'Button' 'Menu' etc.
	/// @param action An action that occurs in this category such as 'Pressed' or 'Released'.
	public void logEvent(string page, string category, string action)
	{
		logEvent(page, page, category, action);
	}
	
	/// Log an event with the specified parameters.
	/// @param page The name of the level/page.
	/// @param pageTitle The HTML title of the page.  This is reflected on Google's dashboard.
	/// @param category The category of the event 'Button' 'Menu' etc.
	/// @param action An action that occurs in this category such as 'Pressed' or 'Released'.
	public void logEvent(string page, string pageTitle, string category, string action)
	{
		sendRequest(page, pageTitle, category, action, null, null);
	}
	
	/// Log an event with the specified parameters.
	/// @param page The name of the level/page.
	/// @param category The category of the event 'Button' 'Menu' etc.
	/// @param action An action that occurs in this category such as 'Pressed' or 'Released'.
	/// @param label A label for the event such as 'Level1Button'.
	/// @param value An integer value forthis event
	public void logEvent(string page, string category, string action, string label, int value)
	{
		logEvent(page, page, category, action, label, value);
	}
	
	/// Log an event with the specified parameters.
	/// @param page The name of the level/page.
	/// @param pageTitle The HTML title of the page.  This is reflected on Google's dashboard.
	/// @param category The category of the event 'Button' 'Menu' etc.
	/// @param action An action that occurs in this category such as 'Pressed' or 'Released'.
	/// @param label A label for the event such as 'Level1Button'.
	/// @param value An integer value forthis event
	public void logEvent(string page, string pageTitle, string category, string action, string label, int value)
	{
		sendRequest(page, pageTitle, category, action, label, value);
	}
	#endregion
	
	#region private methods
	/// Send a request to Google.
	/// @param page The name of the level/page.
	/// @param pageTitle The HTML title of the page.  This is reflected on Google's dashboard.
	/// @param category The category of the event 'Button' 'Menu' etc.
	/// @param action An action that occurs in this category such as 'Pressed' or 'Released'.
	/// @param label A label for the event such as 'Level1Button'.
	/// @param value An integer value forthis event
	private void sendRequest(string page, string pageTitle, string category, string action, string label, int? value)
	{
		// Page paths always start with a slash, so "Menu" is sent as "/Menu".
		if (page.StartsWith("/") == false) {
			page = "/" + page;
		}
		
		// Platforms not in this list, including the editors, get "_Editor" on the page path.
		if (Application.platform != RuntimePlatform.Android && 
            Application.platform != RuntimePlatform.IPhonePlayer &&
            Application.platform != RuntimePlatform.OSXWebPlayer &&
            Application.platform != RuntimePlatform.WindowsWebPlayer &&
            Application.platform != RuntimePlatform.OSXPlayer &&
            Application.platform != RuntimePlatform.WindowsPlayer)
        {
			page += "_Editor";
		}

		if (category != null) {
			if (Application.platform == RuntimePlatform.OSXEditor) {
				category += "_Editor";
			} else if (Application.platform == RuntimePlatform.Android) {
				category += "_Android";
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				category += "_IOS";
			} else if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) {
				category += "_Web";
			} else if (Application.platform == RuntimePlatform.OSXPlayer) {
				category += "_MacOSX";
			} else if (Application.platform == RuntimePlatform.WindowsPlayer) {
				category += "_Windows";
			} else {
				category += "_Editor";
			}
		}
        
        System.Random rand = new System.Random();
        // The device id hash stands in for the visitor id, so it stays the same across sessions on
        // one device.
        int unique = SystemInfo.deviceUniqueIdentifier.GetHashCode();
        string utma = string.Format("{0}.{1}.{2}.{3}.{4}.{5}", _domainHash, unique, firstTimeStamp, previousTimeStamp, currentTimeStamp, sessionCount);
        string utmz = string.Format("{0}.{1}.1.1.utmcsr=(direct)%7Cutmccn=(direct)%7Cutmcmd=(none)", _domainHash, firstTimeStamp);
        string cookie = WWW.EscapeURL(string.Format("__utma={0};+__utmz={1};", utma, utmz));
        
		Dictionary<string,string> parameters = new Dictionary<string, string>();
		parameters.Add("utmwv", "4.8.8");
		parameters.Add("utmn", rand.Next(1000000000).ToString());
		parameters.Add("utmhn", WWW.EscapeURL(domain));
		parameters.Add("utmcs", "UTF-8");
		parameters.Add("utmsr", string.Format("{0}x{1}", Screen.currentResolution.width, Screen.currentResolution.height));
		parameters.Add("utmsc", "24-bit");
		parameters.Add("utmul", "en-us");
		parameters.Add("utmje", "0");
		parameters.Add("utmfl", "-");
		parameters.Add("utmdt", WWW.EscapeURL(pageTitle));
		parameters.Add("utmhid", rand.Next(1000000000).ToString());
		parameters.Add("utmr", "-");
		parameters.Add("utmp", WWW.EscapeURL(page));
		parameters.Add("utmac", this.trackingCode);
		parameters.Add("utmcc", cookie);
		
		// Event fields are added only when both category and action are non-empty; the label and
		// value come in only as a pair.
		if (category != null && action != null && category.Length > 0 && action.Length > 0) {
			string utme = string.Format("5({0}*{1}", category, action);
			if (label != null && value != null && label.Length > 0) {
				utme += string.Format("*{0})({1})", label, value.ToString());
			} else {
				utme += ")";
			}
			
			parameters.Add("utme", WWW.EscapeURL(utme));
			parameters.Add("utmt", "event");
			parameters.Add("gaq", "1");
		}
		
		StringBuilder sb = new StringBuilder();
		foreach (string key in parameters.Keys)
		{
			sb.AppendFormat("{0}={1}&", key, parameters[key]);
		}
		// Removes the trailing "&" left by the loop.
		sb.Remove(sb.Length-1, 1);
		
		string url = _baseURL + sb.ToString();
		
		_requestQueue.Enqueue(url);
		// Starting a coroutine per request is allowed, because processRequestQueue returns at once
		// while another run is active.
		StartCoroutine(processRequestQueue());
	}
	
	/// Wait for Request
	/// A timeout for the coroutine
	private IEnumerator waitForRequest(WWW www)
	{
		float timeoutCompletion = Time.realtimeSinceStartup + this.wwwTimeout;
        
		while (Time.realtimeSinceStartup < timeoutCompletion && www.isDone == false)
		{
			yield return null;
		}
	}
	
	/// Coroutine for processing the request queue
	private IEnumerator processRequestQueue()
	{
		// Only one run drains the queue at a time, so requests go out one by one.
		if (_queueIsProcessing) {
			yield break;
		}
		
		_queueIsProcessing = true;
		
		while (_requestQueue.Count > 0)
		{
			string url = _requestQueue.Dequeue();
			_logger.logStartRequest(url);
			
			WWW www = new WWW(url);
			yield return StartCoroutine(waitForRequest(www));
			if (www.isDone) {
				if (www.error != null) {
					_logger.logFailedRequest(url, www.error);
					// A failed or timed-out request goes back to the end of the queue and stops
					// the drain until the next request or resume starts it again.
					_requestQueue.Enqueue(url);
					break;
				} else {
					_logger.logSuccessfulRequest(url);
				}
			} else {
				_requestQueue.Enqueue(url);
				break;
			}
		}
		
		_queueIsProcessing = false;
	}

	/// Archive the queue when Unity quits
	private void persistQueue()
	{
		// With an empty queue nothing is written, so an earlier archive is left alone.
		if (_requestQueue.Count > 0) {
            _logger.log(string.Format("[Saving {0} unsent requests]", _requestQueue.Count.ToString()));
			string[] requests = new string[_requestQueue.Count];
			_requestQueue.CopyTo(requests, 0);
			string archivedRequests = string.Join(_archivedURLSeperator, requests);
			
			SecurePlayerPrefsiCloud.SetString(_SecurePlayerPrefsKey, archivedRequests);
			_requestQueue.Clear();
		}
	}
	
	/// Load the queue when Unity loads
	private void resurrectQueue()
	{
        if (analytics == null)
        {
            analytics = this;
        }
        
        if (!ignoreBootSignal)
        {
            string __RuntimePlatform;
            
            if (Application.platform == RuntimePlatform.OSXEditor) 
            {
                __RuntimePlatform = "_Editor_";
            } 
            else if (Application.platform == RuntimePlatform.Android) 
            {
                __RuntimePlatform = "_Android_";
            } 
            else if (Application.platform == RuntimePlatform.IPhonePlayer) 
            {
                __RuntimePlatform = "_IOS_";
            } 
            else if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) 
            {
                __RuntimePlatform = "_Web_";
            } 
            else if (Application.platform == RuntimePlatform.OSXPlayer) 
            {
                __RuntimePlatform = "_MacOSX_";
            } 
            else if (Application.platform == RuntimePlatform.WindowsPlayer) 
            {
                __RuntimePlatform = "_Windows_";
            } 
            else
            {
                __RuntimePlatform = "_Editor_";
            }
            
            analytics.logPageView("/Booted" + __RuntimePlatform + SystemInfo.deviceModel);
            analytics.logEvent("/SiegecraftTD", "Application", "Start");
        }
        
		string archivedRequests = SecurePlayerPrefsiCloud.GetString(_SecurePlayerPrefsKey, string.Empty);
        
		// Archived requests are queued after any already waiting, and the store is cleared so they
		// load only once.
		if (archivedRequests != string.Empty) {
			string[] requests = archivedRequests.Split(new string[]{_archivedURLSeperator}, StringSplitOptions.RemoveEmptyEntries);
			
			foreach (string request in requests) {
				_requestQueue.Enqueue(request);
			}
			
			SecurePlayerPrefsiCloud.SetString(_SecurePlayerPrefsKey, string.Empty);
			_logger.log(string.Format("[Resurrected {0} unsent requests]", _requestQueue.Count.ToString()));
			StartCoroutine(processRequestQueue());
		}
	}

	/// Calculate the domain hash from the domain.
	private void calculateDomainHash()
	{
		int value = 0;
		
        int highBits = 0;
        
        for (int i = domain.Length - 1; i >= 0; i--)
        {
            // Walks the domain from last to first character, building the hash within 28 bits.
            char c = char.Parse(domain.Substring(i, 1));
            value = ((value << 6) & 0xfffffff) + c + (c << 14);
            // The top seven bits of the 28 are folded back into the low bits.
            highBits = value & 0xfe00000;
            value = (highBits != 0) ? (value ^ (highBits >> 0x15)) : value;
        }
		
        _domainHash = value;
	}
	#endregion
}
