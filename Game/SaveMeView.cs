/*
 * Runs the save-me countdown after a loss. Each enable shows the last score and a random fail
 * line, flies the stamp in from the pause button and starts filling the progress bar. Releasing a
 * drag on the object where it began stops the countdown and, half a second later, requests a
 * rewarded SaveMe ad. If the bar fills or Click is called, a cross is drawn over the command label
 * and the game ends a second later. A pause keeps the bar and the running enumerator, so the
 * countdown resumes where it stopped.
 */
using UnityEngine;
using Random=UnityEngine.Random;
using System.Collections.Generic;
using System.Linq;

public class SaveMeView : BaseView 
{
	public UILabel scoreLabel;
	public UIProgressBar progressBar;

	public AnaliticsEventTrigger analitEventTriggerShow;
	public AnaliticsEventTrigger analitEventTriggerClick;

	public UILabel saveMeMessage;
	public UILabel saveMeCommand;

	public GameObject cross;

	public Animator animatorStamp;
	public Transform pauseButton;
	public UILabel labelFail;
	/// <summary>
	/// Seconds the bar takes to fill; Start reads it from SaveMePopupDuration.
	/// </summary>
	private float duration = 1;

	bool isStart = false;
	bool isStartDrag = false;
	private bool fromPause;

	/// <summary>
	/// Kept across pauses: starting this same enumerator again continues its loop with its own
	/// timer instead of starting over.
	/// </summary>
	System.Collections.IEnumerator coroutine;
	bool isFail = false;
	bool isStartSaveMe = false;
	
	GameObject dragStartObject;
	
	protected override void OnEnable()
	{
		base.OnEnable();

		UpdatePhrases();

		cross.SetActive(false);
		// Start sets this flag, and Unity calls Start after the first OnEnable, so the first
		// activation only refreshes the phrases. The full setup runs from the next enable on.
		if (isStartSaveMe) 
		{
			// After a pause the bar keeps its fill, so the resumed countdown continues from that
			// value.
			if(progressBar != null && !fromPause)
			{
				progressBar.value = 0;
			}
			if(scoreLabel != null)
			{
				scoreLabel.text = ScoreManager.lastScore.ToString();
			}
			isStart = true;
			isStartDrag = false;
			// OnDisable removes this handler, so the static event does not keep calling a hidden
			// view.
			UICamera.onDrag += OnDrag;

			if(analitEventTriggerShow != null)
			{
				analitEventTriggerShow.TriggerEvent();
			}
			isFail = false;
			if (fromPause && isFail)
			{
				fromPause = false;
				coroutine = null; 
				cross.SetActive(true);
				Invoke("OnCancel", 0.5f);
				return;
			}
			else if (fromPause)
			{
				fromPause = false;
				// Coming back from pause waits one animation duration before resuming the
				// countdown.
				Invoke(
					"StartProgressBar",
					Singleton<GameSettings>.Instance.animationSettings.animationDuration);
			}
			else
			{
				StartProgressBar();
			}

			if (string.IsNullOrEmpty(GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_FailText, "lbl_FailText")))
			{
				labelFail.text = "Fail";
			}
			else
			{
				labelFail.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_FailText, "lbl_FailText");
			}



			float time = 0.25f;
			Vector3 normalPosition = animatorStamp.transform.localPosition;
			animatorStamp.transform.localPosition = pauseButton.localPosition;
			TweenPosition.Begin(animatorStamp.gameObject, time, this.transform.TransformPoint(normalPosition));
			animatorStamp.gameObject.transform.localScale = new Vector3(4, 4, 1);
			TweenScale.Begin(animatorStamp.gameObject, time, new Vector3(1, 1, 1));
			// The second TweenScale.Begin on the same object reconfigures its one TweenScale, so
			// the stamp shrinks from 4 to 0.9. ReturnNormalPosition then pops it to 1.1 and back
			// to 1. The callback is added as one-shot, so repeated enables do not stack it.
			EventDelegate.Add(TweenScale.Begin(animatorStamp.gameObject, time, new Vector3(0.9f, 0.9f, 0.9f)).onFinished, new EventDelegate.Callback(ReturnNormalPosition), true);

			MusicController.Instance.PlayDragSound();

		}
	}

	private void ReturnNormalPosition()
	{
		EventDelegate.Add(TweenScale.Begin(animatorStamp.gameObject, 0.1F, new Vector3(1.1f, 1.1f, 1.1f)).onFinished, new EventDelegate.Callback(ReturnNormalPositionOne), true);
	}
	private void ReturnNormalPositionOne()
	{
		TweenScale.Begin(animatorStamp.gameObject, 0.1F, new Vector3(1.0f, 1.0f, 1.0f));
	}

	private void UpdatePhrases()
	{
		saveMeMessage.text = GameLocalization.GetRandom(
			Singleton<GameSettings>.Instance.lbl_saveMeMessage, "lbl_saveMeMessage");
		saveMeCommand.text = GameLocalization.GetRandom(
			Singleton<GameSettings>.Instance.lbl_saveMeCommand, "lbl_saveMeCommand");
	}

	private void StartProgressBar()
	{
		if (coroutine == null)
		{
			coroutine = StartProgress();
		}
		StartCoroutine(coroutine);
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		isStart = false;
		UICamera.onDrag -= OnDrag;
	}
	
	void Start()
	{
		isStartSaveMe = true;
		duration = Singleton<GameSettings>.Instance.SaveMePopupDuration;
		UpdatePhrases();
	}	
	
	public void OnDragEnd(GameObject go)
	{
		if (MainViewManager.Instance.IsViewChanging)
		{
			return;
		}
		if(isFail)
		{
			return;
		}
		
		// Only a drag that began while the countdown ran, and ends on its own start object,
		// counts. StopAllCoroutines halts the countdown so it cannot fail while the ad is
		// requested.
		if(isStartDrag && go == dragStartObject)
		{
			coroutine = null;
			StopAllCoroutines();
			DebugHelper.Log("OnDragEnd in SaveMe");
			StartCoroutine(StartVideos());
			if(analitEventTriggerClick != null)
			{
				analitEventTriggerClick.TriggerEvent();
			}
			
			isStartDrag = false;
		}
	}
	System.Collections.IEnumerator StartVideos()
	{
		yield return new WaitForSeconds(0.5f);
		AdsController.Instance.ShowRewardableAd(
			AdsController.Instance.zoneForSaveMeAd,
			AdsController.UnityAdsZone.SaveMe);
	}
	
	public void OnDrag(GameObject go, Vector2 delta)
	{
		
	}
	
	public void OnDragStart(GameObject go)
	{
		MusicController.Instance.PlayDragSound();
		if(isStart)
		{
			isStartDrag = true;
			dragStartObject = go;
		}
	}
	
	private System.Collections.IEnumerator StartProgress()
	{
		// Waits for the intro animation, then adds 1/duration per second. With duration 4 the bar
		// gains 0.25 per second, and the loop ends after about 4 seconds, then fails. With
		// duration 0 the loop never runs and Fail comes at once.
		yield return new WaitForSeconds(
			Singleton<GameSettings>.Instance.animationSettings.animationDuration);
		float timer = 0.0f;
		float progressStep = 1 / duration;
		while(timer < duration)
		{
			timer += Time.deltaTime;
			progressBar.value += progressStep * Time.deltaTime;
			yield return null;
		}
		Fail();
	}
	
	public void Click()
	{
		if(isFail)
		{
			return;
		}
		if (MainViewManager.Instance.IsViewChanging)
		{
			return;
		}
		StopAllCoroutines();
		Fail();
	}
	
	private void Fail()
	{
		// These guards block a second failure and any failure during a view change. OnCancel then
		// reports GameOverAfterSaveMe(false) one second later.
		if (isFail)
		{
			return;
		}
		if (MainViewManager.Instance.IsViewChanging)
		{
			return;
		}
		coroutine = null;
		PlaceCross();
		isFail = true;
		Invoke("OnCancel", 1f);
	}

	private void PlaceCross()
	{
		// Uses the command label's non-zero vertices, so the label must have drawn text: Min and
		// the [0] index need at least one vertex. The cross runs from the left edge at the first
		// vertex's height, to the left edge at the lowest y, to the right edge at the lowest y.
		IEnumerable<Vector3> validVerts = saveMeCommand.geometry.verts.ToArray().Where(
			vert => vert != Vector3.zero);
		Vector3[] validVertsArray = validVerts as Vector3[] ?? validVerts.ToArray();
		Vector2 leftCenterPosition = new Vector2(
			validVertsArray.Min(vector3 => vector3.x),
			validVertsArray[0].y);
		Vector2 rightCenterPosition = new Vector2(
			validVertsArray.Max(vector3 => vector3.x),
			validVertsArray.Min(vector3 => vector3.y));
		Vector2 centerPosition = new Vector2(leftCenterPosition.x, rightCenterPosition.y);
		StartCoroutine(Singleton<CrossController>.Instance.PlaceCross(
			leftCenterPosition,
			centerPosition,
			rightCenterPosition,
			saveMeCommand));
	}

	private void OnCancel()
	{
		Singleton<GameManager>.Instance.GameOverAfterSaveMe(false);
	}

	public void OnPause()
	{
		if (isFail)
		{
			return;
		}

		// The stored enumerator is stopped but kept, so the next OnEnable can keep the bar and
		// resume it after a delay.
		fromPause = true;
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}
		MainViewManager.Instance.OnPause();
	}
}
