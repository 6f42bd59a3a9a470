// Stand-in for the Unity Ads service (UnityEngine.Advertisements): Initialize records the game ID and test
// mode it was given; no ad is ever fetched or shown.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static string gameId { get; private set; }
		public static bool testMode { get; private set; }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string a_GameId, bool a_TestMode)
		{
			gameId = a_GameId;
			testMode = a_TestMode;
			isInitialized = true;
			Debug.Log("Advertisement.Initialize: " + a_GameId + " (test mode " + a_TestMode + ")");
		}
	}
}
