/*
 * Holds the game's settings in one GameSettingsData and exposes its values through read-only
 * properties. On Awake it sets NGUI's language from the device. It then either loads bundled JSON
 * defaults on first run or restores the copy saved in PlayerPrefs. After the ContentOnEnded
 * message it fetches phrase and default settings from the server, merging each success into the
 * same data and saving it. Mood phrase pools are list fields of GameSettingsData, reassigned by
 * reflection from the GameMoodSettings entry that matches ScoreManager.gameFailScore;
 * GameLocalization draws from these pools and refills them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameSettings : Singleton<GameSettings>
{
	public GameSettingsData settingsData = new GameSettingsData();
	/// <summary>
	/// Both settings requests post to this one endpoint; they differ only in their k field.
	/// </summary>
	public static readonly string settingsURL = NetworkController.BASE_URL + "settings";

	public enum LoseViewType
	{
		Text,
		Texture,
	}
	public const string skuNoAds = "no_ads";
    public const string firstLaunchKey = "firstLaunch";
    private const string buildNumber = "buildNumberSettings";
	/// <summary>
	/// Accumulated by UpdateTime and cleared by ResetObjectiveTimeReduce.
	/// </summary>
	public float objectiveTimeReduce;

    #region AdsSettings
    /// <summary>
    /// These properties read settingsData on every access, so they reflect a download as soon as it
    /// is merged.
    /// </summary>
    public int AdsRotationEnable { get { return settingsData.AdsRotationEnable; } }
    public int AdsRotationShowAfterGame { get { return settingsData.AdsRotationShowAfterGame; } }
    public int AdsStartAfterGames { get { return settingsData.AdsStartAfterGames; } }
    public int AdsStartTimeDelay { get { return settingsData.AdsStartTimeDelay; } }
    public int AdsTimeInterval { get { return settingsData.AdsTimeInterval; } }
    public int AdsGamesPlayedCount { get { return settingsData.AdsGamesPlayedCount; } }
    public int AdsRewardableScoreMin { get { return settingsData.AdsRewardableScoreMin; } }
    public int AdsRewardableLimit { get { return settingsData.AdsRewardableLimit; } }
    public int AdsRewardableTimeGap { get { return settingsData.AdsRewardableTimeGap; } }
    public int AdsChartboostEnable { get { return settingsData.AdsChartboostEnable; } }
    public int AdsChartboostSessionShow { get { return settingsData.AdsChartboostSessionShow; } }
    public int AdsForcedRewardableSequence { get { return settingsData.AdsForcedRewardableSequence; } }
    public bool AdsOrbitEnable { get { return settingsData.AdsOrbitEnable; } }
    public bool AdsRotationIadsEnable { get { return settingsData.AdsRotationIadsEnable; } }
    public List<AdvertisementZone> adsZones { get { return settingsData.adsZones; } }
    #endregion

    #region RateUsSettings
    public int ShowRateUsAfterGame { get { return settingsData.ShowRateUsAfterGame; } }
    public int ShowRateUsGapGames { get { return settingsData.ShowRateUsGapGames; } }
    public int ShowRateUsGapTime { get { return settingsData.ShowRateUsGapTime; } }
    public int ShowRateUsMax { get { return settingsData.ShowRateUsMax; } }   
    #endregion

    public float ShowRateUsPopupDuration { get { return settingsData.ShowRateUsPopupDuration; } }

    #region NotificationSettings
    public int PushTimerEnable { get { return settingsData.PushTimerEnable; } }
    public int PushTimerTime { get { return settingsData.PushTimerTime; } } 
    #endregion

	public float SaveMePopupDuration { get { return settingsData.SaveMePopupDuration; } }
	public float MoodTextDelayDefault { get { return settingsData.MoodTextDelayDefault; } }
	public float MoodTextDelayPause { get { return settingsData.MoodTextDelayPause; } }
	public float DelayBeforeShare { get { return settingsData.DelayBeforeShare; } }

	public string LinkShareText { get { return settingsData.LinkShareText; } }
	public string LinkShareAndroid { get { return settingsData.LinkShareAndroid; } }
	public string LinkShareIOS { get { return settingsData.LinkShareIOS; } }

	public List<string> ShareColors{get{return settingsData.ShareColors;}}

    public bool doubleShareLogoEnable { get { return settingsData.doubleShareLogoEnable; } }
		
	public SettingsForViewTransition animationSettings;

	public float obj_Step{ get { return settingsData.obj_Step; } }

	public int[] Score_Step { get { return settingsData.Score_Step; } }
	
	public float press_Hold_Duration { get { return settingsData.press_Hold_Duration; } }
	
	public bool timed_hold { get { return settingsData.timed_hold; } }
	
	public float font_scale { get { return settingsData.font_scale; } }
    
    public int PhraseCheetGamesCount
    {
        get
        {
            return settingsData.PhraseCheetGamesCount;
        }
    }
    public int PhraseCheetScore
    {
        get
        {
            return settingsData.PhraseCheetScore;
        }
    }

    public ArrayList GameReturnSpeedAccelerate
    {
        get
        {
            return settingsData.GameReturnSpeedAccelerate;
        }
    }

    public float swipeThreshold
    {
        get
        {
            // A value in inches is scaled to pixels, for example 0.25 × 320 dpi = 80. Unity
            // reports a dpi of 0 when it is unknown, which makes the threshold 0.
            if (settingsData.useInchesForSwipeThreshold)
            {
                return settingsData.swipeThreshold * Screen.dpi; 
            }
            return settingsData.swipeThreshold;
        }
    }

    public float gameOverDelay { get { return settingsData.gameOverDelay; } }
    public float gameOverTapDelay { get { return settingsData.gameOverTapDelay; } }

    /// <summary>
    /// These colors are set on the component in the editor, not loaded from settingsData.
    /// </summary>
    public Color idleHoldColor;
    public Color completeHoldColor;

	public float continuousTapThreshold { get { return settingsData.continuousTapThreshold; } }

	public List<LevelSettings> LevelSettings
	{
		get	{ return settingsData.LevelSettings; }
	}
	public List<GameMoodSettings> GameMoodSettings
	{
		get { return settingsData.GameMoodSettings; }
	}
	public List<Phrase> Phrases
	{
		get { return settingsData.Phrases; }
	}

	public List<PicPhraseRef> PicPhraseRefs
	{
		get { return settingsData.PicPhraseRefs; }
	}

	public List<string> lbl_StartCommand
	{
		get { return settingsData.lbl_StartCommand; }
	}

    public List<string> lbl_firstGameLaunchMessage
    {
        get { return settingsData.lbl_firstGameLaunchMessage; }
    }
	public List<string> lbl_RestartCommand
	{
		get { return settingsData.lbl_RestartCommand; }
	}
	public List<string> lbl_FailText
	{
		get { return settingsData.lbl_FailText; }
	}

	public List<string> lbl_gameCompleteTitle
	{
		get { return settingsData.lbl_gameCompleteTitle; }
	}
	public List<string> lbl_gameCompleteWithBestScoreTitle
	{
		get { return settingsData.lbl_gameCompleteWithBestScoreTitle; }
	}
	public List<string> lbl_pauseTitle
	{
		get { return settingsData.lbl_pauseTitle; }
	}
	public List<string> lbl_pauseMessage
	{
		get { return settingsData.lbl_pauseMessage; }
	}
	public List<string> lbl_ResumeCommand
	{
		get { return settingsData.lbl_ResumeCommand; }
	}
	public List<string> lbl_gameLaunchMessage
	{
		get { return settingsData.lbl_gameLaunchMessage; }
	}
	public List<string> lbl_gameCompleteMessage
	{
		get { return settingsData.lbl_gameCompleteMessage; }
	}
    public List<string> lbl_gameCompleteWithBestScoreMessage
    {
        get { return settingsData.lbl_gameCompleteWithBestScoreMessage; }
    }
	public List<string> lbl_shareTitle
	{
		get { return settingsData.lbl_shareTitle; }
	}
	public List<string> lbl_shareMessage
	{
		get { return settingsData.lbl_shareMessage; }
	}
	public List<string> lbl_shareButtonText
	{
		get { return settingsData.lbl_shareButtonText; }
	}

	public List<string> lbl_saveMeMessage
	{
		get { return settingsData.lbl_saveMeMessage; }
	}
	public List<string> lbl_rateUsMessage
	{
		get { return settingsData.lbl_rateUsMessage; }
	}
	public List<string> lbl_saveMeCommand
	{
		get { return settingsData.lbl_saveMeCommand; }
	}
	public List<string> lbl_rateUsCommand
	{
		get { return settingsData.lbl_rateUsCommand; }
	}

	public List<string> lbl_pushNotificationMessage
	{
		get { return settingsData.lbl_pushNotificationMessage; }
	}
	public List<string> lbl_pushNotificationTitle
	{
		get { return settingsData.lbl_pushNotificationTitle; }
	}
	public List<int> PushTimerDays
	{
		get { return settingsData.PushTimerDays; }
	}
    public List<string> lbl_gameCompleteWithFirstBestScoreMessage
    {
        get { return settingsData.lbl_gameCompleteWithFirstBestScoreMessage; }
    }
    public List<string> lbl_gameCompleteCheetMessage
    {
        get { return settingsData.lbl_gameCompleteCheetMessage; }
    }

	public List<string> lbl_shopRestorePurchase
	{
		get { return settingsData.lbl_shopRestorePurchase; }
	}
	public List<string> lbl_shopRemoveAds
	{
		get { return settingsData.lbl_shopRemoveAds; }
	}
	public List<string> lbl_shopReturnMessage
	{
		get { return settingsData.lbl_shopReturnMessage; }
	}
	public List<string> lbl_pauseMessageAfterSaveMe
	{
		get { return settingsData.lbl_pauseMessageAfterSaveMe; }
	}
	public List<string> lbl_sounds
	{
		get { return settingsData.lbl_sounds; }
	}
	public List<string> lbl_bottomShareText
	{
		get { return settingsData.lbl_bottomShareText; }
	}
	public List<string> lbl_music
	{
		get { return settingsData.lbl_music; }
	}

	public LoseViewType loseViewType
	{
		// The boolean setting selects Texture when true and Text otherwise.
		get { return settingsData.LoseViewImageType ? LoseViewType.Texture : LoseViewType.Text; }
	}
	public float LoseViewPictureDelay{ get { return settingsData.LoseViewPictureDelay;}}

	public static float animDuration = 0.3f;

	/// <summary>
	/// Half the UI root height times the NGUI camera aspect. For example, activeHeight 1280 and
	/// aspect 0.5625 give 640 for the height and 360 for the width.
	/// </summary>
	public static float HalfScreenWidth
	{
		get
		{
			return HalfScreenHeight * NGUITools.FindCameraForLayer(LayerMask.NameToLayer("NGUI")).aspect;
		}
	}

	public static float HalfScreenHeight
	{
		get
		{
			// Requires MainViewManager.Instance to sit under an NGUI UIRoot.
			return NGUITools.GetRoot(MainViewManager.Instance.gameObject).GetComponent<UIRoot>().activeHeight * 0.5f;
		}
	}

	void Awake ()
	{
		// mainUICamera must be set first, because both branches below write its
		// touchDragThreshold.
		mainUICamera = Camera.main.gameObject.GetComponent<UICamera>();
		// NGUI localization gets the two-letter code of the device language if that language is a
		// key of languageShortcuts, and en otherwise; GameLocalization.CurrentLanguage is not
		// consulted.
		Localization.language = GameLocalization.languageShortcuts.ContainsKey(Application.systemLanguage.ToString()) ? GameLocalization.languageShortcuts[Application.systemLanguage.ToString()] : "en";

		if (!PlayerPrefs.HasKey("gameSettings"))
		{
			// First run: the bundled phrase file is applied, then the defaults file, and the
			// result is saved so later launches take the else branch.
			SetDefaultSettings();
			StoreGameSettings();
		}
		else
		{
			// Later runs restore the saved JSON; UpdatePhrases then refills the mood pools from
			// the current fail score.
			ResetGameSettings();
			mainUICamera.touchDragThreshold = settingsData.touchDragThreshold;
			UpdatePhrases();
		}
				
		FirstLaunchSettingsUpdate();
	}

	private void FirstLaunchSettingsUpdate()
	{
		// The build number is stored only after a successful download, so both z values are zeroed
		// on every launch until a download succeeds on this build.
		if(PlayerPrefs.GetInt(buildNumber) < Version.BuildNumber)
		{
			Z_Default = 0;
			Z_Phrases = 0;
		}
	}

	void Start()
	{
		Messenger.AddListener("ContentOnEnded", DownloadSettings);
	}

	void SetDefaultSettings()
	{
		TextAsset defaultPhrases = Resources.Load<TextAsset>("PhrasesSettings");
		settingsData.FromJson(defaultPhrases.text);
		TextAsset defaultSettings = Resources.Load<TextAsset>("DefaultSettings");
		settingsData.FromJson(defaultSettings.text);
        mainUICamera.touchDragThreshold = settingsData.touchDragThreshold;
	}

	public void DownloadSettings()
	{
		// Unsubscribing here means each subscription triggers at most one download.
		Messenger.RemoveListener("ContentOnEnded", DownloadSettings);

		if ((Application.internetReachability == NetworkReachability.NotReachable))
		{
			DebugHelper.Log("Internet connection is missing");
			// When offline, reachability is checked once a second until a connection appears; then
			// the download starts and polling ends.
			StartCoroutine(RefreshDownloadSettings());
		}
		else
		{
			DownloadSettingsCont();
		}
	}

	private IEnumerator RefreshDownloadSettings(){
		while (true) 
		{
			yield return new WaitForSeconds(1);
			DebugHelper.Log("SendResponce to download settings again.");
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				DownloadSettingsCont();
				yield break;
			}
		}       
	}

	private void DownloadSettingsCont()
	{

		StopCoroutine(RefreshDownloadSettings());

		// Two independent requests are sent, phrases and then defaults, each carrying its saved z
		// value; only the defaults request reports failure.
		Request requestPh = NetworkController.Instance.CreateRequest();
		requestPh.AddField("z", Z_Phrases);
		requestPh.AddField("k", "phrases");
		NetworkController.Instance.GenericSend<SettingsResponse>(requestPh, settingsURL, OnDownloadSuccess);

		Request requestDef = NetworkController.Instance.CreateRequest();
		requestDef.AddField("z", Z_Default);
		requestDef.AddField("k", "default");
		NetworkController.Instance.GenericSend<SettingsResponse> (requestDef, settingsURL, OnDownloadSuccess, ()=>Failure());
	}

	void Failure()
	{
		// Listeners are told about a failed defaults request; no retry is started here.
		Messenger.Broadcast("SettingsDownloadedFailure");
	}
	
	void OnDownloadSuccess(Response responce)
	{
		// Only a 200 response with a payload is merged, saved and stamped with the build number.
		// SettingsDownloaded is broadcast either way, once for each response handled here.
		if (responce.code == 200)
		{
			Hashtable gameSettingResponce = ((SettingsResponse)responce).gameSettingData;
			if (gameSettingResponce != null)
			{
				settingsData.FromJson(gameSettingResponce);
				StoreGameSettings();
				PlayerPrefs.SetInt(buildNumber, Version.BuildNumber);
				PlayerPrefs.Save();
            }
        }
        Messenger.Broadcast("SettingsDownloaded"); 
    }
		
	void StoreGameSettings()
	{
        // Applies the drag threshold and persists all of settingsData as JSON before
        // UpdatePhrases, so the saved pools are the ones from before that reassignment.
        mainUICamera.touchDragThreshold = settingsData.touchDragThreshold;
        PlayerPrefs.SetString("gameSettings", MiniJSON.jsonEncode(settingsData));
		PlayerPrefs.Save();
		UpdatePhrases();
	}

    private UICamera mainUICamera;
    
    /// <summary>
    /// Stored in PlayerPrefs with a default of 0; each assignment saves PlayerPrefs immediately.
    /// </summary>
    public static int Z_Default
    {
        get
        {
            return PlayerPrefs.GetInt("Z_Default", 0);
        }
        set
        {
            PlayerPrefs.SetInt("Z_Default", value);
            PlayerPrefs.Save();
        }
    }

    public static int Z_Phrases
    {
        get
        {
            return PlayerPrefs.GetInt("Z_Phrases", 0);
        }
        set
        {
            PlayerPrefs.SetInt("Z_Phrases", value);
            PlayerPrefs.Save();
        }
    }
	
	public void ResetObjectiveTimeReduce()
	{
		objectiveTimeReduce = 0;
	}
	
	public void UpdateTime(int currentScore)
	{
		// Adds obj_Step only when the score equals a step exactly. For example, with steps [10,
		// 20] and obj_Step 0.1, score 10 adds 0.1, score 15 adds nothing, and score 20 brings the
		// total to 0.2.
		for (int count = 0; count < Score_Step.Length; count++)
		{
			if (currentScore == Score_Step[count])
			{
				objectiveTimeReduce += obj_Step;
				break;
			}
		}
		
	}

	/// <summary>
	/// Updates the phrases.
	/// </summary>
	public void UpdatePhrases()
	{
		GameMoodSettings gameMood = null;
		// Takes the first mood in list order whose breakPointScore the fail score reaches, so the
		// order matters: with thresholds [50, 20, 0] and a fail score of 30, the 20 entry is
		// chosen.
		foreach (GameMoodSettings mood in this.GameMoodSettings) 
		{
			if (ScoreManager.gameFailScore >= mood.breakPointScore)
			{
				gameMood = mood;
				break;
			}
		}

		if (gameMood == null)
		{
			DebugHelper.LogError ("Empty game mood setting");
		}
		else
		{
			// Прогоняем значения по свойствам
			foreach (GameMoodSettings.MoodPhrase moodPhrase in gameMood.phrases)
			{
				// Each MoodPhrase ID must name a public List<string> field of GameSettingsData.
				// Each assignment is a fresh copy, so draws never shrink phraseID itself.
				typeof(GameSettingsData).GetField(moodPhrase.ID).SetValue(settingsData, moodPhrase.phraseID.ToList());	
			}
		}
	}

	public void UpdatePhrasePool(string id)
	{
		// Chooses a mood the same way as UpdatePhrases but refills only the field named id.
		GameMoodSettings gameMood = null;

		foreach (GameMoodSettings mood in this.GameMoodSettings) 
		{
			if (ScoreManager.gameFailScore >= mood.breakPointScore)
			{
				gameMood = mood;
				break;
			}
		}

		if (gameMood == null)
		{
			DebugHelper.LogError ("Empty game mood setting");
		}
		else
		{
			// Прогоняем значения по свойствам
			foreach (GameMoodSettings.MoodPhrase moodPhrase in gameMood.phrases)
			{
				if (id == moodPhrase.ID)
				{
					typeof(GameSettingsData).GetField(moodPhrase.ID).SetValue(settingsData, moodPhrase.phraseID.ToList()); 
					return;
				}
			}
		}

		// Reached when no mood matches or when id is not in the chosen mood.
		DebugHelper.LogError ("Bad mood phrase id");
	}

	public bool IsMoodPool(string id)
	{
		// Only the IDs of the first mood entry are checked; an empty mood list throws.
		return GameMoodSettings[0].phrases.Any(moodPhrase => (moodPhrase.ID == id));
	}

	/// <summary>
	/// Restore settings from PlayerPrefs
	/// </summary>
	public void ResetGameSettings()
	{
		// Merges the saved JSON into settingsData; nothing happens when no saved copy exists.
		if (PlayerPrefs.HasKey("gameSettings"))
			settingsData.FromJson((Hashtable)MiniJSON.jsonDecode(PlayerPrefs.GetString("gameSettings")));
	}
}
