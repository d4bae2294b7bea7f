/*
 * Runs the timed rate-us prompt: a progress bar fills over ShowRateUsPopupDuration seconds while
 * the player drags to accept, or taps or lets time run out to decline. The timer is a stored
 * coroutine enumerator, so pausing stops it and coming back continues the same fill. Declining
 * draws a cross over the command label through CrossController and calls RateUsManager.OnCancel
 * after one second; accepting calls RateUsManager.OnYes.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class RateUsView : BaseView
{
    public UILabel scoreLbl;
    public UIProgressBar progressBar;
    public UILabel rateUsMeassege;
    public UILabel rateUsCommand;
    public GameObject cross;
    /// <summary>
    /// Replaced in Start by GameSettings.ShowRateUsPopupDuration; StartTimer divides by it.
    /// </summary>
    private float timerDuration = 1;
    private bool isStart = false;
    public AnaliticsEventTrigger analiticsRateUsOpen;
    public AnaliticsEventTrigger analiticsRateUsClick;
    private IEnumerator coroutine;
    private bool fromPause = false;
    private bool isFail = false;
    protected override void OnEnable()
    {
        base.OnEnable();
        UpdatePhrases();
        cross.SetActive(false);
        if (scoreLbl != null)
            scoreLbl.text = ScoreManager.lastScore.ToString();
        // Returning from pause keeps the current fill instead of resetting it.
        if (progressBar != null && !fromPause)
            progressBar.value = 0;
        // isStart is false on the very first enable, because Unity calls OnEnable before Start, so
        // the open event is sent only on later enables.
        if (isStart && analiticsRateUsOpen != null)
        {
            analiticsRateUsOpen.TriggerEvent();
        }
        isFail = false;
        if (fromPause && isFail)
        {
            fromPause = false;
            coroutine = null;
            cross.SetActive(true);
            Invoke("OnCancel",0.5f);
        }
        else if (fromPause)
        {
            fromPause = false;
            Invoke("StartProgressBar", Singleton<GameSettings>.Instance.animationSettings.animationDuration);
        }
        else
            StartProgressBar();
    }

    private void UpdatePhrases()
    {
        rateUsMeassege.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_rateUsMessage, "lbl_rateUsMessage");
        rateUsCommand.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_rateUsCommand, "lbl_rateUsCommand");
    }

    private void StartProgressBar()
    {
        // Restarting the saved enumerator continues from where StopCoroutine left it rather than
        // from the beginning. A new one is made only after DragEnd or Fail has cleared it.
        if (coroutine == null)
            coroutine = StartTimer();
        StartCoroutine(coroutine);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void Start()
    {
        base.Start();
        timerDuration = Singleton<GameSettings>.Instance.ShowRateUsPopupDuration;
        UpdatePhrases();
        isStart = true;
    }

    private IEnumerator StartTimer()
    {
        yield return new WaitForSeconds(Singleton<GameSettings>.Instance.animationSettings.animationDuration);
        var timer = 0f;
        // Fill rate per second: with timerDuration 5 the bar gains 0.2 per second and reaches 1
        // after about 5 seconds of frames, then Fail runs.
        var progressStep = 1f/timerDuration;
        while (timer < timerDuration)
        {
            timer += Time.deltaTime;
            progressBar.value += progressStep*Time.deltaTime;
            yield return null;
        }
        Fail();
    }


    public void DragStart()
    {
        MusicController.Instance.PlayDragSound();
    }

    public void DragEnd()
    {
        // Once the prompt has failed, a late drag can't also accept.
        if (isFail) return;
        coroutine = null;
		StopAllCoroutines();
        Singleton<RateUsManager>.Instance.OnYes();
        if (analiticsRateUsClick != null)
        {
            analiticsRateUsClick.TriggerEvent();
        }
    }

    public void Click()
    {
        if (isFail || MainViewManager.Instance.IsViewChanging) return;
		StopAllCoroutines();
        Fail();
    }

    private void Fail()
    {
        // During a view transition Fail returns without marking isFail or scheduling OnCancel.
        if (isFail) return;
		if (MainViewManager.Instance.IsViewChanging) return;
		coroutine = null;
	    PlaceCross();
	    isFail = true;
		Invoke("OnCancel", 1f);
	}

	private void PlaceCross()
	{
        // Uses the label's non-zero vertices. With x from 10 to 90, first vertex y 20 and lowest y
        // -20, the cross runs from (10, 20) through (10, -20) to (90, -20). If no non-zero vertex
        // remains, Min throws InvalidOperationException.
        var verts = rateUsCommand.geometry.verts.ToArray()
            .Where(vert => vert != Vector3.zero);
        var vector3s = verts as Vector3[] ?? verts.ToArray();
        var startPos = new Vector2(vector3s.Min(vector3 => vector3.x), vector3s[0].y);
        var endPos = new Vector2(vector3s.Max(vector3 => vector3.x), vector3s.Min(vector3 => vector3.y));
		var realCenter = new Vector2(startPos.x, endPos.y);
        StartCoroutine(Singleton<CrossController>.Instance.PlaceCross(startPos, realCenter, endPos, rateUsCommand));
	}

    private void OnCancel()
    {
        Singleton<RateUsManager>.Instance.OnCancel();
    }

    public void OnPause()
    {
        if (isFail) return;
        // Ignored after failing. Marks fromPause so OnEnable keeps the bar's fill, and stops the
        // timer without discarding its enumerator.
        fromPause = true;
        if (coroutine != null)
            StopCoroutine(coroutine);
        MainViewManager.Instance.OnPause();
    }
}
