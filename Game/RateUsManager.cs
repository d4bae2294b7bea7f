/*
 * Decides after each finished game whether to ask for a rating: not before ShowRateUsAfterGame
 * games, at most ShowRateUsMax times, ShowRateUsGapGames games and ShowRateUsGapTime seconds
 * apart, never once rated. The counters live in PlayerPrefs.
 */
using UnityEngine;

public class RateUsManager : Singleton<RateUsManager>
{
	private const string ratedKey = "RateUsRated";
	private const string gamesKey = "RateUsGames";
	private const string shownKey = "RateUsShown";
	private const string lastGameKey = "RateUsLastGame";
	private const string lastTimeKey = "RateUsLastTime";

	public bool IsRateUsTime()
	{
		GameSettings settings = Singleton<GameSettings>.Instance;
		int games = PlayerPrefs.GetInt(gamesKey, 0) + 1;
		PlayerPrefs.SetInt(gamesKey, games);
		int shown = PlayerPrefs.GetInt(shownKey, 0);
		int now = TimeUtils.GetTimeStamp();
		bool due = PlayerPrefs.GetInt(ratedKey, 0) == 0
			&& shown < settings.ShowRateUsMax
			&& games >= settings.ShowRateUsAfterGame
			&& (shown == 0 || (games - PlayerPrefs.GetInt(lastGameKey, 0) >= settings.ShowRateUsGapGames
				&& now - PlayerPrefs.GetInt(lastTimeKey, 0) >= settings.ShowRateUsGapTime));
		if (due)
		{
			PlayerPrefs.SetInt(shownKey, shown + 1);
			PlayerPrefs.SetInt(lastGameKey, games);
			PlayerPrefs.SetInt(lastTimeKey, now);
		}
		PlayerPrefs.Save();
		return due;
	}

	public void OnYes()
	{
		NativePluginManager.OpenReviewPage(NativePluginManager.Instance.androidId);
		PlayerPrefs.SetInt(ratedKey, 1);
		PlayerPrefs.Save();
		ShowLose();
	}

	public void OnCancel()
	{
		ShowLose();
	}

	private void ShowLose()
	{
		Messenger.Broadcast("Lose");
		MainViewManager.Instance.OnLose();
	}
}
