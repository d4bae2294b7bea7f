/*
 * Keeps the last and fail scores in memory only; the best score lives in PlayerPrefs and is saved
 * on every set.
 */
using UnityEngine;

public static class ScoreManager
{
	public static int lastScore;
	public static int gameFailScore;

	public static int bestScore
	{
		get { return PlayerPrefs.GetInt("bestScore", 0); }
		set
		{
			PlayerPrefs.SetInt("bestScore", value);
			PlayerPrefs.Save();
		}
	}
}
