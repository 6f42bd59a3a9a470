// Stand-in for the Unity engine's WWW and QualitySettings: a plain runtime, not Unity. WWW does real HTTP
// only to loopback hosts; any other host answers with an error at once, as a phone with no network would.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly Task<byte[]> m_Request;
		private readonly string m_Error;

		public WWW(string a_Url)
		{
			url = a_Url;
			Uri l_Uri;
			if (!Uri.TryCreate(a_Url, UriKind.Absolute, out l_Uri)) m_Error = "Malformed URL";
			else if (!l_Uri.IsLoopback) m_Error = "Cannot resolve destination host (no network)";
			else m_Request = s_Client.GetByteArrayAsync(l_Uri);
		}

		public string url { get; private set; }
		public bool isDone { get { return m_Request == null || m_Request.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }

		public string error
		{
			get
			{
				if (m_Error != null) return m_Error;
				if (m_Request == null || !m_Request.IsCompleted) return null;
				return m_Request.IsCompletedSuccessfully ? null : m_Request.Exception.GetBaseException().Message;
			}
		}

		public byte[] bytes { get { return isDone && error == null ? m_Request.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		public static string EscapeURL(string a_Text) { return WebUtility.UrlEncode(a_Text); }
	}

	public static class QualitySettings
	{
		public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		private static int s_Level = 3;

		public static int GetQualityLevel() { return s_Level; }

		public static void SetQualityLevel(int a_Level, bool a_ApplyExpensiveChanges = true)
		{
			s_Level = Mathf.Clamp(a_Level, 0, names.Length - 1);
		}
	}
}
