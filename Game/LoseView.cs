/*
 * Fills the game-over screen each time it is enabled and lays it out for the configured lose view
 * type. On enable it compares the last score with the best one, picks localized title and message
 * texts, and records the message key in keyPhrase. It also reports the best score, counts
 * achievements and may show an ad. ConfigurateView then positions the share and restart buttons
 * and sets label styles, and OnRestart returns to the game view and starts a new game.
 */
using UnityEngine;

public class LoseView : BaseView
{
    public GameObject shareButtonGameObject;
    public GameObject restartButtonGameObject;
    public GameObject scorePart;
    public UILabel score;
    public UILabel bestScore;
    public UILabel textLbl;
    public GameObject newRecordPart;
    public UILabel newRecordLbl;
    public UILabel newRecordTextLbl;
    public UILabel tapToRestart;
    public UILabel shareTextLabel;
    /// <summary>
    /// PlayerPrefs key marking that the first new-best-score message has been shown; it is written
    /// once and afterwards only checked.
    /// </summary>
    public string firstLaunch = "FirstLaunch";
    public AdvertisementTrigger advertismentTrigger;
    /// <summary>
    /// Number of consecutive lose screens whose score was at or below PhraseCheetScore; any higher
    /// score resets it.
    /// </summary>
    private int cheatScoreCounter = 0;

    /// <summary>
    /// Written through the ref argument of each GameLocalization.GetRandom message pick. It is
    /// static, so the value survives between views; it is read through KeyPhraseComplete and copied
    /// to GameAnaliticsParametrProcessor.serverKeys.
    /// </summary>
    private static string keyPhrase = "default";
    public static string KeyPhraseComplete { get { return keyPhrase; } }  

    protected override void OnEnable()
    {
        base.OnEnable();

        // While mStarted is false the text setup is skipped, but ConfigurateView still runs.
        if (mStarted)
        {
            // When the shop is the current view, the scoring, achievement and ad steps are skipped
            // so they are not repeated for the same game; only the share text is refreshed.
            if (!MainViewManager.Instance.CheckForView(UIViewEnum.Shop))
            {
                string phrase = string.Empty;
                // Ties count as no new record. Best 10 and last 10 take this branch, while best 10
                // and last 12 take the else branch, which raises bestScore to 12.
                if (ScoreManager.bestScore >= ScoreManager.lastScore)
                {
                    scorePart.SetActive(true);
                    newRecordPart.SetActive(false);
                    score.text = GameLocalization.GetRandom(
                        Singleton<GameSettings>.Instance.lbl_gameCompleteTitle, "lbl_gameCompleteTitle")
                                 + " " + ScoreManager.lastScore;
                    bestScore.text = ScoreManager.bestScore.ToString();
                    phrase = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_gameCompleteMessage,
                                                        "lbl_gameCompleteMessage",
                                                        ref keyPhrase);
                }
                else
                {
                    ScoreManager.bestScore = ScoreManager.lastScore;
                    scorePart.SetActive(false);
                    newRecordPart.SetActive(true);
                    newRecordTextLbl.text = GameLocalization.GetRandom(
                        Singleton<GameSettings>.Instance.lbl_gameCompleteWithBestScoreTitle, "lbl_gameCompleteWithBestScoreTitle");
                    AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.FirstBeastScore,1);
                    newRecordLbl.text = ScoreManager.bestScore.ToString();
                    phrase = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_gameCompleteWithBestScoreMessage,
                                                        "lbl_gameCompleteWithBestScoreMessage",
                                                        ref keyPhrase);
                    // On the first new record ever, this message replaces the one chosen just
                    // above. The key is then saved, so later records use the normal message.
                    if (!PlayerPrefs.HasKey(firstLaunch))
                    {
                        phrase = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_gameCompleteWithFirstBestScoreMessage,
                                                        "lbl_gameCompleteWithFirstBestScoreMessage",
                                                        ref keyPhrase);

                        PlayerPrefs.SetInt(firstLaunch, 1);
                        PlayerPrefs.Save();
                    }
                }

                // Runs on every scored lose screen, so the counter advances once per game; once it
                // trips, it overrides whichever message was chosen above.
                if (CheckForCheat())
                    phrase = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_gameCompleteCheetMessage,
                        "lbl_gameCompleteCheetMessage", ref keyPhrase);

                // Reports the best score, which at this point already includes any new record set
                // above.
                LeaderBoardsManager.Instance.ReportScore(ScoreManager.bestScore);

                GameAnaliticsParametrProcessor.serverKeys = keyPhrase;
                textLbl.text = phrase;
                tapToRestart.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_RestartCommand,
                    "lbl_RestartCommand");
                AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.GameOver,1);

                if (Singleton<GameManager>.Instance.allowAds)
                    advertismentTrigger.ShowAd();
            }

            shareTextLabel.text = GameLocalization.GetRandom(Singleton<GameSettings>.Instance.lbl_shareButtonText, "lbl_shareButtonText");
        }

        ConfigurateView();
    }

    /// <summary>
    /// Only Text and Texture are handled; any other loseViewType throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private void ConfigurateView()
    {
        var shareButtonPos = shareButtonGameObject.transform.localPosition;
        var restartButtonPos = restartButtonGameObject.transform.localPosition;

        Color textColor = tapToRestart.color;
        Color scoreTextColor = textLbl.color;

        int lblFontSize = tapToRestart.fontSize;
        switch (Singleton<GameSettings>.Instance.loseViewType)
        {
            case GameSettings.LoseViewType.Text:
                shareButtonPos.y = -33;
                restartButtonPos.y = -455;
                textColor = Color.gray;
                lblFontSize = 120;
                scoreTextColor = Color.black;
                break;
            case GameSettings.LoseViewType.Texture:
                shareButtonPos.y = -145;
                restartButtonPos.y = -475;
                textColor = Color.gray;
                lblFontSize = 80;
                // The Texture layout hides the message label by making its color fully
                // transparent.
                scoreTextColor = Color.clear;
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        shareButtonGameObject.transform.localPosition = shareButtonPos;
        restartButtonGameObject.transform.localPosition = restartButtonPos;
        // The restart hint always starts fully transparent, whatever the layout.
        textColor.a = 0;
        tapToRestart.color = textColor;
        tapToRestart.fontSize = lblFontSize;

        textLbl.color = scoreTextColor;
    }

    private bool CheckForCheat()
    {
        // Example: with PhraseCheetScore 3 and PhraseCheetGamesCount 2, scores of 2 then 1 make
        // the counter 2 and return true; a score of 5 in between resets it to 0.
        if (ScoreManager.lastScore <= Singleton<GameSettings>.Instance.PhraseCheetScore)
            cheatScoreCounter++;
        else
            cheatScoreCounter = 0;

        return cheatScoreCounter >= Singleton<GameSettings>.Instance.PhraseCheetGamesCount;
    }

    public void OnRestart()
    {
        // Ignored while a view transition is running.
        if (MainViewManager.Instance.IsViewChanging) return;
        MainViewManager.Instance.OnGameView();
        Singleton<GameManager>.Instance.StartGame();
    }
}
