// Stand-in for the Prime31 Facebook plug-in (FacebookAndroid, FacebookManager, Facebook): a plain local
// sign-in and posting service, not Facebook. Signing in and posting need the network
// (Application.internetReachability); the session and its permissions are kept, posts are recorded, and
// each answer comes as the plug-in's event on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public enum FacebookSessionDefaultAudience { None, OnlyMe, Friends, Everyone }

	public class P31Error
	{
		public string message = "";
		public override string ToString() { return message; }
	}

	public class FacebookManager : MonoBehaviour
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;

		private static FacebookManager s_Instance;
		internal bool m_SessionValid;
		internal readonly List<string> m_Permissions = new List<string>();
		internal readonly List<string> m_Posts = new List<string>();

		internal static FacebookManager Instance
		{
			get { return PluginAnswers.Persistent(ref s_Instance); }
		}

		internal static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }
		internal static P31Error NoNetwork() { return new P31Error { message = "The Internet connection appears to be offline." }; }

		internal void SignIn(IEnumerable<string> a_Permissions)
		{
			if (!Online)
			{
				PluginAnswers.Later(() => { if (loginFailedEvent != null) loginFailedEvent(NoNetwork()); });
				return;
			}
			m_SessionValid = true;
			m_Permissions.AddRange(a_Permissions.Except(m_Permissions));
			PluginAnswers.Later(() => { if (sessionOpenedEvent != null) sessionOpenedEvent(); });
		}

		internal void Reauthorize(IEnumerable<string> a_Permissions)
		{
			if (!Online || !m_SessionValid)
			{
				P31Error l_Error = m_SessionValid ? NoNetwork() : new P31Error { message = "No open session" };
				PluginAnswers.Later(() => { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(l_Error); });
				return;
			}
			m_Permissions.AddRange(a_Permissions.Except(m_Permissions));
			PluginAnswers.Later(() => { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); });
		}
	}

	public static class FacebookAndroid
	{
		public static bool initialised { get; private set; }

		public static void init(bool a_PrintDebug) { initialised = true; }
		public static bool isSessionValid() { return FacebookManager.Instance.m_SessionValid; }
		public static List<object> getSessionPermissions() { return FacebookManager.Instance.m_Permissions.Cast<object>().ToList(); }
		public static void login() { FacebookManager.Instance.SignIn(new string[0]); }
		public static void loginWithReadPermissions(string[] a_Permissions) { FacebookManager.Instance.SignIn(a_Permissions); }

		public static void reauthorizeWithPublishPermissions(string[] a_Permissions, FacebookSessionDefaultAudience a_DefaultAudience)
		{
			FacebookManager.Instance.Reauthorize(a_Permissions);
		}

		// The share dialog is recorded as a post of its fields.
		public static void showDialog(string a_Method, Dictionary<string, string> a_Parameters)
		{
			FacebookManager.Instance.m_Posts.Add(a_Method + ": " + string.Join(", ", a_Parameters.Select(p => p.Key + "=" + p.Value)));
		}
	}

	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		public static IList<string> posts { get { return FacebookManager.Instance.m_Posts; } }

		// Posts the picture with its caption for a session allowed to publish; the completion gets an
		// error text (null on success) and the result.
		public void postImage(byte[] a_Image, string a_Message, Action<string, object> a_Completion)
		{
			FacebookManager l_Facebook = FacebookManager.Instance;
			string l_Error = !FacebookManager.Online ? FacebookManager.NoNetwork().message
				: !l_Facebook.m_Permissions.Contains("publish_stream") ? "The session may not publish" : null;
			if (l_Error == null) l_Facebook.m_Posts.Add(a_Message + " [" + a_Image.Length + " bytes]");
			PluginAnswers.Later(() => { if (a_Completion != null) a_Completion(l_Error, l_Error == null ? "posted" : null); });
		}
	}
}
