using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 	Helper class that handles all interactions with Facebook
/// </summary>
public class FacebookHelper
{
	/// <summary>
	/// 	Post to the user's wall.
	/// </summary>
	public const string PERMISSION_PUBLISH_STREAM = "publish_stream";
	/// <summary>
	/// 	Post to the user's timeline.
	/// </summary>
	public const string PERMISSION_PUBLISH_ACTIONS = "publish_actions";
	/// <summary>
	/// 	Permission for retrieving the users email address.
	/// </summary>
	public const string PERMISSION_EMAIL = "email";
	
	#region Member Variables
	
	/// <summary>
	/// Process-wide flag. It is never cleared, so once set, every later Initialise call skips the
	/// plugin init.
	/// </summary>
	private static bool m_Initialised = false;
	
	#endregion
	
	#region Helper Functions
	
	/// <summary>
	/// 	Gets whether the facebook helper has been initialised.
	/// </summary>
	/// <returns>
	/// 	The initialised.
	/// </returns>
	public static bool IsInitialised()
	{
		return m_Initialised;
	}
	/// <summary>
	/// 	Initialises the fackbook helper.
	/// </summary>
	public static void Initialise()
	{
		if (!IsInitialised())
		{
			// Set before the plugin call, so init runs at most once per process however often
			// Initialise is called.
			m_Initialised = true;
			Prime31.FacebookAndroid.init(false);
		}
	}
	/// <summary>
	/// 	Determines whether user is currently logged in.
	/// </summary>
	/// <returns>
	/// 	<c>true</c> if this instance is logged in; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsLoggedIn()
	{
		return Prime31.FacebookAndroid.isSessionValid();
	}
	/// <summary>
	/// 	Gets the permissions.
	/// </summary>
	/// <returns>
	/// 	The permissions.
	/// </returns>
	public static List<object> GetPermissions()
	{
		return Prime31.FacebookAndroid.getSessionPermissions();
	}
	/// <summary>
	/// 	Determine whether the user has the specified permission
	/// </summary>
	/// <returns>
	/// 	<c>true</c> if permission; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='a_Permission'>
	/// 	If set to <c>true</c> a_ permission.
	/// </param>
	public static bool HasPermission(string a_Permission)
	{
		List<object> permissions = GetPermissions();
		// A null list from the plugin counts as holding no permissions.
		if (permissions != null)
		{
			foreach (object permission in permissions)
			{
				// Entries come back untyped, so each is compared by its string form. The match is
				// exact and case-sensitive, and null entries are skipped.
				if (permission != null && permission.ToString() == a_Permission)
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// 	Login with most permissions, excluding email
	/// </summary>
	public static void Login()
	{
		LoginWithReadPermissions(null);
	}
	/// <summary>
	/// 	Login with permissions for email.
	/// </summary>
	public static void LoginWithEmailPermissions()
	{
		string[] permissions = new string[] { PERMISSION_EMAIL };
		LoginWithReadPermissions(permissions);
	}
	/// <summary>
	/// 	Login with the specified read permissions.
	/// </summary>
	/// <param name='a_Permissions'>
	/// 	A_ permissions.
	/// </param>
	public static void LoginWithReadPermissions(string[] a_Permissions)
	{
		// Login paths initialise first, so callers need not call Initialise themselves.
		Initialise();
		
		// Null and empty arrays both use the plugin's default login rather than a read-permission
		// request.
		if (a_Permissions == null || a_Permissions.Length == 0)
		{
			Prime31.FacebookAndroid.login();
		}
		else
		{
			Prime31.FacebookAndroid.loginWithReadPermissions(a_Permissions);
		}
	}
	/// <summary>
	/// 	Request publishing permissions.
	/// </summary>
	/// <param name='a_DefaultAudience'>
	/// 	A_ default audience.
	/// </param>
	public static void ReauthoriseWithStandardPublishPermissions(Prime31.FacebookSessionDefaultAudience a_DefaultAudience = Prime31.FacebookSessionDefaultAudience.Everyone)
	{
		// Both publish permissions are requested in a single reauthorisation.
		string[] permissions = new string[] { PERMISSION_PUBLISH_ACTIONS, PERMISSION_PUBLISH_STREAM };
		ReauthoriseWithPublishPermissions(permissions, a_DefaultAudience);
	}
	/// <summary>
	/// 	Reauthorises with extended permissions, i.e. permissions to publish.
	/// </summary>
	/// <param name='a_Permissions'>
	/// 	A_ permissions.
	/// </param>
	/// <param name='a_DefaultAudience'>
	/// 	A_ default audience.
	/// </param>
	public static void ReauthoriseWithPublishPermissions(string[] a_Permissions, Prime31.FacebookSessionDefaultAudience a_DefaultAudience)
	{
		Initialise();
		
		// A null array is swapped for an empty one so the reauthorisation request is still sent.
		if (a_Permissions == null)
		{
			Debug.LogWarning("Cannot reauthorise with null permissions!");
			a_Permissions = new string[0];
		}
		
		Prime31.FacebookAndroid.reauthorizeWithPublishPermissions(a_Permissions, a_DefaultAudience);
	}
	/// <summary>
	/// 	Shows the share dialog where parameters can be passed in.
	/// </summary>
	/// <param name='a_LinkURL'>
	/// 	A_ link URL.
	/// </param>
	/// <param name='a_Title'>
	/// 	A_ title.
	/// </param>
	/// <param name='a_Heading'>
	/// 	A_ heading.
	/// </param>
	/// <param name='a_Body'>
	/// 	A_ body.
	/// </param>
	/// <param name='a_ImageURL'>
	/// 	A_ image URL.
	/// </param>
	public static void ShowShareDialog(string a_LinkURL, string a_Title, string a_Heading, string a_Body, string a_ImageURL)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		// Null or empty fields are left out instead of being sent blank. The dictionary is new, so
		// no Add can hit a duplicate key.
		if (!string.IsNullOrEmpty(a_LinkURL))
		{
			parameters.Add("link", a_LinkURL);
		}
		if (!string.IsNullOrEmpty(a_Title))
		{
			parameters.Add("name", a_Title);
		}
		if (!string.IsNullOrEmpty(a_Heading))
		{
			parameters.Add("caption", a_Heading);
		}
		if (!string.IsNullOrEmpty(a_Body))
		{
			parameters.Add("description", a_Body);
		}
		if (!string.IsNullOrEmpty(a_ImageURL))
		{
			parameters.Add("picture", a_ImageURL);
		}
		
		Prime31.FacebookAndroid.showDialog("stream.publish", parameters);
	}
	
	#endregion
}
