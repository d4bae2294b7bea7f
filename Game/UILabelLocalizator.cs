/*
 * On start, checks that its object has a UILabel and logs an error if not. It then shows on the label
 * the localization entry keyed by the chosen enum member's name, such as tapToStart.
 */
using UnityEngine;

public class UILabelLocalizator : MonoBehaviour
{
	public enum GameViewKeys
	{
		tapToStart,
		firstGameLaunch,
		tapToRestart,
		score,
		newRecord,
		pause,
		pauseText,
		tapResume,
		gameLaunch,
		gameComplete,
		gameCompleteWithBestScore,
		share_title,
		share_message
	};

	public GameViewKeys gameViewKey;
	private UILabel _uiLabel;

	void Start()
	{
		_uiLabel = GetComponent<UILabel>();
		if(!_uiLabel)
		{
			Debug.LogError("No label component at:" + gameObject.name);
			return;
		}

		_uiLabel.text = GameLocalization.Get(gameViewKey.ToString());
	}
}
