// Stand-in for the Prime31 Twitter plug-in (TwitterAndroid, TwitterManager): a plain local sign-in and
// posting service, not Twitter. Signing in and requests need the network
// (Application.internetReachability); posts and requests are recorded, and each answer comes as the
// plug-in's event on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class TwitterManager : MonoBehaviour
	{
		public static event Action<string> loginSucceededEvent;
		public static event Action<string> loginFailedEvent;
		public static event Action<object> requestDidFinishEvent;
		public static event Action<string> requestDidFailEvent;

		private static TwitterManager s_Instance;
		internal bool m_LoggedIn;
		internal readonly List<string> m_Requests = new List<string>();

		internal static TwitterManager Instance
		{
			get { return PluginAnswers.Persistent(ref s_Instance); }
		}

		internal void Login()
		{
			if (!FacebookManager.Online)
			{
				PluginAnswers.Later(() => { if (loginFailedEvent != null) loginFailedEvent("No network"); });
				return;
			}
			m_LoggedIn = true;
			PluginAnswers.Later(() => { if (loginSucceededEvent != null) loginSucceededEvent("signed in"); });
		}

		internal void Request(string a_Description)
		{
			if (!FacebookManager.Online || !m_LoggedIn)
			{
				string l_Error = m_LoggedIn ? "No network" : "Not logged in";
				PluginAnswers.Later(() => { if (requestDidFailEvent != null) requestDidFailEvent(l_Error); });
				return;
			}
			m_Requests.Add(a_Description);
			PluginAnswers.Later(() => { if (requestDidFinishEvent != null) requestDidFinishEvent(a_Description); });
		}
	}

	public static class TwitterAndroid
	{
		public static IList<string> requests { get { return TwitterManager.Instance.m_Requests; } }

		/// <summary>
		/// All three arguments are ignored and sign-in needs none of them, whereas the real plug-in
		/// uses them to sign in to Twitter.
		/// </summary>
		public static void init(string a_ConsumerKey, string a_ConsumerSecret, string a_CallbackUrl) { }
		public static bool isLoggedIn() { return TwitterManager.Instance.m_LoggedIn; }
		public static void showLoginDialog(bool a_UseExternalBrowser) { TwitterManager.Instance.Login(); }

		public static void postStatusUpdate(string a_Status, byte[] a_Image)
		{
			TwitterManager.Instance.Request("status: " + a_Status + " [" + (a_Image == null ? 0 : a_Image.Length) + " bytes]");
		}

		public static void performRequest(string a_Method, string a_Path, Dictionary<string, string> a_Parameters)
		{
			TwitterManager.Instance.Request(a_Method + " " + a_Path + " " + string.Join("&", a_Parameters.Select(p => p.Key + "=" + p.Value)));
		}
	}
}
