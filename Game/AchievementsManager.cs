/*
 * Counts each achievement parameter in PlayerPrefs and reports the count to the social platform
 * under the parameter's name.
 */
using UnityEngine;

public class AchievementsManager
{
	private static AchievementsManager _instance;

	public static AchievementsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AchievementsManager();
			}
			return _instance;
		}
	}

	public void IncrementParameterValue(AchievementParameters parameter, int value)
	{
		string key = "Achievement_" + parameter;
		int count = PlayerPrefs.GetInt(key, 0) + value;
		PlayerPrefs.SetInt(key, count);
		PlayerPrefs.Save();
		Social.ReportProgress(parameter.ToString(), count, success => { });
	}
}
