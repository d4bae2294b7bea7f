/*
 * Lazily creates one shared instance that forwards scores, the leaderboard screen and the
 * achievements screen to Unity's Social API, using a single fixed leaderboard id.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderBoardsManager
{
	public const string leaderBoardId = "best_score";

	private static LeaderBoardsManager _instance;

	public static LeaderBoardsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LeaderBoardsManager();
			}
			return _instance;
		}
	}

	public void ReportScore(int score)
	{
		// The result callback ignores success, so a failed report goes unnoticed.
		Social.ReportScore(score, leaderBoardId, success => { });
	}

	public void OnShowLeaderBoard(TimeScope scope)
	{
		Social.ShowLeaderboardUI();
	}

	public void OnShowAchivementsUI()
	{
		Social.ShowAchievementsUI();
	}
}
