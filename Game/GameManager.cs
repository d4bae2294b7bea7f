/*
 * Runs a game: objectives from the level settings for the current score, each a list of controls
 * (tap, swipe, hold) done in order before its time ends. A wrong action or time running out fails
 * the game, which then leads to save-me, rate-us or the lose view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
	public enum ControlType
	{
		Tap,
		Swipe,
		Hold
	}

	/// <summary>
	/// Static; true from the start of NextObjective until the new objective is set, and while true
	/// Update and OnAction ignore the timer and input.
	/// </summary>
	public static bool objectiveTransition;

	public UILabel objectiveLabel;
	public UILabel scoreLabel;
	public float objectiveDelay = 0.3f;

	public bool isGameGoing;
	public bool videoWatched;
	public bool allowAds = true;

	public event Callback onAdsRemovedChanged;

	private bool adsRemoved;
	private bool paused;
	/// <summary>
	/// Set once a hold counts as an action; it blocks further hold events and taps until the next
	/// press-down clears it.
	/// </summary>
	private bool holdDone;
	private int saveMeCount;
	private float timeLeft;
	/// <summary>
	/// Index of the next expected control; equal to controls.Count once the objective is complete.
	/// </summary>
	private int controlIndex;
	private List<ControlType> controls = new List<ControlType>();

	private GameSettings settings
	{
		get { return Singleton<GameSettings>.Instance; }
	}

	public bool AdsRemoved
	{
		get { return adsRemoved; }
		set
		{
			// Unchanged values return early, so the protected-data flag and onAdsRemovedChanged
			// fire only on a real change.
			if (adsRemoved == value) return;
			adsRemoved = value;
			UserPrefs.protectedDataChanged = true;
			if (onAdsRemovedChanged != null)
			{
				onAdsRemovedChanged();
			}
		}
	}

	void OnEnable()
	{
		ControlEventsProvider.onTap += OnTap;
		ControlEventsProvider.onSwipe += OnSwipe;
		ControlEventsProvider.onHold += OnHold;
		ControlEventsProvider.onPress += OnPress;
	}

	void OnDisable()
	{
		ControlEventsProvider.onTap -= OnTap;
		ControlEventsProvider.onSwipe -= OnSwipe;
		ControlEventsProvider.onHold -= OnHold;
		ControlEventsProvider.onPress -= OnPress;
	}

	public void StartGame()
	{
		// Stops a pending NextObjective or AfterGameOver from an earlier game before resetting, so
		// neither acts on the new one.
		StopAllCoroutines();
		ScoreManager.lastScore = 0;
		settings.ResetObjectiveTimeReduce();
		videoWatched = false;
		allowAds = true;
		saveMeCount = 0;
		paused = false;
		isGameGoing = true;
		UpdateScore();
		StartCoroutine(NextObjective());
	}

	public bool OnGamePause()
	{
		if (!isGameGoing) return false;
		paused = true;
		return true;
	}

	public void OnGameResume()
	{
		paused = false;
	}

	void Update()
	{
		if (!isGameGoing || paused || objectiveTransition) return;
		timeLeft -= Time.deltaTime;
		if (timeLeft > 0) return;
		// Timing out with controls left fails the game. Success starts a transition right after
		// the last control, so the else branch is met only by an objective that lists no controls,
		// which passes by waiting.
		if (controlIndex < controls.Count)
		{
			GameOver();
		}
		else
		{
			Success();
		}
	}

	private IEnumerator NextObjective()
	{
		objectiveTransition = true;
		objectiveLabel.text = string.Empty;
		yield return new WaitForSeconds(objectiveDelay);
		LevelObjective objective = PickObjective();
		controls = new List<ControlType>(objective.objective.controls);
		controlIndex = 0;
		// Time is a draw from the max range less the current reduction, floored by a draw from the
		// min range; e.g. 3.0 minus 1.2 gives 1.8, and a min draw of 2.0 makes timeLeft 2.0.
		float time = Random.Range(objective.objective.max_bot, objective.objective.max_top) - settings.objectiveTimeReduce;
		timeLeft = System.Math.Max(time, Random.Range(objective.objective.min_bot, objective.objective.min_top));
		// A fresh copy of phraseKeys is passed, so the objective's own list is not the one handed
		// over.
		objectiveLabel.text = GameLocalization.GetRandomObjectiveAndPop(new List<string>(objective.phraseKeys));
		objectiveTransition = false;
	}

	private LevelObjective PickObjective()
	{
		List<LevelSettings> levels = settings.LevelSettings;
		// Defaults to the last level; the loop takes the first level whose breakPointScore is at
		// or below the score, which is the highest such level when the list is in descending
		// order.
		LevelSettings level = levels[levels.Count - 1];
		foreach (LevelSettings l in levels)
		{
			if (ScoreManager.lastScore >= l.breakPointScore)
			{
				level = l;
				break;
			}
		}
		float sum = 0;
		foreach (LevelObjective o in level.objectives)
		{
			sum += o.wage;
		}
		// Weighted pick: wages are subtracted until the draw drops below zero; e.g. wages 1 and 3
		// with draw 2.5 give 1.5, then -1.5, choosing the second.
		float pick = Random.Range(0f, sum);
		foreach (LevelObjective o in level.objectives)
		{
			pick -= o.wage;
			if (pick < 0) return o;
		}
		// Reached when the draw equals sum exactly, or when every wage is zero.
		return level.objectives[level.objectives.Count - 1];
	}

	private void OnPress(bool isDown)
	{
		if (isDown) holdDone = false;
	}

	private void OnTap(int count)
	{
		// Ignores a tap reported after a hold already counted in the same press.
		if (holdDone) return;
		OnAction(ControlType.Tap);
	}

	private void OnSwipe()
	{
		OnAction(ControlType.Swipe);
	}

	private void OnHold(float holdTime)
	{
		if (holdDone || holdTime < settings.press_Hold_Duration) return;
		holdDone = true;
		OnAction(ControlType.Hold);
	}

	private void OnAction(ControlType action)
	{
		if (!isGameGoing || paused || objectiveTransition) return;
		// Any action other than the next expected control, or one arriving after all controls are
		// done, ends the game.
		if (controlIndex >= controls.Count || controls[controlIndex] != action)
		{
			GameOver();
			return;
		}
		controlIndex++;
		if (controlIndex == controls.Count) Success();
	}

	private void Success()
	{
		ScoreManager.lastScore++;
		UpdateScore();
		settings.UpdateTime(ScoreManager.lastScore);
		StartCoroutine(NextObjective());
	}

	private void UpdateScore()
	{
		scoreLabel.text = ScoreManager.lastScore.ToString();
	}

	private void GameOver()
	{
		isGameGoing = false;
		// Recorded before any save-me, because a save-me continues with the same lastScore.
		ScoreManager.gameFailScore = ScoreManager.lastScore;
		AdsController.Instance.OnGameCompleted();
		Messenger.Broadcast("GameOver");
		StartCoroutine(AfterGameOver());
	}

	private IEnumerator AfterGameOver()
	{
		yield return new WaitForSeconds(settings.gameOverDelay);
		while (MainViewManager.Instance.IsViewChanging)
		{
			yield return null;
		}
		// Save-me needs all four conditions; e.g. score 8, minimum 7, two save-mes used, limit 3:
		// offered, and the count becomes 3, so the next failure goes to EndGame.
		if (ScoreManager.lastScore >= settings.AdsRewardableScoreMin
			&& AdsController.Instance.IsSaveMeAdsReady()
			&& saveMeCount < settings.AdsRewardableLimit
			&& TimeUtils.GetTimeStamp() - AdsController.Instance.RevardableTime >= settings.AdsRewardableTimeGap)
		{
			saveMeCount++;
			MainViewManager.Instance.OnSaveMe();
		}
		else
		{
			EndGame();
		}
	}

	private void EndGame()
	{
		if (Singleton<RateUsManager>.Instance.IsRateUsTime())
		{
			MainViewManager.Instance.OnRateUs();
		}
		else
		{
			Messenger.Broadcast("Lose");
			MainViewManager.Instance.OnLose();
		}
	}

	public void CloseSaveMe()
	{
		videoWatched = true;
		allowAds = false;
		MainViewManager.Instance.OnPause();
	}

	public void ClearAfterSaveMe()
	{
		// Resumes the same game: score and saveMeCount are kept and a fresh objective starts.
		videoWatched = false;
		paused = false;
		isGameGoing = true;
		StartCoroutine(NextObjective());
	}

	public void GameOverAfterSaveMe(bool b)
	{
		// Ignored once play has resumed, so only a still-stopped game is ended.
		if (isGameGoing) return;
		EndGame();
	}
}
