/*
 * Drives per-element show and hide effects for views built on BaseView. Each ElementAnimation
 * builds one BaseAnimation strategy in Awake from its type and, while enabled, listens for view
 * messages, reacting only when the sender is its nativeView, except "HeaderFallEnded" and
 * "MoveAnimationOnEnded", which carry no sender. Elements with neither lastAnimation nor
 * secondAnimation start on "TurnOnView"; secondAnimation elements wait for "FirstAnimationEnded"
 * from their view, and lastAnimation elements wait for the header or move messages. Some
 * strategies broadcast those messages when they finish, forming a chain. Coroutine strategies run
 * AnimationRoutine on this component; the rest use OnWithAnimation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum AnimationType
{
    contentAnimation,
    headerWaveAnimation,
    footerAnimation,
    headerFallAnimation,
    fadeAnimation,
    logoAnimation,
    moveAnimation,
    mainContentAnimation
}

public class ElementAnimation : MonoBehaviour
{
    public AnimationType type = AnimationType.contentAnimation;

    /// <summary>
    /// The view GameObject whose broadcasts this element follows; compared against each message's
    /// sender.
    /// </summary>
    public GameObject nativeView;

    public bool lastAnimation;

    public bool secondAnimation;

    public bool afterFade;

    /// <summary>
    /// Passed to the strategy with SetNewDuration for fade animations and before a non-coroutine
    /// lastAnimation start.
    /// </summary>
    public float newDuration = 0.15f;

    BaseAnimation animationElement;

    /// <summary>
    /// Listeners exist only while this element is enabled, so elements under an inactive object
    /// ignore broadcasts.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<GameObject>("TurnOnView", OnTurnOnView);
        Messenger.AddListener<GameObject>("TurnOffView", OnTurnOffView);
        Messenger.AddListener<GameObject>("TurnOnViewWithoutAnimations", OnTurnOnViewWithoutAnimations);
        Messenger.AddListener<GameObject>("TurnOffViewWithoutAnimations", OnTurnOffViewWithoutAnimations);
        Messenger.AddListener("HeaderFallEnded", OnHeaderFallEnded);
        Messenger.AddListener<GameObject>("FirstAnimationEnded", OnFirstAnimationEnded);
        Messenger.AddListener("MoveAnimationOnEnded", OnHeaderFallEnded);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<GameObject>("TurnOnView", OnTurnOnView); 
        Messenger.RemoveListener<GameObject>("TurnOffView", OnTurnOffView); 
        Messenger.RemoveListener<GameObject>("TurnOnViewWithoutAnimations", OnTurnOnViewWithoutAnimations); 
        Messenger.RemoveListener<GameObject>("TurnOffViewWithoutAnimations", OnTurnOffViewWithoutAnimations); 
        Messenger.RemoveListener("HeaderFallEnded", OnHeaderFallEnded);
        Messenger.RemoveListener<GameObject>("FirstAnimationEnded", OnFirstAnimationEnded);
        Messenger.RemoveListener("MoveAnimationOnEnded", OnHeaderFallEnded);
    }

    void Awake()
    {
        switch (type)
        {
            case AnimationType.contentAnimation:
                animationElement = new ContentAnimation(this.gameObject);
                break;
            case AnimationType.headerWaveAnimation:
                animationElement = new HeaderWaveAnimation(this.gameObject, true);
                break;
            case AnimationType.footerAnimation:
                animationElement = new FooterAnimation(this.gameObject, true);
                break;
            case AnimationType.headerFallAnimation:
                animationElement = new HeaderFallAnimation(this.gameObject, true);
                break;
            case AnimationType.fadeAnimation:
                // Fade elements on the lose view use the default mood-text delay; all others use
                // the pause delay.
                if (nativeView == MainViewManager.Instance.loseView)
                {
                    animationElement = new FadeAnimation(this.gameObject, true, Singleton<GameSettings>.Instance.MoodTextDelayDefault, afterFade);
                }
                else

                {
                    animationElement = new FadeAnimation(this.gameObject, true, Singleton<GameSettings>.Instance.MoodTextDelayPause, afterFade);
                }
                animationElement.SetNewDuration(newDuration);
                break;
            case AnimationType.logoAnimation:
                animationElement = new LogoAnimation(this.gameObject, true, afterFade);
                break;
            case AnimationType.mainContentAnimation:
                animationElement = new MainContentAnimation(this.gameObject);
                break;
            case AnimationType.moveAnimation:
                animationElement = new MoveAnimation(this.gameObject);
                break;
        }
    }

    /// <summary>
    /// Raised by LogoAnimation with afterFade set, passing the logo's panel as sender.
    /// </summary>
    void OnFirstAnimationEnded(GameObject senderObj)
    {
        if (nativeView == senderObj)
        {
            if (secondAnimation)
            {
                if (animationElement.animationWithCoroutine)
                {
                    // A coroutine cannot start on an inactive GameObject, so an inactive element
                    // falls back to OnWithAnimation.
                    if (gameObject.activeSelf)
                    {
                        StartCoroutine(animationElement.AnimationRoutine());
                    }
                    else
                    {
                        animationElement.OnWithAnimation();
                    }
                }
                else
                {
                    animationElement.OnWithAnimation();
                }
            }
        }
    }

    void OnHeaderFallEnded()
    {
        if (lastAnimation)
        {
            if (animationElement.animationWithCoroutine)
            {
                // Unlike OnFirstAnimationEnded, an inactive element with a coroutine strategy does
                // nothing here.
                if (gameObject.activeSelf)
                {
                    StartCoroutine(animationElement.AnimationRoutine());
                }
            }
            else
            {
                animationElement.SetNewDuration(newDuration);
                animationElement.OnWithAnimation();
            }
        }
    }

    void OnTurnOnView(GameObject senderObj)
    {
        // Chained elements are skipped here; they start later from the messages above.
        if ((nativeView == senderObj) && !lastAnimation && !secondAnimation)
        {
            if (animationElement.animationWithCoroutine)
                {
                    StartCoroutine(animationElement.AnimationRoutine());
                }
            else
                {
                    animationElement.OnWithAnimation();
                }
        }
    }

    void OnTurnOffView(GameObject senderObj)
    {
        if (nativeView == senderObj)
        {
            animationElement.OffWithAnimation();
        }
    }

    void OnTurnOnViewWithoutAnimations(GameObject senderObj)
    {
        if (nativeView == senderObj)
        {
            animationElement.On();
        }
    }

    void OnTurnOffViewWithoutAnimations(GameObject senderObj)
    {
        if (nativeView == senderObj)
        {
            animationElement.Off();
        }
    }

    public void Off()
    {
        // Guards against a missing strategy before calling Off.
        if (animationElement != null)
        {
            animationElement.Off();
        }
    }
}

/// <summary>
/// Common base for the element strategies. On and Off jump to the shown or hidden state,
/// OnWithAnimation and OffWithAnimation tween between them, and AnimationRoutine is the coroutine
/// form used when animationWithCoroutine is set.
/// </summary>
public abstract class BaseAnimation
{
    /// <summary>
    /// Placeholder sizes; the constructor replaces both with GameSettings values.
    /// </summary>
    protected float halfScreenWidth = 1500.0f;

    protected float halfScreenHeight = 1500.0f;

    public bool animationWithCoroutine;

    protected float duration;

    protected GameObject obj;

    /// <summary>
    /// Direct children of obj, filled only when withCoroutine is true; otherwise null, so
    /// subclasses that iterate it must pass true.
    /// </summary>
    protected List<GameObject> elements;

    protected SettingsForViewTransition settings;

    //custom duration
    protected float newDuration;

    public BaseAnimation()
    {
        duration = Singleton<GameSettings>.Instance.animationSettings.animationDuration;
        halfScreenHeight = GameSettings.HalfScreenHeight;
        halfScreenWidth = GameSettings.HalfScreenWidth;

        settings = Singleton<GameSettings>.Instance.animationSettings;
    }

    public BaseAnimation(GameObject gameObj) : this()
    {
        obj = gameObj;
    }

    public BaseAnimation(GameObject gameObj, bool withCoroutine) : this(gameObj)
    {
        animationWithCoroutine = withCoroutine;
        if (animationWithCoroutine)
        {
            elements = new List<GameObject>();
            // Only direct children are taken, in hierarchy order; a childless obj gives an empty
            // list.
            for (int i = 0; i < obj.transform.childCount; ++i)
            {
                elements.Add(obj.transform.GetChild(i).gameObject);
            }
        }

    }

    public void SetNewDuration(float dur)
    {
        newDuration = dur;
    }

    /// <summary>
    /// Tweens local position from wherever the object is now to the target, with ease-in.
    /// </summary>
    protected UITweener MoveObj(GameObject gameObj, Vector3 to, float dur = 0.3f)
    {
        TweenPosition tween = UITweener.Begin<TweenPosition>(gameObj, dur);
        tween.from = gameObj.transform.localPosition;
        tween.to = to;
        tween.method = UITweener.Method.EaseIn;
        return tween;
    }

    protected UITweener MoveObj(GameObject gameObj, Vector3 to, AnimationCurve curve, float dur = 0.3f)
    {
        var tweenPos = MoveObj(gameObj, to, dur) as TweenPosition;
        tweenPos.animationCurve = curve;
        return tweenPos;
    }

    protected UITweener ScaleObj(GameObject go, Vector3 to, float dur, Vector3 from, AnimationCurve curve)
    {
        TweenScale tweenScale = TweenScale.Begin(go, dur, to);
        tweenScale.from = from;
        tweenScale.animationCurve = curve;
        return tweenScale;
    }

    protected UITweener FadeObj(GameObject go, float to, float from, float dur)
    {
        TweenAlpha tweenAlpha = TweenAlpha.Begin(go, dur, to);
        tweenAlpha.from = from;
        tweenAlpha.method = UITweener.Method.EaseIn;
        return tweenAlpha;
    }

    public abstract void On();

    public abstract void Off();

    public abstract void OnWithAnimation();

    public abstract void OffWithAnimation();

    public abstract IEnumerator AnimationRoutine();

}

public class ContentAnimation : BaseAnimation
{
    public ContentAnimation(GameObject gameObj) : base(gameObj){}

    /// <summary>
    /// A zero-length fade sets alpha at once.
    /// </summary>
    public override void On()
    {
        FadeObj(obj, 1.0f, 0.0f, 0.0f);
    }

    public override void Off()
    {
        FadeObj(obj, 0.0f, 1.0f, 0.0f);
    }

    /// <summary>
    /// When the fade-out ends, "EndOfAnimations" makes each enabled BaseView run TurnOff and
    /// deactivate.
    /// </summary>
    public override void OffWithAnimation()
    {
        UITweener tween = FadeObj(obj, 0.0f, 1.0f, GameSettings.animDuration);
        EventDelegate.Add(tween.onFinished, delegate
        {
            Messenger.Broadcast("EndOfAnimations");
        }, true);
    }

    /// <summary>
    /// Clears any scale and leftover TweenScale, snaps to transparent, fades in, and on finish
    /// broadcasts "ContentOnEnded", which ends an animated switch in BaseViewManager.
    /// </summary>
    public override void OnWithAnimation()
    {
        //resetting some settings
        obj.transform.localScale = Vector3.one;
        TweenScale scaleTween = obj.GetComponent<TweenScale>();
        if (scaleTween != null) MonoBehaviour.Destroy(scaleTween);

        Off();
        UITweener tween = FadeObj(obj, 1.0f, 0.0f, GameSettings.animDuration);
        EventDelegate.Add(tween.onFinished, delegate
            {
                Messenger.Broadcast("ContentOnEnded");
            }, true);
    }

    /// <summary>
    /// Never reached through ElementAnimation, since this strategy is built without withCoroutine.
    /// </summary>
    public override IEnumerator AnimationRoutine()
    {
        yield return null;
    }
}

/// <summary>
/// Content whose entrance is played by UIAnimatorController; built with withCoroutine, so
/// "TurnOnView" runs AnimationRoutine.
/// </summary>
public class MainContentAnimation : BaseAnimation
{
    public MainContentAnimation(GameObject gameObj) : base(gameObj, true) { }

    public override void On()
    {

    }

    public override void Off()
    {
        obj.transform.localScale = Vector3.zero;
    }

    public override void OffWithAnimation()
    {
        ScaleObj(obj, Vector3.zero, GameSettings.animDuration, Vector3.one, Singleton<GameSettings>.Instance.animationSettings.contentSettings.leftCurve);
    }

    public override void OnWithAnimation()
    {

    }

    public override IEnumerator AnimationRoutine()
    {
        // Starts the content halfway through the logo animation, then waits for the content
        // animation to finish.
        yield return new WaitForSeconds(Singleton<UIAnimatorController>.Instance.GetShowLogoAnimLength() / 2f);
        Singleton<UIAnimatorController>.Instance.ShowContent();
        yield return new WaitForSeconds(Singleton<UIAnimatorController>.Instance.GetShowContentAnimLength());
    }
}

/// <summary>
/// Logo that enters through its parent's Animator and then starts the next stage of the chain.
/// </summary>
public class LogoAnimation : BaseAnimation
{
    GameObject parent;

    float animDur = 1.0f;

    float logoY;

    bool afterFade;

    public LogoAnimation(GameObject gameObj, bool withCoroutine, bool afterFade) : base(gameObj, withCoroutine)
    {
        // Nearest UIPanel above the logo, which must exist; it becomes the sender of
        // "FirstAnimationEnded", so it must match the nativeView of the secondAnimation elements
        // meant to follow.
        parent = NGUITools.FindInParents<UIPanel>(obj).gameObject;

        this.afterFade = afterFade;
        // Resting height captured at construction and restored by On.
        logoY = obj.transform.localPosition.y;
    }

    public override void On()
    {
        Vector3 pos = obj.transform.localPosition;
        pos.y = logoY;
        obj.transform.localPosition = pos;
    }

    public override void Off()
    {
        Vector3 pos = obj.transform.localPosition;
        // The hidden height is twice halfScreenWidth on the y axis.
        pos.y = 2 * halfScreenWidth;
        obj.transform.localPosition = pos;
    }

    public override void OffWithAnimation()
    {
        var pos = obj.transform.localPosition;
        pos.y = 2 * halfScreenWidth;
        // The Animator is switched off first so it does not keep driving the transform while the
        // position tween runs.
        obj.transform.parent.GetComponent<Animator>().enabled = false;
        MoveObj(obj, pos, 0.3f);
    }

    public override void OnWithAnimation()
    {

    }

    /// <summary>
    /// Resets to the hidden position, plays the logo clip through UIAnimatorController, and waits
    /// its length plus 0.5 s. It then hands on to secondAnimation elements when afterFade is set,
    /// or otherwise to lastAnimation elements through "HeaderFallEnded".
    /// </summary>
    public override IEnumerator AnimationRoutine()
    {

        Off();
        obj.transform.parent.GetComponent<Animator>().enabled = true;
        Singleton<UIAnimatorController>.Instance.ShowLogo(obj.transform.parent.GetComponent<Animator>());
        yield return new WaitForSeconds(Singleton<UIAnimatorController>.Instance.GetShowLogoAnimLength() + 0.5f);
        if (afterFade)
        {
            Messenger.Broadcast<GameObject>("FirstAnimationEnded", parent);
        }
        else
           Messenger.Broadcast("HeaderFallEnded");
    }
}

/// <summary>
/// Header whose children slide out upward by headerDelta and return one after another to local y 0.
/// </summary>
public class HeaderWaveAnimation : BaseAnimation
{
    float headerDelta;

    bool isAnchorsDisabled;

    public HeaderWaveAnimation(GameObject gameObj, bool withCoroutine) : base(gameObj, withCoroutine)
    {
        // Shift that takes the header past the top edge; for example, halfScreenHeight 960, header
        // y 900 and height 120 give 960 - 900 + 120 = 180.
        headerDelta = (halfScreenHeight - obj.transform.localPosition.y + obj.GetComponent<UIWidget>().height);
    }

    /// <summary>
    /// Clears each child's NGUI anchor once, so anchoring does not pull the shifted children back.
    /// </summary>
    void DisableAnchors()
    {
        foreach (GameObject element in elements)
        {
            element.GetComponent<UIRect>().SetAnchor((Transform)null);
        }
        isAnchorsDisabled = true;
    }
    public override void On()
    {

        // Treats local y 0 as every child's shown position.
        foreach (GameObject element in elements)
        {
            Vector3 pos = element.transform.localPosition;
            pos.y = 0.0f;
            element.transform.localPosition = pos;
        }
    }

    public override void Off()
    {
        if (!isAnchorsDisabled)
        {
            DisableAnchors();
        }
        foreach (GameObject element in elements)
        {
            Vector3 pos = element.transform.localPosition;
            pos.y += headerDelta;
            element.transform.localPosition = pos;
        }
    }

    public override void OffWithAnimation()
    {
        foreach (GameObject element in elements)
        {
            Vector3 pos = element.transform.localPosition;
            pos.y += headerDelta;
            MoveObj(element, pos, settings.headerWaveSettings.leftCurve);
        }
    }

    public override void OnWithAnimation()
    {
  
    }

    /// <summary>
    /// Moves each child back to y 0 on the arrived curve, starting the next one after
    /// durationBetweenAnimations.
    /// </summary>
    public override IEnumerator AnimationRoutine()
    {
        foreach (GameObject element in elements)
        {
            Vector3 pos = element.transform.localPosition;
            pos.y = 0;
            MoveObj(element, pos, settings.headerWaveSettings.arrivedCurve);
            yield return new WaitForSeconds(settings.headerWaveSettings.durationBetweenAnimations);
        }
    }
}

/// <summary>
/// Footer whose children pop in and out by scale.
/// </summary>
public class FooterAnimation : BaseAnimation
{
    public FooterAnimation(GameObject gameObj, bool withCoroutine) : base(gameObj, withCoroutine) { }

    public override void On()
    {
        foreach (GameObject element in elements)
        {
            element.transform.localScale = Vector3.one;
        }
    }

    public override void Off()
    {
        // Leftover TweenScale components are destroyed so a running tween cannot resize the
        // element after it is zeroed.
        foreach (GameObject element in elements)
        {
            TweenScale scaleTween = element.GetComponent<TweenScale>();
            if (scaleTween != null)
            {
                MonoBehaviour.Destroy(scaleTween);
            }
            element.transform.localScale = Vector3.zero;
        }
    }

    public override void OffWithAnimation()
    {
        // "FooterOffEnded" goes out as the shrink starts, not after it.
        Messenger.Broadcast("FooterOffEnded");
        foreach (GameObject element in elements)
        {
            // Only the last child's tween gets a one-shot finish handler; Off then forces every
            // child to scale zero.
            if (element == elements[elements.Count - 1])
            {
                UITweener tween = ScaleObj(element, Vector3.zero, GameSettings.animDuration, Vector3.one, settings.mixAnimationSettings.scaleCurve);
                EventDelegate.Add(tween.onFinished, delegate
                {
                    Off();
                }, true);
            }
            else
            {
                ScaleObj(element, Vector3.zero, GameSettings.animDuration, Vector3.one, settings.mixAnimationSettings.scaleCurve);
            }
        }
    }

    public override void OnWithAnimation()
    {

    }

    public override IEnumerator AnimationRoutine()
    {
        // Starts from scale zero and waits briefly, then grows each child over 0.4 s, 0.05 s
        // apart; when the last one finishes, "FooterEnded" is broadcast and On sets every child to
        // full scale.
        Off();
        yield return new WaitForSeconds(0.01f);
        foreach (GameObject element in elements)
        {
            if (element == elements[elements.Count - 1])
            {
                UITweener tween = ScaleObj(element, Vector3.one, 0.4f, Vector3.zero, settings.mixAnimationSettings.scaleCurve);
				
                EventDelegate.Add(tween.onFinished, delegate
                {
                    Messenger.Broadcast("FooterEnded");
                    On();
                }, true);
            }
            else
            {	
                ScaleObj(element, Vector3.one, 0.4f, Vector3.zero, settings.mixAnimationSettings.scaleCurve);
            }
            yield return new WaitForSeconds(0.05f);
        }
    }
}

/// <summary>
/// Despite its name, fades the children in one at a time and broadcasts "HeaderFallEnded" after the
/// last, which starts the lastAnimation elements.
/// </summary>
public class HeaderFallAnimation : BaseAnimation
{
    /// <summary>
    /// Per child: its starting local y and an offset computed from halfScreenHeight, its absolute y
    /// and its widget height.
    /// </summary>
    List<List<float>> yForAnimation = new List<List<float>>();
    public HeaderFallAnimation(GameObject gameObj, bool withCoroutine) : base(gameObj, withCoroutine)
    {
        // Reversed so the last child in the hierarchy animates first.
        elements.Reverse();
        foreach (GameObject element in elements)
        {
            float headerDelta = (halfScreenHeight - Mathf.Abs(element.transform.localPosition.y) + element.GetComponent<UIWidget>().height);
            yForAnimation.Add(new List<float>() {
				element.transform.localPosition.y,
				headerDelta
			});
        }
        // Elements start invisible as soon as the strategy is built in Awake.
        Off();
    }

    public override void On()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            // Running alpha tweens are destroyed so they cannot change alpha again after it is
            // forced to 1.
            TweenAlpha tweenAlpha = elements [i].GetComponent<TweenAlpha>();

            if (tweenAlpha != null)
            {
                MonoBehaviour.Destroy(tweenAlpha);
            }
            elements[i].GetComponent<UIWidget>().alpha = 1.0f;
        }
    }

    public override void Off()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            elements[i].GetComponent<UIWidget>().alpha = 0.0f;
        }
    }

    public override void OffWithAnimation()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            FadeObj(elements[i], 0.0f, 1.0f, GameSettings.animDuration);
        }
    }

    public override void OnWithAnimation()
    {
        
    }

    public override IEnumerator AnimationRoutine()
    {
        Off();
		
        for (int i = 0; i < elements.Count; i++)
        {
            if (i == elements.Count - 1)
            {
                UITweener tween = FadeObj(elements[i], 1.0f, 0f, GameSettings.animDuration);
                EventDelegate.Add(tween.onFinished, delegate
                {
                    Messenger.Broadcast("HeaderFallEnded");
                }, true);
            }
            else
            {
                FadeObj(elements[i], 1.0f, 0f, GameSettings.animDuration);
            }
            // Each child starts durationBetweenAnimations after the previous one;
            // "HeaderFallEnded" fires when the last fade ends, not after this wait.
            yield return new WaitForSeconds(settings.headerWaveSettings.durationBetweenAnimations);
        }
    }
}
