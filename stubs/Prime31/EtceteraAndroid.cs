// Stand-in for the Prime31 Etcetera Android plug-in: showWebView records and logs the page it would show.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public static readonly List<string> shownWebViews = new List<string>();

		public static void showWebView(string a_Url)
		{
			Debug.Log("EtceteraAndroid.showWebView: " + a_Url);
			shownWebViews.Add(a_Url);
		}
	}
}
