// Stand-in for the OpenFeint Unity plugin (OpenFeint: sign-in, leaderboards, achievements). No network: nobody
// is logged in at start; opening the dashboard logs a local user in, or the signed-in user out, on a later frame.
// Submitted high scores (the best one per user and leaderboard) and unlocked achievements are kept in memory, and
// leaderboard queries are answered from them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpenFeint : MonoBehaviour
{
	public delegate void UserLogInEventHandler(string userId);

	public static event UserLogInEventHandler OnUserLoggedIn;
	public static event UserLogInEventHandler OnUserLoggedOut;

	private const string LocalUserId = "LocalPlayer";

	private static bool sLoggedIn;
	private static bool sLoginPending;
	private static readonly Dictionary<int, Dictionary<string, int>> sHighScores = new Dictionary<int, Dictionary<string, int>>();
	private static readonly HashSet<int> sUnlockedAchievements = new HashSet<int>();

	public static bool isOnline
	{
		get { return sLoggedIn; }
	}

	public static void InitOpenFeint()
	{
		Debug.Log("OpenFeint: initialised");
	}

	public static bool isUserLoggedInToOpenFeint()
	{
		return sLoggedIn;
	}

	public static void LaunchDashboard()
	{
		Debug.Log("OpenFeint: dashboard opened");
		if (sLoginPending)
		{
			return;
		}
		if (sLoggedIn)
		{
			// A signed-in user opens the dashboard to sign out, and does so on a later frame.
			sLoggedIn = false;
			PluginFrameRunner.Later(delegate
			{
				Debug.Log("OpenFeint: " + LocalUserId + " logged out");
				if (OnUserLoggedOut != null)
				{
					OnUserLoggedOut(LocalUserId);
				}
			});
			return;
		}
		// The dashboard asks the user to sign in; the local user does so on a later frame.
		sLoginPending = true;
		PluginFrameRunner.Later(delegate
		{
			sLoginPending = false;
			sLoggedIn = true;
			Debug.Log("OpenFeint: " + LocalUserId + " logged in");
			if (OnUserLoggedIn != null)
			{
				OnUserLoggedIn(LocalUserId);
			}
		});
	}

	public static void SubmitHighScore(int score, int leaderboardId)
	{
		Dictionary<string, int> board;
		if (!sHighScores.TryGetValue(leaderboardId, out board))
		{
			board = new Dictionary<string, int>();
			sHighScores[leaderboardId] = board;
		}
		int best;
		if (!board.TryGetValue(LocalUserId, out best) || score > best)
		{
			board[LocalUserId] = score;
		}
		Debug.Log("OpenFeint: score " + score + " submitted to leaderboard " + leaderboardId);
	}

	// Fills the list with the leaderboard's entries, best first, as the game's OnlineLeadboardItem (name,
	// score). That class lives in the game's own assembly, which this one cannot reference, so it is found
	// by name.
	public static void GetHighScoreForLeaderboardIDAndPageNumber(int leaderboardId, ref ArrayList scores)
	{
		Dictionary<string, int> board;
		if (!sHighScores.TryGetValue(leaderboardId, out board))
		{
			return;
		}
		List<KeyValuePair<string, int>> entries = new List<KeyValuePair<string, int>>(board);
		entries.Sort((a, b) => b.Value.CompareTo(a.Value));
		Type itemType = Type.GetType("OnlineLeadboardItem, Assembly-CSharp", true);
		foreach (KeyValuePair<string, int> entry in entries)
		{
			scores.Add(Activator.CreateInstance(itemType, entry.Key, (long)entry.Value));
		}
	}

	public static void UnlockAchievement(int achievementId)
	{
		if (sUnlockedAchievements.Add(achievementId))
		{
			Debug.Log("OpenFeint: achievement " + achievementId + " unlocked");
		}
	}

	public static bool IsAchievementUnlocked(int achievementId)
	{
		return sUnlockedAchievements.Contains(achievementId);
	}

	public static void Reset()
	{
		sLoggedIn = false;
		sLoginPending = false;
		sHighScores.Clear();
		sUnlockedAchievements.Clear();
		OnUserLoggedIn = null;
		OnUserLoggedOut = null;
	}
}
