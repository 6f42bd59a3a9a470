// Stand-in for the Prime31 Game Center plug-in (GameCenterBinding, GameCenterManager): a plain local sign-in
// and leaderboard service, not Game Center. Signing in takes the device's own ID and name; reported scores
// are kept per leaderboard and player (the best one), achievements are kept, and each answer is raised as
// the plug-in's event on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public static class GameCenterBinding
	{
		public static void authenticateLocalPlayer() { GameCenterManager.Instance.Authenticate(); }
		/// <summary>
		/// This turns true as soon as authenticateLocalPlayer returns, before
		/// playerAuthenticatedEvent arrives. On Game Center it stays false until sign-in completes.
		/// </summary>
		public static bool isPlayerAuthenticated() { return GameCenterManager.Instance.m_PlayerId != null; }
		public static string playerIdentifier() { return GameCenterManager.Instance.m_PlayerId; }
		public static string playerAlias() { return GameCenterManager.Instance.m_PlayerAlias; }
		public static void reportScore(long a_Score, long a_Context, string a_LeaderboardId) { GameCenterManager.Instance.ReportScore(a_Score, a_Context, a_LeaderboardId); }
		public static void retrieveScoresForPlayerId(string a_PlayerId, string a_LeaderboardId) { GameCenterManager.Instance.RetrieveScores(a_PlayerId, a_LeaderboardId); }
		public static void reportAchievement(string a_Identifier, float a_PercentComplete) { GameCenterManager.Instance.ReportAchievement(a_Identifier, a_PercentComplete); }
		public static void getAchievements() { GameCenterManager.Instance.GetAchievements(); }
	}

	public class GameCenterManager : MonoBehaviour
	{
		public static event Action<string> playerAuthenticatedEvent;
		public static event Action<GameCenterRetrieveScoresResult> scoresForPlayerIdLoadedEvent;
		public static event Action<string> retrieveScoresForPlayerIdFailedEvent;
		public static event Action<string> reportScoreFinishedEvent;
		public static event Action<string> reportScoreFailedEvent;
		public static event Action<string> reportAchievementFinishedEvent;
		public static event Action<List<GameCenterAchievement>> achievementsLoaded;

		private const string c_NotAuthenticated = "The local player is not authenticated";
		private static GameCenterManager s_Instance;

		internal string m_PlayerId;
		internal string m_PlayerAlias;
		private readonly List<GameCenterScore> m_Scores = new List<GameCenterScore>();
		private readonly Dictionary<string, float> m_Achievements = new Dictionary<string, float>();

		internal static GameCenterManager Instance
		{
			get { return PluginAnswers.Persistent(ref s_Instance); }
		}

		private static void Answer(Action a_Answer) { PluginAnswers.Later(a_Answer); }

		internal void Authenticate()
		{
			// Sign-in here always succeeds, unlike Game Center, where authentication can fail.
			m_PlayerId = "G:" + SystemInfo.deviceUniqueIdentifier;
			m_PlayerAlias = SystemInfo.deviceName;
			Answer(() => { if (playerAuthenticatedEvent != null) playerAuthenticatedEvent(m_PlayerId); });
		}

		internal void ReportScore(long a_Score, long a_Context, string a_LeaderboardId)
		{
			if (m_PlayerId == null)
			{
				Answer(() => { if (reportScoreFailedEvent != null) reportScoreFailedEvent(c_NotAuthenticated); });
				return;
			}
			GameCenterScore l_Best = m_Scores.FirstOrDefault(s => s.playerId == m_PlayerId && s.category == a_LeaderboardId);
			// Here a higher value is always treated as better, and every kept score gets rank 1.
			// Game Center ranks scores among all players, and a leaderboard there may sort lower
			// scores as better.
			if (l_Best == null || a_Score > l_Best.value)
			{
				m_Scores.Remove(l_Best);
				m_Scores.Add(new GameCenterScore
				{
					category = a_LeaderboardId, value = a_Score, context = a_Context, formattedValue = a_Score.ToString("N0"),
					playerId = m_PlayerId, alias = m_PlayerAlias, date = DateTime.UtcNow, rank = 1,
				});
			}
			Answer(() => { if (reportScoreFinishedEvent != null) reportScoreFinishedEvent(a_LeaderboardId); });
		}

		internal void RetrieveScores(string a_PlayerId, string a_LeaderboardId)
		{
			if (m_PlayerId == null)
			{
				Answer(() => { if (retrieveScoresForPlayerIdFailedEvent != null) retrieveScoresForPlayerIdFailedEvent(c_NotAuthenticated); });
				return;
			}
			GameCenterRetrieveScoresResult l_Result = new GameCenterRetrieveScoresResult();
			l_Result.scores = m_Scores.Where(s => s.playerId == a_PlayerId && (a_LeaderboardId == null || s.category == a_LeaderboardId)).ToList();
			Answer(() => { if (scoresForPlayerIdLoadedEvent != null) scoresForPlayerIdLoadedEvent(l_Result); });
		}

		internal void ReportAchievement(string a_Identifier, float a_PercentComplete)
		{
			float l_Percent;
			m_Achievements.TryGetValue(a_Identifier, out l_Percent);
			m_Achievements[a_Identifier] = Mathf.Max(l_Percent, a_PercentComplete);
			Answer(() => { if (reportAchievementFinishedEvent != null) reportAchievementFinishedEvent(a_Identifier); });
		}

		internal void GetAchievements()
		{
			List<GameCenterAchievement> l_Achievements = m_Achievements.Select(a => new GameCenterAchievement
			{
				identifier = a.Key, percentComplete = a.Value, completed = a.Value >= 100f,
			}).ToList();
			Answer(() => { if (achievementsLoaded != null) achievementsLoaded(l_Achievements); });
		}
	}
}
