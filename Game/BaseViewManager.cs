/*
 * Keeps one child view GameObject current and switches views, each of which must carry a BaseView.
 * ShowView turns the new view on without element animations, then either swaps at once or
 * cross-fades the panels with NGUI TweenAlpha. ShowViewWithAnimations uses BaseView.TurnOnView and
 * TurnOffView so that ElementAnimation components play instead. IsViewChanging blocks new requests
 * during a switch. Both paths record previousView and currentView, link BaseView.prev for back
 * navigation, and call OnViewChanged.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseViewManager : MonoBehaviour
{
    public GameObject defaultView;

    private static float viewFadeDuration = 0.2f;
    public GameObject previousView { get; private set; }

    public GameObject currentView { get; private set; }

    public bool IsViewChanging { get; private set; }

    protected bool mStarted = false;

    /// <summary>
    /// Default view requested by a parent manager through SetSubviews; OnEnable shows it once in
    /// place of defaultView and then clears it.
    /// </summary>
    GameObject _tmpDefaultView;

    GameObject _tmpView;

    protected virtual void Start()
    {
        mStarted = true;
        DisableViews();
        // FirstLaunch runs after 0.3 s and plays the default view with element animations, hiding
        // nothing because no view is current yet.
        Invoke("FirstLaunch", 0.3f);
    }

    void FirstLaunch()
    {
        ShowViewWithAnimations(defaultView, false);
    }
		
    protected virtual void OnEnable()
    {
        Messenger.AddListener("ContentOnEnded", EndOfShowViewWithAnimations);
        previousView = null;
        currentView = null;
        if (mStarted)
        {
            DisableViews();
            ShowView(_tmpDefaultView == null ? defaultView : _tmpDefaultView, false);
            _tmpDefaultView = null;
        }
    }

    protected virtual void OnDisable()
    {
        Messenger.RemoveListener("ContentOnEnded", EndOfShowViewWithAnimations);

        DisableViews();

        previousView = null;
        currentView = null;
    }

    protected virtual GameObject GetSubView(Enum subView)
    {
        return null;
    }

    /// <summary>
    /// Walks the subview path one level per manager: subviews[index] picks, through that manager's
    /// GetSubView, the view it opens when next enabled, and recursion continues into that view's
    /// own manager. For example, path {A, B} makes the target manager store view A, and A's
    /// manager, if any, store view B.
    /// </summary>
    void SetSubviews(BaseViewManager view, Enum[] subviews, int index)
    {
        if ((view == null) || (subviews == null) || (subviews.Length <= index))
        {
            return;
        }

        var subview = view.GetSubView(subviews[index]);
        if (subview == null)
        {
            return;
        }

        view._tmpDefaultView = subview;

        var manager = subview.GetComponent<BaseViewManager>();
        if (manager != null)
        {
            manager.SetSubviews(manager, subviews, index + 1);
        }
    }

    protected virtual void DisableViews()
    {
        // HideView also sets currentView to previousView, which callers null around this call.
        HideView(currentView);
    }

    public void SwitchViewWithTweenAlpha(GameObject viewObject)
    {
        // Blocks other ShowView calls until the delayed show; the wait is the element animation
        // duration plus 0.1 s, so the outgoing view's turn-off animations can finish.
        IsViewChanging = true;
        if (currentView != null)
        {
            HideViewWithAnimations(currentView);
        }
        _tmpView = viewObject;
        Invoke("SwitchViewWithTweenAlpha", Singleton<GameSettings>.Instance.animationSettings.animationDuration + 0.1f);
    }

    void SwitchViewWithTweenAlpha()
    {
        IsViewChanging = false;
        // hidePrevious is false because the old view was already turned off with animations.
        ShowView(_tmpView, true, false);
    }

    public void ShowView(GameObject viewObject)
    {
        ShowView(viewObject, true);
    }

    public void ShowView(GameObject viewObject, params Enum[] subviews)
    {
        var view = viewObject.GetComponent<BaseViewManager>();
        SetSubviews(view, subviews, 0);
        ShowView(viewObject);
    }

    public void ShowView(GameObject viewObject, bool fadeView)
    {
        ShowView(viewObject, fadeView, true);
    }

    public void ShowView(GameObject viewObject, bool fadeView, bool hidePrevious)
    {
        if (IsViewChanging)
        {
            return;
        }

        if ((viewObject == null) || (viewObject == currentView))
        {
            return;
        }

        BaseView view = viewObject.GetComponent<BaseView>();
        // Requires a BaseView on viewObject; this activates it and broadcasts the no-animation
        // turn-on, so its elements snap to their shown state.
        view.TurnOnViewWithoutAnimations(); //Turn on componnents of view object

        if (fadeView)
        {
            IsViewChanging = true;
            _ShowGameObjectTween(viewObject);
            if (currentView != null && hidePrevious)
            {
                _HideGameObjectTween(currentView);
            }
        }
        else
        {
            IsViewChanging = false;
            _OnShowViewFinished(viewObject);
            if (currentView != null && hidePrevious)
            {
                _OnHideViewFinished(currentView);
            }
        }
        //this part is responsible for back button
        BaseView curr = null;
        if (currentView != null)
        {
            curr = currentView.GetComponent<BaseView>();
        }
        BaseView next = viewObject.GetComponent<BaseView>();

        // Back link: going from A to B sets B.prev to A, but returning from B to A (B.prev already
        // A) leaves A.prev untouched, so no loop forms.
        if (next != null && curr != null && curr.prev != viewObject)
        {
            next.prev = currentView;
        }

        previousView = currentView;
        currentView = viewObject;
        OnViewChanged();
    }

    void _OnHideViewFinished(UITweener tween)
    {
        _OnHideViewFinished(tween.gameObject);
    }

    void _OnHideViewFinished(GameObject viewObject)
    {
        // Requires a UIPanel; alpha is zeroed and any alpha tween disabled so a later show starts
        // from alpha 0 with no running tween.
        UIPanel panel = viewObject.GetComponent<UIPanel>();
        panel.alpha = 0;
        TweenAlpha alphaTween = viewObject.GetComponent<TweenAlpha>();
        if (alphaTween != null)
        {
            alphaTween.enabled = false;
        }
        viewObject.SetActive(false);
    }

    void _HideGameObjectTween(GameObject obj)
    {
        // Views not active in the hierarchy are skipped entirely, so they are not deactivated here
        // either.
        if (!obj.activeInHierarchy) return;
        TweenAlpha tween = TweenAlpha.Begin(obj, viewFadeDuration, 0.0f);
        tween.method = UITweener.Method.EaseOut;
        // A tween that is not enabled will not raise onFinished, so the finish step runs directly;
        // otherwise a one-shot handler, removed after it fires, runs it when the fade ends.
        if (tween.enabled)
        {
            EventDelegate.Add(tween.onFinished, delegate()
            {
                _OnHideViewFinished(tween);
            }, true);
        }
        else
        {
            _OnHideViewFinished(tween);
        }
    }

    public void HideObject(GameObject obj)
    {
        _HideGameObjectTween(obj);
    }

    void _OnShowViewFinished(UITweener tween)
    {
        _OnShowViewFinished(tween.gameObject);
    }

    void _OnShowViewFinished(GameObject viewObject)
    {
        TweenAlpha t = viewObject.GetComponent<TweenAlpha>();
        if (t != null)
        {
            t.value = 1.0f;
        }
        viewObject.SetActive(true);
        IsViewChanging = false;
    }

    void _ShowGameObjectTween(GameObject obj)
    {
        obj.SetActive(true);
        UIPanel panel = obj.GetComponent<UIPanel>();
        panel.alpha = 0.01f;
        TweenAlpha tween = TweenAlpha.Begin(obj, viewFadeDuration, 1.0f);
        tween.method = UITweener.Method.EaseIn;
        if (tween.enabled)
        {
            EventDelegate.Add(tween.onFinished, delegate
            {
                _OnShowViewFinished(tween);
            }, true);
        }
        else
        {
            _OnShowViewFinished(tween);
        }
    }

    protected void HideView(GameObject viewObject)
    {
        if (viewObject != null)
        {
            BaseView view = viewObject.GetComponent<BaseView>();
            view.TurnOffViewWithoutAnimations();
            viewObject.SetActive(false);
        }
        // Runs even when viewObject is null, so currentView always falls back to previousView.
        currentView = previousView;
    }

    /// <summary>
    /// Handler for "ContentOnEnded", broadcast when a ContentAnimation finishes fading in; this
    /// ends an animated switch.
    /// </summary>
    void EndOfShowViewWithAnimations()
    {
        IsViewChanging = false;
    }

    public void ShowViewWithAnimations(GameObject viewObject, bool hidePrevious)
    {
        if (IsViewChanging)
        {
            return;
        }

        if ((viewObject == null) || (viewObject == currentView))
        {
            return;
        }
        IsViewChanging = true;

        if (currentView != null && hidePrevious)
        {
            // The new view is turned on 0.3 s later, giving the old view's turn-off animations a
            // head start.
            StartCoroutine(TurnOnShowingAnimations(0.3f, viewObject));
            HideViewWithAnimations(currentView);
        }
        else
        {
            StartCoroutine(TurnOnShowingAnimations(0.0f, viewObject));
        }

    }

    IEnumerator TurnOnShowingAnimations(float delay, GameObject view)
    {
        yield return new WaitForSeconds(delay);
        BaseView baseView = view.GetComponent<BaseView>();
        baseView.TurnOnView();
        // When no view is current, baseView keeps the incoming view's BaseView, so the check below
        // normally passes and next.prev becomes null.
        if (currentView != null)
        {
            //this part is responsible for back button
            baseView = currentView.GetComponent<BaseView>();   
        }
        var next = view.GetComponent<BaseView>();

        if (next != null && baseView != null && baseView.prev != view)
        {
            next.prev = currentView;
        }

        previousView = currentView;
        currentView = view;
        OnViewChanged();
    }

    public void HideViewWithAnimations(GameObject viewObject)
    {
        if (viewObject != null)
        {
            var baseView = viewObject.GetComponent<BaseView>();
            baseView.TurnOffView();
        }
    }

    protected virtual void OnViewChanged() { }
}
