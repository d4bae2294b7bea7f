/*
 * Fills the pause screen's localized texts and decides, when the player leaves pause, whether to
 * resume play, end the game or go back to the save or rate prompt.
 */
using UnityEngine;

public class PauseView : BaseView
{
    public UILabel scoreLbl;
    public UILabel pause;
    public UILabel textPause;
    public UILabel restart;

    protected override void OnEnable()
    {
        base.OnEnable();

        pause.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_pauseTitle, "lbl_pauseTitle");
        scoreLbl.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_gameCompleteTitle, "lbl_gameCompleteTitle")
                      + " " + ScoreManager.lastScore;

        // A different message is shown when the save prompt is still the current view at the
        // moment pause opens.
        if (MainViewManager.Instance != null && MainViewManager.Instance.GetCurrentView() != null &&
            MainViewManager.Instance.GetCurrentView() == MainViewManager.Instance.saveMe)
        {
            textPause.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_pauseMessageAfterSaveMe, "lbl_pauseMessageAfterSaveMe");
        }
        else
        {
            textPause.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_pauseMessage, "lbl_pauseMessage");
        }
        restart.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_ResumeCommand, "lbl_ResumeCommand");
    }

    public void ToPreviousView()
    {
        if (MainViewManager.Instance.IsViewChanging) return;
	    // After a game over the branches are tried in order. fromPauseTo Game ends the game; a
	    // watched video clears the save state and resumes play ahead of any Rate or Save target;
	    // then Rate and Save reopen their prompts. With any other fromPauseTo and no video,
	    // nothing happens.
	    if (MainViewManager.Instance.isGameOver)
	    {
		    if (MainViewManager.Instance.fromPauseTo == UIViewEnum.Game)
		    {
			    Singleton<GameManager>.Instance.GameOverAfterSaveMe(true);
			}
		    else if (Singleton<GameManager>.Instance.videoWatched)
		    {
				Singleton<GameManager>.Instance.ClearAfterSaveMe();
				MainViewManager.Instance.OnGameView();
		    }
		    else if (MainViewManager.Instance.fromPauseTo == UIViewEnum.Rate)
		    {
				MainViewManager.Instance.OnRateUs();
		    }
		    else if (MainViewManager.Instance.fromPauseTo == UIViewEnum.Save)
		    {
				MainViewManager.Instance.OnSaveMe();
		    }
	    }
	    else
	    {
		    // Without a game over, pause returns to the game view and resumes.
		    MainViewManager.Instance.OnGameView();
		    Singleton<GameManager>.Instance.OnGameResume();
		}
	}
}
