/*
 * Names the game's screens and switches between them through BaseViewManager's
 * ShowViewWithAnimations. MainViewManager is a scene singleton set in Awake; it listens on
 * Messenger for game-over and loading events and tracks in fromPauseTo which screen the pause view
 * should lead back to. Other views read isGameOver, IsViewChanging and CheckForView to decide what
 * a button press does.
 */
using System.Collections;
using UnityEngine;

public enum UIViewEnum
{
	Main,
	Game,
	Lose,
	Pause,
	Save,
	Rate,
	Shop,
    Settings,
    Achievements
}

public class MainViewManager : BaseViewManager
{
    #region STATIC

    /// <summary>
    /// Assigned in Awake, so Instance is null until that has run.
    /// </summary>
    private static MainViewManager _instance;

    public static MainViewManager Instance
    {
        get { return _instance; }
    }

    #endregion

    public GameObject mainMenuView;
    public GameObject gameView;
    public GameObject loseView;
    public GameObject pauseView;
    public GameObject saveMe;
    public GameObject rateUs;
    public GameObject shopView;
    public GameObject allAfterLoad;
    public GameObject settingsView;
    [HideInInspector] public bool isGameOver;
    /// <summary>
    /// Read by PauseView.ToPreviousView after a game over. Game is the default and is restored by
    /// OnMainMenu and OnGameView; it ends the game, while Save and Rate reopen those views.
    /// </summary>
    public UIViewEnum fromPauseTo = UIViewEnum.Game;
    private void Awake()
    {
        _instance = this;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Both the GameOver and Lose messages set the same flag. Each listener added here is
        // removed in OnDisable, so re-enabling doesn't register it twice.
        Messenger.AddListener("GameOver", GameOver);
        Messenger.AddListener("Lose", GameOver);
        Messenger.AddListener("ContentOnEnded", TurnOnAll);
    }

    private void TurnOnAll()
    {
        allAfterLoad.SetActive(true);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener("GameOver", GameOver);
        Messenger.RemoveListener("Lose", GameOver);
        Messenger.RemoveListener("ContentOnEnded", TurnOnAll);
    }

    /// <summary>
    /// Hides every screen object except allAfterLoad, which is turned on only by the ContentOnEnded
    /// message.
    /// </summary>
    protected override void DisableViews()
    {
        base.DisableViews();
        HideView(mainMenuView);
        HideView(gameView);
        HideView(loseView);
        HideView(pauseView);
        HideView(saveMe);
        HideView(rateUs);
        HideView(shopView);
        HideView(settingsView);
    }

    private void GameOver()
    {
        isGameOver = true;
    }

    public void OnMainMenu()
    {
        fromPauseTo = UIViewEnum.Game;
        ShowViewWithAnimations(mainMenuView, true);
    }

    public void OnGameView()
    {
        fromPauseTo = UIViewEnum.Game;
        // Entering the game view clears the game-over flag.
        isGameOver = false;
        ShowViewWithAnimations(gameView, true);
    }

    public void OnLose()
    {
        ShowViewWithAnimations(loseView, true);
    }

    public void OnPause()
    {
        StartCoroutine(OnPauseCoroutine());
    }

    private IEnumerator OnPauseCoroutine()
    {
        // Opening pause is deferred, checked once per frame, until GameManager.objectiveTransition
        // is false.
        while (GameManager.objectiveTransition)
        {
            yield return null;   
        }
        ShowViewWithAnimations(pauseView, true);
    }


    public void OnSaveMe()
    {
        fromPauseTo = UIViewEnum.Save;
        ShowViewWithAnimations(saveMe, true);
    }

    public void OnRateUs()
    {
        fromPauseTo = UIViewEnum.Rate;
        ShowViewWithAnimations(rateUs, true);
    }

    public void OnShopView()
    {
        ShowViewWithAnimations(shopView, true);
    }
    public void OnSettingsView()
    {
        ShowViewWithAnimations(settingsView, true);
    }
    public void OnPreviuosView()
    {
        // Goes back only when both views are set and differ.
        if (currentView != null && previousView != null && currentView != previousView)
            ShowViewWithAnimations(previousView, true);
    }

    public GameObject GetCurrentView()
    {
        return currentView;
    }

    public GameObject GetPreviuosView()
    {
        return previousView;
    }

    public bool CheckForView(UIViewEnum uiView)
    {
        // Achievements has no case here and so yields false.
        switch (uiView)
        {
            case UIViewEnum.Main:
                return currentView == mainMenuView;
            case UIViewEnum.Game:
                return currentView == gameView;
            case UIViewEnum.Lose:
                return currentView == loseView;
            case UIViewEnum.Pause:
                return currentView == pauseView;
            case UIViewEnum.Save:
                return currentView == saveMe;
            case UIViewEnum.Rate:
                return currentView == rateUs;
            case UIViewEnum.Shop:
                return currentView == shopView;
            case UIViewEnum.Settings:
                return currentView == settingsView;
        }
        return false;
    }
}
