/*
 * Shows the main menu's start label and a welcome message that differs on the very first launch,
 * and starts a game from the Start button.
 */
using UnityEngine;

public class MainMenuView : BaseView
{
    public UILabel text;
    public UILabel play;

    protected override void Start()
    {
        base.Start();

        play.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_StartCommand, "lbl_StartCommand");

        if (PlayerPrefs.HasKey(GameSettings.firstLaunchKey))
        {
            text.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_gameLaunchMessage, "lbl_gameLaunchMessage");
        }
        else
        {
            text.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_firstGameLaunchMessage, "lbl_firstGameLaunchMessage");
            // Saving the key right after the first-launch message means every later Start shows
            // the regular message.
            PlayerPrefs.SetString(GameSettings.firstLaunchKey, "true");
            PlayerPrefs.Save();
        }

    }

    public void OnStart()
    {
        // Ignores presses during a view transition or while a game is already running.
        if (MainViewManager.Instance.IsViewChanging) return;
        if (Singleton<GameManager>.Instance.isGameGoing) return;
        MainViewManager.Instance.OnGameView();
        Singleton<GameManager>.Instance.StartGame();
    }
}
