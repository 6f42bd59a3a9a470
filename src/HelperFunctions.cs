using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 	Public helper class for holding global functions
/// </summary>
public class HelperFunctions
{
	#region Member Variables

	/// <summary>
	/// 	Vibration player prefs.
	/// </summary>
	private const string VIBRATION_PLAYER_PREFS = "PPrefsVibration";
	/// <summary>
	///  Game center group leaderboard player preferences (local storage before submitting.
	/// </summary>
	private const string GAME_CENTER_GROUP_LEADERBOARD_PLAYER_PREFS = "GameCenterGroupLeaderboard";
	/// <summary>
	/// 	Prefix applied to achievement PlayerPref value
	/// </summary>
	private const string ACHIEVEMENT_COMPLETE_SUBMITTED = "GCAsub";
	/// <summary>
	/// 	Local dictionary of tween callbacks for tweens that have been played.
	/// </summary>
	private static Dictionary<UITweener, Action> m_TweenCallbackDictionary = new Dictionary<UITweener, Action>();

	#endregion

	#region Accessors

	/// <summary>
	/// 	Gets a value indicating whether this instance is windows phone8.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if this instance is windows phone8; otherwise, <c>false</c>.
	/// </value>
	public static bool IsWindowsPhone8
	{
		get
		{
			// NOTE:
			// 1. WP8 unity reports operatingSystem = "Unknown"
			// 2. WP8 Unity device is "WINDOWS-PHONE"
		
			if (Application.platform == RuntimePlatform.WP8Player)
			{
				return true;
			}
			if (SystemInfo.deviceName.Contains("WINDOWS-PHONE"))
			{
				return true;
			}
			if (SystemInfo.operatingSystem.Contains("Windows Phone"))
			{
				return true;
			}
		
			return false;
		}
	}

	#endregion

	#region Share

	/// <summary>
	/// 	Shared content on social media.
	/// </summary>
	public static void SharedContentOnSocialMedia()
	{
		// Disabled until required for publishing
	}

	#endregion

	#region File Handling

	/// <summary>
	/// 	Creates a folder.
	/// </summary>
	/// <param name='newFolder'>
	/// 	New folder.
	/// </param>
	public static void CreateFolder(string newFolder)
	{
		// Splits on '/', skips empty segments and drops a last segment containing '.', treating it
		// as a file name. The rebuilt path always starts with '/', so "data//saves/slot.dat"
		// becomes "/data/saves".
		string[] folderPaths = newFolder.Split('/');
		string sumedPath = string.Empty;
		for(int i=0; i<folderPaths.Length; ++i)
		{
			if (string.IsNullOrEmpty(folderPaths[i])) {
				continue;
			}
			
			if (i == folderPaths.Length-1 && folderPaths[i].Contains("."))
			{
				// do not create files
				continue;
			}
			
			sumedPath = sumedPath + "/" + folderPaths[i];
		}
		
		// CreateDirectory also makes missing parents and does nothing for an existing folder. If
		// every segment was skipped, the path is empty and the call throws.
		Directory.CreateDirectory(sumedPath);
	}

	#endregion

	#region Tweening

	/// <summary>
	/// 	Sets the all tweens to complete.
	/// </summary>
	/// <param name='tweensToSet'>
	/// 	Tweens to set.
	/// </param>
	public static void SetAllTweensToComplete(UITweener[] tweensToSet)
	{
		foreach (UITweener tweenItem in tweensToSet) {
			if (tweenItem == null) {
				continue;
			}
			// Disabled first so the tween's own update cannot move the transform off the end value
			// set below. Tween types other than position, scale and rotation are only disabled.
			tweenItem.enabled = false;
			if (tweenItem is TweenPosition) {
				tweenItem.transform.localPosition = (tweenItem as TweenPosition).to;
			} else if(tweenItem is TweenScale) {
				tweenItem.transform.localScale = (tweenItem as TweenScale).to;
			} else if(tweenItem is TweenRotation) {
				tweenItem.transform.localEulerAngles = (tweenItem as TweenRotation).to;
			}else {
				
			}
		}
	}
	/// <summary>
	/// 	Disables the tweens and resets the back to the to/from value.
	/// </summary>
	/// <param name='tweensToReset'>
	/// 	Tweens to reset.
	/// </param>
	public static void DisableTweens(UITweener[] tweensToReset)
	{
		foreach(UITweener tween in tweensToReset) {
			if (tween == null) {
				continue;
			}
			// Stopped before the start values are restored, so a later update does not override
			// them.
			tween.enabled = false;
			if (tween is TweenPosition) {
				tween.transform.localPosition = (tween as TweenPosition).from;
			} else if(tween is TweenScale) {
				tween.transform.localScale = (tween as TweenScale).from;
			} else if(tween is TweenRotation) {
				tween.transform.localEulerAngles = (tween as TweenRotation).from;
			} else if (tween is TweenColor)
			{
				// GetComponentInChildren also checks this object, so a widget on the tween's own
				// object wins over its children.
				UIWidget childWidget = (tween as TweenColor).GetComponentInChildren<UIWidget>();
				if (childWidget != null)
				{
					childWidget.color = (tween as TweenColor).from;
				}
			}
			else if (tween is TweenAlpha)
			{
				// A panel on the same object takes priority; only without one is the alpha applied
				// to a widget.
				UIPanel parentPanel = (tween as TweenAlpha).GetComponent<UIPanel>();
				if (parentPanel == null) {
					UIWidget childWidget = (tween as TweenAlpha).GetComponentInChildren<UIWidget>();
					if (childWidget != null)
					{
						childWidget.alpha = (tween as TweenAlpha).from;
					}
				} else {
					parentPanel.alpha = (tween as TweenAlpha).from;
				}
			}
			else {
				
			}
		}
	}
	/// <summary>
	/// 	Plays the all tweens.
	/// </summary>
	/// <param name='tweensToPlay'>
	/// 	Tweens to play.
	/// </param>
	/// <param name='completeCallback'>
	/// 	Complete callback.
	/// </param>
	public static void PlayAllTweens(UITweener[] tweensToPlay, Action completeCallback)
	{
		Debug.Log("HelperFunctions :: PlayAllTweens [" + tweensToPlay + "], [" + completeCallback + "].");

		if (tweensToPlay != null)
		{
			bool hasCompleted = false;
			for (int i = 0; i < tweensToPlay.Length; ++i)
			{
				if (tweensToPlay[i] == null)
				{
					continue;
				}
				if (!hasCompleted)
				{
					hasCompleted = true;
					// Only the first non-null tween carries the callback, so completion follows
					// that tween alone, not the longest one. The indexer overwrites any earlier
					// entry for the same tween.
					m_TweenCallbackDictionary[tweensToPlay[i]] = completeCallback;
					// Removed first so replaying a tween never adds the handler twice.
					tweensToPlay[i].onFinished -= OnTweenComplete;
					tweensToPlay[i].onFinished += OnTweenComplete;
				}
				
				tweensToPlay[i].Play(true);
			}
			
			// With no non-null tweens, the callback runs at once and synchronously.
			if (!hasCompleted && completeCallback != null)
			{
				completeCallback();
			}

			Debug.Log("HelperFunctions :: PlayAllTweens Complete [" + hasCompleted + "].");
		}
		else
		{
			if (completeCallback != null)
			{
				completeCallback();
			}

			Debug.Log("HelperFunctions :: PlayAllTweens Complete [Null Tweens].");
		}
	}
	/// <summary>
	/// 	Raises the tween complete event.
	/// </summary>
	/// <param name='tween'>
	/// 	Tween.
	/// </param>
	private static void OnTweenComplete(UITweener tween)
	{
		Debug.Log("HelperFunctions :: OnTweenComplete [" + tween + "].");

		// Tweens not started through PlayAllTweens have no entry and are ignored here.
		if (m_TweenCallbackDictionary.ContainsKey(tween))
		{
			// The entry is removed before the callback runs, so a callback that plays the tween
			// again keeps the entry it adds.
			Action callback = m_TweenCallbackDictionary[tween];
			m_TweenCallbackDictionary.Remove(tween);
			if (callback != null)
			{
				callback();
			}
		}
	}

	#endregion

	#region Animation

	/// <summary>
	/// 	Does a scale punch on a object
	/// </summary>
	/// <param name='go'>
	/// 	Go.
	/// </param>
	/// <param name='scaleAmount'>
	/// 	Scale amount.
	/// </param>
	/// <param name='duration'>
	/// 	Duration.
	/// </param>
	/// <param name='ignoreTimeScale'>
	/// 	If set to <c>true</c> ignore time scale.
	/// </param>
	public static void PunchScaleObject(GameObject go, float scaleAmount, float duration, bool ignoreTimeScale = false)
	{
		// The punch amount is relative to the current scale. A scale of (2,2,2) with scaleAmount
		// 0.1 punches by (0.2,0.2,0.2).
		iTween.PunchScale(go, go.transform.localScale * scaleAmount, duration, ignoreTimeScale);
	}
	/// <summary>
	/// 	Punchs the scale of the object, after setting it to the original scale.
	/// </summary>
	/// <param name='go'>
	/// 	Go.
	/// </param>
	/// <param name='originalScale'>
	/// 	Original scale.
	/// </param>
	/// <param name='scaleAmount'>
	/// 	Scale amount.
	/// </param>
	/// <param name='duration'>
	/// 	Duration.
	/// </param>
	/// <param name='ignoreTimeScale'>
	/// 	If set to <c>true</c> ignore time scale.
	/// </param>
	public static void PunchScaleObject(GameObject go, float originalScale, float scaleAmount, float duration, bool ignoreTimeScale = false)
	{
		// Resetting to a uniform scale first keeps repeated punches from compounding off a scale
		// left mid-punch.
		go.transform.localScale = new Vector3(originalScale, originalScale, originalScale);
		PunchScaleObject(go, scaleAmount, duration, ignoreTimeScale);
	}

	#endregion

	#region Timer Functions

	/// <summary>
	/// 	Waits for seconds (real time)
	/// </summary>
	/// <returns>
	/// 	The for seconds _ real time.
	/// </returns>
	/// <param name='a_Seconds'>
	/// 	A_ seconds.
	/// </param>
	public static IEnumerator WaitForSecondsRealtime(float a_Seconds)
	{
		float startTime = Time.realtimeSinceStartup;
		// realtimeSinceStartup ignores Time.timeScale, so this finishes even while paused. It is
		// checked once per frame, so it may overrun by up to a frame; zero or negative seconds end
		// without yielding.
		while (Time.realtimeSinceStartup - startTime < a_Seconds)
		{
			yield return null;
		}
	}
	/// <summary>
	/// 	Waits for seconds based by game clock (which could be stopped, etc.) 
	/// </summary>
	/// <returns>
	/// 	The for seconds _ game time.
	/// </returns>
	/// <param name='a_Seconds'>
	/// 	A_ seconds.
	/// </param>
	public static IEnumerator WaitForSecondsGameTime(float a_Seconds)
	{
		// WaitForSeconds is scaled by Time.timeScale; at a time scale of 0 it does not complete.
		yield return new WaitForSeconds(a_Seconds);
	}
	/// <summary>
	/// 	Gets the scene to load
	/// </summary>
	/// <returns>
	/// 	The scene to load.
	/// </returns>
	/// <param name='a_SceneToLoad'>
	/// 	A_ scene to load.
	/// </param>
	public static string GetNiceSceneName(string a_SceneToLoad)
	{
		// Fixed scene names are checked first, then the selected level, then the async zone name.
		// The raw scene name is the last fallback.
		if (a_SceneToLoad == "scAsync2Player" ||
		    a_SceneToLoad == "scAsync3Player" ||
		    a_SceneToLoad == "scAsync4Player") {
			return I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.RealmOverview");
		} else if (a_SceneToLoad == "scMainMenu" ||
		           a_SceneToLoad == "scPreMainMenu" ||
		           a_SceneToLoad == "scPrePreMainMenu")
		{
			return I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.MainMenu");
		}
		
		if (LevelSelectScreenManager.m_LevelToLoad != null) {
			return LevelSelectScreenManager.m_LevelToLoad.LevelName;
		}
		
		if (GameLevelAsyncManager.m_AsyncGameData != null &&
		    !string.IsNullOrEmpty(GameLevelAsyncManager.m_AsyncGameData.m_ZoneNameBeingPlayed)) {
			return GameLevelAsyncManager.m_AsyncGameData.m_ZoneNameBeingPlayed;
		}
		
		return a_SceneToLoad;
	}
	
	#endregion
	
	#region Vibration Player Prefs

	/// <summary>
	/// 	Gets or sets a value indicating whether vibration is enabled.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if vibration enabled; otherwise, <c>false</c>.
	/// </value>
	public static bool VibrationEnabled
	{
		get
		{
			// Defaults to 1, so vibration is on until the player turns it off.
			return PlayerPrefs.GetInt(VIBRATION_PLAYER_PREFS, 1) == 1;
		}
		set
		{
			PlayerPrefs.SetInt(VIBRATION_PLAYER_PREFS, (value) ? 1 : 0);
		}
	}
	
	#endregion
	
	#region Help
	
	/// <summary>
	/// 	Raises the help clicked event.
	/// </summary>
	public static void OnHelpClicked()
	{
		string helpURL = "http://www.game-studio.example/blog/siegecraft-td-help";
		Prime31.EtceteraAndroid.showWebView(helpURL);
	}
	
	#endregion
	
	#region Translation
	
	/// <summary>
	/// 	Formats the score.
	/// </summary>
	/// <returns>
	/// 	The score.
	/// </returns>
	/// <param name='a_Score'>
	/// 	A_ score.
	/// </param>
	public static string FormatScore(long a_Score)
	{
		if (a_Score == 1)
		{
			// Only exactly 1 takes the singular key; 0 and negatives use the plural. N0 groups
			// digits by the current culture with no decimals, e.g. 12345 as "12,345".
			return a_Score.ToString("N0") + " " +  I18nManager.GetTranslatedString("Scores.Point");
		}
		return a_Score.ToString("N0") + " " +  I18nManager.GetTranslatedString("Scores.Points");
	}
	
	#endregion
	
	#region GameCenter LeaderBoards
	
	/// <summary>
	/// 	Compute the accumilated score for a group and submit to game center.
	/// </summary>
	/// <param name='a_GameCenterGroupLeaderboardID'>
	/// 	A_ game center group leaderboard I.
	/// </param>
	/// <param name='a_Callback'>
	/// 	A_ callback.
	/// </param>
	public static void SubmitGroupScoreToGameCenter(string a_GameCenterGroupLeaderboardID, Action<GameCenterScoreSubmissionRequest, bool> a_Callback)
	{
		// Locally stored as playerprefs, update to server also (to make GC queries meaningful beyond friends)
		int score1 = GetScoreForGameCenterGroup(a_GameCenterGroupLeaderboardID, 0);
		int score2 = GetScoreForGameCenterGroup(a_GameCenterGroupLeaderboardID, 1);
		int score3 = GetScoreForGameCenterGroup(a_GameCenterGroupLeaderboardID, 2);
		int score4 = GetScoreForGameCenterGroup(a_GameCenterGroupLeaderboardID, 3);
		int score5 = GetScoreForGameCenterGroup(a_GameCenterGroupLeaderboardID, 4);
		
		// The total is the plain sum of all five slots. Only the first four travel in the context;
		// the fifth is derived from the total when read back.
		long accumilatedScore = score1 + score2 + score3 + score4 + score5;
		long context = GetContextValueFromScores(score1, score2, score3, score4, score5);
		
		Debug.Log("Submitting score of [" + accumilatedScore + "] with context [" + context + "] for group leaderboard [" + a_GameCenterGroupLeaderboardID + "].\nScores: [" + score1 + ", " + score2 + ", " + score3 + ", " + score4 + ", " + score5 + "].");
		
		GameCenterScoreRetrievalManager.ReportGameCenterScore(a_GameCenterGroupLeaderboardID, accumilatedScore, context, a_Callback);
	}
	/// <summary>
	/// 	Saves a score to playerprefs with index offset.
	/// </summary>
	/// <param name='a_Index'>
	/// 	A_ index.
	/// </param>
	/// <param name='a_Score'>
	/// 	A_ score.
	/// </param>
	public static void SaveScoreForGameCenterGroup(string a_GameCenterGroupLeaderboardID, int a_Index, int a_Score)
	{
		// The key is prefix, leaderboard ID and index concatenated, so ID "lb" with index 3 gives
		// "GameCenterGroupLeaderboardlb3". GetScoreForGameCenterGroup must build the identical
		// key.
		SecurePlayerPrefsiCloud.SetInt(GAME_CENTER_GROUP_LEADERBOARD_PLAYER_PREFS + a_GameCenterGroupLeaderboardID + a_Index, a_Score);
	}
	/// <summary>
	/// 	Gets the score for game center group (i.e. the playerprefs).
	/// </summary>
	/// <returns>
	/// 	The score for game center group.
	/// </returns>
	/// <param name='a_GameCenterGroupLeaderboardID'>
	/// 	A_ game center group leaderboard I.
	/// </param>
	/// <param name='a_Index'>
	/// 	A_ index.
	/// </param>
	public static int GetScoreForGameCenterGroup(string a_GameCenterGroupLeaderboardID, int a_Index)
	{
		return SecurePlayerPrefsiCloud.GetInt(GAME_CENTER_GROUP_LEADERBOARD_PLAYER_PREFS + a_GameCenterGroupLeaderboardID + a_Index, 0, false);
	}
	/// <summary>
	/// 	Clamps a value between limits
	/// </summary>
	/// <returns>
	/// 	The long.
	/// </returns>
	/// <param name='a_Value'>
	/// 	A_ value.
	/// </param>
	/// <param name='a_Min'>
	/// 	A_ minimum.
	/// </param>
	/// <param name='a_Max'>
	/// 	A_ max.
	/// </param>
	public static long ClampLong(long a_Value, long a_Min, long a_Max)
	{
		if (a_Value < a_Min)
		{
			return a_Min;
		}
		if (a_Value > a_Max)
		{
			return a_Max;
		}
		return a_Value;
	}
	/// <summary>
	/// 	Gets the context value from scores, combining data into 80bits (10Bytes) which is max GCScore size  (2;070306).
	/// </summary>
	/// <returns>
	/// 	The context value from scores.
	/// </returns>
	/// <param name='a_Score1'>
	/// 	A_ score1.
	/// </param>
	/// <param name='a_Score2'>
	/// 	A_ score2.
	/// </param>
	/// <param name='a_Score3'>
	/// 	A_ score3.
	/// </param>
	/// <param name='a_Score4'>
	/// 	A_ score4.
	/// </param>
	/// <param name='a_Score5'>
	/// 	A_ score5.
	/// </param>
	public static long GetContextValueFromScores(long a_Score1, long a_Score2, long a_Score3, long a_Score4, long a_Score5)
	{
		// 65535 is the 16-bit mask. Four 16-bit slots fill the 64-bit long, so a fifth score
		// cannot fit and is rebuilt from the total.
		long endValue = 65535;
		
		// Make sure all scores are within limits (not neg, and not more than db size).
		a_Score1 = ClampLong(a_Score1, 0, endValue);
		a_Score2 = ClampLong(a_Score2, 0, endValue);
		a_Score3 = ClampLong(a_Score3, 0, endValue);
		a_Score4 = ClampLong(a_Score4, 0, endValue);
		a_Score5 = ClampLong(a_Score5, 0, endValue);
		
		// Player 5 score is not required as it is computed from total and other scores.
		a_Score5 = 0;
		
		// Layout from high to low bits is score4, score3, score2, score1, so scores 1,2,3,4 give
		// 0x0004000300020001. Clamping keeps bit 63 clear, so the context is never negative.
		long context = a_Score4;
		context <<= 16;
		context |= a_Score3;
		context <<= 16;
		context |= a_Score2;
		context <<= 16;
		context |= a_Score1;
		
		return context;
	}
	/// <summary>
	/// 	Gets the single score from previously combined context.
	/// </summary>
	/// <returns>
	/// 	The single score from context value.
	/// </returns>
	/// <param name='a_GroupScore'>
	/// 	A_ group score.
	/// </param>
	/// <param name='a_Context'>
	/// 	A_ context.
	/// </param>
	/// <param name='a_Index'>
	/// 	A_ index.
	/// </param>
	public static long GetSingleScoreFromContextValue(long a_GroupScore, long a_Context, int a_Index)
	{
		// Indices outside 0-4 log an error and return 0, which looks the same as a real zero
		// score.
		if (a_Index < 0 || a_Index > 4)
		{
			Debug.LogError("Cannot get score outside of range! Range is from 0-4.");
			return 0;
		}
		 
		long endValue = 65535;
		
		long score1 = a_Context & endValue;
		a_Context >>= 16;
		long score2 = a_Context & endValue;
		a_Context >>= 16;
		long score3 = a_Context & endValue;
		a_Context >>= 16;
		long score4 = a_Context & endValue;

		
		// score 5 is computed from the other scores
		long score5 = a_GroupScore - score1 - score2 - score3 - score4;
		
		if (a_Index == 0)
		{
			return score1;
		}
		if (a_Index == 1)
		{
			return score2;
		}
		if (a_Index == 2)
		{
			return score3;
		}
		if (a_Index == 3)
		{
			return score4;
		}
		
		return score5;
	}
	/// <summary>
	/// 	Updates a game center acheivement with given progress.
	/// </summary>
	/// <param name='a_AchievementID'>
	/// 	A_ achievement I.
	/// </param>
	/// <param name='a_PercentComplete'>
	/// 	A_ percent complete.
	/// </param>
	public static void UpdateGameCenterAchievement(string a_AchievementID, float a_PercentComplete)
	{
		if (string.IsNullOrEmpty(a_AchievementID))
		{
			return;
		}
		
		bool hasChanged = false;
		
		if (a_PercentComplete >= 100f)
		{
			// Only the first report at 100% or more counts as a change; the stored flag suppresses
			// every later one.
			if (!GetHasSubmittedAchievement(a_AchievementID))
			{
				hasChanged = true;
			}
			SetHasSubmittedAchievement(a_AchievementID, true);
		}
		else
		{
			// Always submit achievement progress, unless complete
			hasChanged = true;
		}
		
		if (hasChanged)
		{
			Prime31.GameCenterBinding.reportAchievement(a_AchievementID, a_PercentComplete);
		}
	}
	/// <summary>
	/// 	Every achievement has a flag that ensures achievements are 
	/// 	only submitted to the server (and generate pop up notification only once.
	/// </summary>
	/// <returns>
	/// 	The has submitted achievement.
	/// </returns>
	/// <param name='a_AchievementID'>
	/// 	A_ achievement I.
	/// </param>
	private static bool GetHasSubmittedAchievement(string a_AchievementID)
	{
		// Only a stored 1 means submitted; an unset key reads as 0.
		return (SecurePlayerPrefsiCloud.GetInt(ACHIEVEMENT_COMPLETE_SUBMITTED + a_AchievementID, 0, false) == 1);
	}
	/// <summary>
	/// 	Sets the has submitted achievement.
	/// </summary>
	/// <param name='a_AchievementID'>
	/// 	A_ achievement I.
	/// </param>
	/// <param name='a_Submitted'>
	/// 	A_ submitted.
	/// </param>
	private static void SetHasSubmittedAchievement(string a_AchievementID, bool a_Submitted)
	{
		SecurePlayerPrefsiCloud.SetInt(ACHIEVEMENT_COMPLETE_SUBMITTED + a_AchievementID, (a_Submitted) ? 1 : 0);
	}
	
	#endregion
}
