/*
 * Drives the slide, fade and scale sequence for a screen made of one or more UI elements, with a
 * separate, simpler path when there is only one. The constructor records the resting positions of
 * the first two elements, and Off parks them off screen. AnimationRoutine, a coroutine, starts
 * from Off and brings the elements back, either through a pulsing text sequence or by raising
 * showShareContentAction and waiting on SharePopup, depending on GameSettings.loseViewType. At the
 * end it broadcasts FirstAnimationEnded with the enclosing panel, or HeaderFallEnded when
 * afterFade is set.
 */
using System;
using System.Collections;

public class FadeAnimation : BaseAnimation
{
    private float delay;
    /// <summary>
    /// Raised by ShowShareTexture in the non-text path of AnimationRoutine; the routine then polls
    /// SharePopup.animationStarted each frame before going on.
    /// </summary>
    public static Action showShareContentAction;
    /// <summary>
    /// Resting positions captured once in the constructor; On restores them, AnimationRoutine moves
    /// element 0 back to textPosition, and it rewrites sharePosition.y before placing element 1.
    /// </summary>
    private UnityEngine.Vector3 textPosition = UnityEngine.Vector3.zero;
    private UnityEngine.Vector3 sharePosition = UnityEngine.Vector3.zero;
    private UnityEngine.GameObject parent;
    /// <summary>
    /// Selects the message broadcast when AnimationRoutine finishes: HeaderFallEnded when true,
    /// FirstAnimationEnded otherwise.
    /// </summary>
    private bool afterFade;

    public FadeAnimation(UnityEngine.GameObject gameObj, bool withCoroutine, float delay, bool afterFade) : base(gameObj, withCoroutine)
    {
        this.delay = delay;
        // The enclosing UIPanel's GameObject is what gets sent with FirstAnimationEnded, so obj
        // must sit under a UIPanel for .gameObject to be read here.
        parent = NGUITools.FindInParents<UIPanel>(obj).gameObject;
        this.afterFade = afterFade;

        textPosition = elements[0].transform.localPosition;
        if (elements.Count > 1)
            sharePosition = elements[1].transform.localPosition;
    }

    /// <summary>
    /// Snaps elements into their final state without tweening. With more than one element, the Text
    /// layout touches elements 0 to 2 and the other layout touches 0, 1 and 3, so those indices
    /// must exist.
    /// </summary>
    public override void On()
    {
        elements[0].transform.localPosition = textPosition;

        if (Singleton<GameSettings>.Instance.loseViewType == GameSettings.LoseViewType.Text)
        {
            if (elements.Count <= 1) return;

            elements[1].GetComponent<UIWidget>().alpha = 1;
            elements[1].transform.localPosition = sharePosition;

            elements[2].GetComponent<UIWidget>().alpha = 1;
            elements[2].transform.localPosition = UnityEngine.Vector3.zero;
        }
        else
        {
            if (elements.Count <= 1) return;

            elements[1].GetComponent<UIWidget>().alpha = 1;
            elements[1].transform.localPosition = sharePosition;
            elements[3].transform.localPosition = new UnityEngine.Vector3(0, 200, 0);
        }
    }

    /// <summary>
    /// With several elements, element 0 is pushed to x = 2 * halfScreenWidth with y reset to 0.
    /// Element 1 goes back to sharePosition but invisible and zero-scaled, and element 2 is
    /// centered and hidden. A single element keeps its y.
    /// </summary>
    public override void Off()
    {
        if (elements.Count > 1)
        {
            elements[0].transform.localPosition = new UnityEngine.Vector3(2*halfScreenWidth, 0, elements[0].transform.localPosition.z);
            elements[1].transform.localPosition = sharePosition;
            elements[1].GetComponent<UIWidget>().alpha = 0;
            elements[1].transform.localScale = UnityEngine.Vector3.zero;

            // Removes a TweenScale left from a previous run, so an earlier scale tween can't keep
            // changing the zeroed scale.
            var tweenScale = elements[1].GetComponent<TweenScale>();
            if (tweenScale != null)
                UnityEngine.Object.Destroy(tweenScale);

            elements[2].transform.localPosition = UnityEngine.Vector3.zero;
            elements[2].GetComponent<UIWidget>().alpha = 0;
        }
        else
        {
            elements[0].transform.localPosition = new UnityEngine.Vector3(2 * halfScreenWidth,
                                                                          elements[0].transform.localPosition.y,
                                                                          elements[0].transform.localPosition.z);
        }
    }

    public override void OnWithAnimation()
    {
    }

    /// <summary>
    /// Slides every element to x = -2 * halfScreenWidth over 0.3 seconds, the opposite side from
    /// where Off parks them.
    /// </summary>
    public override void OffWithAnimation()
    {
        foreach (var obj in elements)
        {
            var pos = obj.transform.localPosition;
            pos.x = -2 * halfScreenWidth;
            MoveObj(obj, pos, settings.contentSettings.leftCurve, 0.3f);
        }
    }

    private void ShowShareTexture()
    {
        if (showShareContentAction != null)
            showShareContentAction();
    }

    public override IEnumerator AnimationRoutine()
    {
        // Starts from the parked state, so each run begins the same way whatever On left behind.
        Off();

        if (elements.Count > 1)
        {
            if (Singleton<GameSettings>.Instance.loseViewType == GameSettings.LoseViewType.Text)
            {
                UnityEngine.Vector3 toPos = elements[0].transform.localPosition;
                toPos.x = 0;
                MoveObj(elements[0], toPos, settings.headerFallSettings.arrivedCurve, 0.5f);
                yield return new UnityEngine.WaitForSeconds(0.5f);

                FadeObj(elements[2],1, 0, 0.35f);
                yield return new UnityEngine.WaitForSeconds(0.3f);
                
                // Four 0.5-second steps alternate element 0's scale between 1 and 1.05. The last
                // wait is only 0.25 seconds, so the move back to textPosition begins while the
                // final scale step is still running. The whole text path takes 0.5 + 0.3 + 0.5 +
                // 0.5 + 0.5 + 0.25 + 1.25 = 3.8 seconds before the share element appears.
                ScaleObj(elements[0], UnityEngine.Vector3.one * 1.05f, 0.5f, 
                    UnityEngine.Vector3.one, settings.contentSettings.leftCurve);
                yield return new UnityEngine.WaitForSeconds(0.5f);

                ScaleObj(elements[0], UnityEngine.Vector3.one, 0.5f,
                    UnityEngine.Vector3.one* 1.05f, settings.contentSettings.leftCurve);
                yield return new UnityEngine.WaitForSeconds(0.5f);

                ScaleObj(elements[0], UnityEngine.Vector3.one * 1.05f, 0.5f, 
                    UnityEngine.Vector3.one, settings.contentSettings.leftCurve);
                yield return new UnityEngine.WaitForSeconds(0.5f);

                ScaleObj(elements[0], UnityEngine.Vector3.one, 0.5f,
                    UnityEngine.Vector3.one * 1.05f, settings.contentSettings.leftCurve);
                yield return new UnityEngine.WaitForSeconds(0.25f);
                MoveObj(elements[0], textPosition, settings.contentSettings.arrivedCurve, 1.25f);
                yield return new UnityEngine.WaitForSeconds(1.25f);
            }
            else
            {
                ShowShareTexture();

                // Checked once per frame with no time limit, so the routine stays here until
                // SharePopup.animationStarted turns true.
                while (!SharePopup.animationStarted)
                {
                    yield return null;
                }

                yield return new UnityEngine.WaitForSeconds(3);
            }
            // -33 and -145 match the share button heights that LoseView.ConfigurateView uses for
            // the Text and Texture layouts.
            sharePosition.y = Singleton<GameSettings>.Instance.loseViewType == GameSettings.LoseViewType.Text ? -33 : -145 ;
            elements[1].transform.localPosition = sharePosition;
            var tempTween = ScaleObj(elements[1], UnityEngine.Vector3.one, newDuration, UnityEngine.Vector3.zero,
                                   settings.contentSettings.leftCurve);
            // The share button pulse is requested only after element 1 has finished scaling up
            // from zero.
            EventDelegate.Add(tempTween.onFinished, () => Messenger.Broadcast("PulseShareButton"));
            FadeObj(elements[1], 1f, 0f, newDuration);
            yield return new UnityEngine.WaitForSeconds(0.25f);
        }
        else
        {
            UnityEngine.Vector3 tPos = elements[0].transform.localPosition;
            tPos.x = 0;
            MoveObj(elements[0], tPos, settings.mixAnimationSettings.arrivedCurve, 0.25f);
            // Waits delay + 0.15 seconds. With delay 0.1 this is 0.25 seconds, exactly the length
            // of the slide; a larger delay holds the final broadcast past the element's arrival.
            yield return new UnityEngine.WaitForSeconds(delay + 0.15f);
        }

        if (!afterFade)
            Messenger.Broadcast("FirstAnimationEnded", parent);
        else
        {
            Messenger.Broadcast("HeaderFallEnded");
        }
    }
}
