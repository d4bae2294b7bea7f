/*
 * Holds the game's configurable settings and converts them to and from a Hashtable-based JSON
 * tree. FromJson reads each key only if present, so absent keys keep the field initializers or
 * values from an earlier load, and nested sections go to private helpers that clear and rebuild
 * their lists. ToJsonObject and the ToJson helpers write the same shapes back so FromJson can read
 * them again. Level objectives are stored only by id, wage and phrase keys and are resolved
 * against Objectives while loading, so gameplay settings must be read before level settings.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using UnityEngine.Advertisements;
using Utils;

public class GameSettingsData : JsonInterface
{
    /// <summary>
    /// Initial values here apply before any load and whenever the loaded JSON omits the matching
    /// key.
    /// </summary>
    public int AdsRotationEnable = 1;
    public int AdsRotationShowAfterGame = 1;
    public int AdsStartAfterGames = 5;
    public int AdsStartTimeDelay = 120;
    public int AdsTimeInterval = 600;
    public int AdsGamesPlayedCount = 5;
    public int AdsRewardableScoreMin = 7;
    public int AdsRewardableLimit = 3;
    public int AdsRewardableTimeGap = 30;
    public int AdsChartboostEnable = 1;
    public int AdsChartboostSessionShow = 5;
    public int AdsForcedRewardableSequence = 3;
    public bool AdsOrbitEnable = true;
    public bool AdsRotationIadsEnable = true;
    public bool doubleShareLogoEnable = false;
    /// <summary>
    /// Rebuilt by AdsZonesFromJson; each zone's name is taken from its JSON key, not from its body.
    /// </summary>
    public List<AdvertisementZone> adsZones = new List<AdvertisementZone>();

    public int ShowRateUsAfterGame = 7;
    public int ShowRateUsGapGames = 20;
    public int ShowRateUsGapTime = 86400;
    public int ShowRateUsMax = 3;
    public float ShowRateUsPopupDuration = 1.0f;
    public int PushTimerEnable = 1;
    public int PushTimerTime = 68820;
    public float SaveMePopupDuration = 1.0f;

    public float MoodTextDelayDefault = 0.8f;
    public float MoodTextDelayPause = 0.3f;
    public float DelayBeforeShare = 1.0f;

    public string LinkShareText = "http://link.example/share";
    public string LinkShareAndroid = "http://link.example/share";
    public string LinkShareIOS = "http://link.example/share";

    public float LoseViewPictureDelay = 0.5f;
    public bool LoseViewImageType = true;

    /// <summary>
    /// These gameplay fields have no initializer, so they stay zero, false or null unless
    /// GamePlaySettings supplies them.
    /// </summary>
    public float obj_Step;
    public int[] Score_Step;
    public List<Objective> Objectives = new List<Objective>();
    public bool useInchesForSwipeThreshold = true;
    public float touchDragThreshold = 40f;
    public float swipeThreshold = 0.2f;
    public float continuousTapThreshold = 0.35f;
    public float press_Hold_Duration;
    public bool timed_hold;
    public float font_scale;
    public float gameOverDelay = 0.1f;
    public float gameOverTapDelay = 0.3f;

    public int PhraseCheetGamesCount;
    public int PhraseCheetScore;

    /// <summary>
    /// Kept as the raw ArrayList from JSON and written back unchanged.
    /// </summary>
    public ArrayList GameReturnSpeedAccelerate;
    /// <summary>
    /// Held in descending breakPointScore order after loading, so a front-to-back scan meets the
    /// highest breakpoint not above a given score first.
    /// </summary>
    public List<LevelSettings> LevelSettings = new List<LevelSettings>();
    public List<GameMoodSettings> GameMoodSettings = new List<GameMoodSettings>();
    public List<Phrase> Phrases = new List<Phrase>();
    public List<PicPhraseRef> PicPhraseRefs = new List<PicPhraseRef>();
    public List<string> ShareColors = new List<string>();
    /// <summary>
    /// Every public field whose name contains "lbl" is written by GameViewPhraseKeysToJson through
    /// reflection and read back by name, so each one must stay a List&lt;string&gt;.
    /// </summary>
    public List<string> lbl_StartCommand = new List<string>();
    public List<string> lbl_firstGameLaunchMessage = new List<string>();
    public List<string> lbl_RestartCommand = new List<string>();
    public List<string> lbl_gameCompleteTitle = new List<string>();
    public List<string> lbl_gameCompleteWithBestScoreTitle = new List<string>();
    public List<string> lbl_pauseTitle = new List<string>();
    public List<string> lbl_pauseMessage = new List<string>();
    public List<string> lbl_ResumeCommand = new List<string>();
    public List<string> lbl_gameLaunchMessage = new List<string>();
    public List<string> lbl_gameCompleteMessage = new List<string>();
    public List<string> lbl_gameCompleteWithBestScoreMessage = new List<string>();
    public List<string> lbl_shareTitle = new List<string>();
    public List<string> lbl_shareMessage = new List<string>();
    public List<string> lbl_saveMeMessage = new List<string>();
    public List<string> lbl_rateUsMessage = new List<string>();
    public List<string> lbl_saveMeCommand = new List<string>();
    public List<string> lbl_rateUsCommand = new List<string>();
    public List<string> lbl_pushNotificationTitle = new List<string>();
	public List<string> lbl_pushNotificationMessage = new List<string>();
	public List<string> lbl_gameCompleteWithFirstBestScoreMessage = new List<string>();
    public List<string> lbl_gameCompleteCheetMessage = new List<string>();

    /// <summary>
    /// Unlike the other label lists these start with default keys, kept unless a phrase-key section
    /// replaces them.
    /// </summary>
    public List<string> lbl_shareButtonText = new List<string>() { "shareButtonText_00" };
    public List<string> lbl_pauseMessageAfterSaveMe = new List<string>() { "pauseMessageAfterSaveMe_000", "pauseMessageAfterSaveMe_001", "pauseMessageAfterSaveMe_002" };
    public List<string> lbl_FailText = new List<string>() { "FailText_00" };
    public List<int> PushTimerDays = new List<int>() { 0, 1, 2, 5, 7, 10, 14 };

    public List<string> lbl_shopRestorePurchase = new List<string>();
    public List<string> lbl_shopRemoveAds = new List<string>();
    public List<string> lbl_shopReturnMessage = new List<string>();

    public List<string> lbl_sounds = new List<string>();
    public List<string> lbl_music = new List<string>();

    public List<string> lbl_bottomShareText = new List<string>();

    public override void FromJson(Hashtable json)
    {
        // A null table only logs an error and returns, leaving every field as it was.
        if (json == null)
        {
            DebugHelper.LogError("Empty settings json");
            return;
        }
        // Each key is optional; loading a partial table overrides only the fields it names and
        // keeps the rest.
        if (json.Contains("AdsRotationEnable")) this.AdsRotationEnable = json.GetInt32("AdsRotationEnable");
        if (json.Contains("AdsRotationShowAfterGame")) this.AdsRotationShowAfterGame = json.GetInt32("AdsRotationShowAfterGame");
        if (json.Contains("AdsStartAfterGames")) this.AdsStartAfterGames = json.GetInt32("AdsStartAfterGames");
        if (json.Contains("AdsStartTimeDelay")) this.AdsStartTimeDelay = json.GetInt32("AdsStartTimeDelay");
        if (json.Contains("AdsTimeInterval")) this.AdsTimeInterval = json.GetInt32("AdsTimeInterval");
        if (json.Contains("AdsGamesPlayedCount")) this.AdsGamesPlayedCount = json.GetInt32("AdsGamesPlayedCount");
        if (json.Contains("AdsRewardableScoreMin")) this.AdsRewardableScoreMin = json.GetInt32("AdsRewardableScoreMin");
        if (json.Contains("AdsRewardableLimit")) this.AdsRewardableLimit = json.GetInt32("AdsRewardableLimit");
        if (json.Contains("AdsRewardableTimeGap")) this.AdsRewardableTimeGap = json.GetInt32("AdsRewardableTimeGap");
        if (json.Contains("AdsChartboostEnable")) this.AdsChartboostEnable = json.GetInt32("AdsChartboostEnable");
        if (json.Contains("AdsChartboostSessionShow")) this.AdsChartboostSessionShow = json.GetInt32("AdsChartboostSessionShow");
        if (json.Contains("AdsForcedRewardableSequence")) this.AdsForcedRewardableSequence = json.GetInt32("AdsForcedRewardableSequence");
        if (json.Contains("AdsOrbitEnable")) this.AdsOrbitEnable = json.GetBoolean("AdsOrbitEnable");
        if (json.Contains("AdsRotationIadsEnable")) this.AdsRotationIadsEnable = json.GetBoolean("AdsRotationIadsEnable"); 
        // adsZones may be an object keyed by zone name or an array, whose indexes then serve as
        // names.
        if (json.Contains("adsZones")) AdsZonesFromJson(json["adsZones"]);

        if (json.Contains("ShowRateUsAfterGame")) this.ShowRateUsAfterGame = json.GetInt32("ShowRateUsAfterGame");
        if (json.Contains("ShowRateUsGapGames")) this.ShowRateUsGapGames = json.GetInt32("ShowRateUsGapGames");
        if (json.Contains("ShowRateUsGapTime")) this.ShowRateUsGapTime = json.GetInt32("ShowRateUsGapTime");
        if (json.Contains("ShowRateUsMax")) this.ShowRateUsMax = json.GetInt32("ShowRateUsMax");
        if (json.Contains("ShowRateUsPopupDuration")) this.ShowRateUsPopupDuration = json.GetFloat("ShowRateUsPopupDuration");
        if (json.Contains("PushTimerEnable")) this.PushTimerEnable = json.GetInt32("PushTimerEnable");
        if (json.Contains("PushTimerTime")) this.PushTimerTime = json.GetInt32("PushTimerTime");
        if (json.Contains("SaveMePopupDuration")) this.SaveMePopupDuration = json.GetFloat("SaveMePopupDuration");

        if (json.Contains("MoodTextDelayDefault")) this.MoodTextDelayDefault = json.GetFloat("MoodTextDelayDefault");
        if (json.Contains("MoodTextDelayPause")) this.MoodTextDelayPause = json.GetFloat("MoodTextDelayPause");
        if (json.Contains("DelayBeforeShare")) this.DelayBeforeShare = json.GetFloat("DelayBeforeShare");

        if (json.Contains("LinkShareText")) this.LinkShareText = json.GetString("LinkShareText");
        if (json.Contains("LinkShareAndroid")) this.LinkShareAndroid = json.GetString("LinkShareAndroid");
        if (json.Contains("LinkShareIOS")) this.LinkShareIOS = json.GetString("LinkShareIOS");

        if (json.Contains("LoseViewImageType")) this.LoseViewImageType = json.GetBoolean("LoseViewImageType");
	    if (json.Contains("doubleShareLogoEnable")) this.doubleShareLogoEnable = json.GetBoolean("doubleShareLogoEnable");

        if (json.Contains("LoseViewPictureDelay")) this.LoseViewPictureDelay = json.GetFloat("LoseViewPictureDelay");
        if (json.Contains("ShareColors")) this.ShareColors = (json["ShareColors"] as ArrayList).asList<string>();
        // NewGameViewPhraseKeys is read before GameViewPhraseKeys, so for a label list present in
        // both, the GameViewPhraseKeys value is the one kept.
        if (json.Contains("NewGameViewPhraseKeys")) NewGamePhrases((Hashtable)json["NewGameViewPhraseKeys"]);
        if (json.Contains("PushTimerDays")) PushTimerDays = (json["PushTimerDays"] as ArrayList).asList<int>();
        // GamePlaySettings must precede LevelSettings: it fills Objectives, and each level
        // objective is matched to an Objective by id, which throws if no match exists yet.
        if (json.Contains("GamePlaySettings")) GamePlaySettingsFromJson((Hashtable)json["GamePlaySettings"]);
        if (json.Contains("LevelSettings")) LevelSettingsFromJson(json["LevelSettings"]);
        if (json.Contains("GameMoodSettings")) GameMoodSettingsFromJson(json["GameMoodSettings"]);
        // Phrases also rebuilds GameLocalization.availableLanguages from its language keys.
        if (json.Contains("Phrases")) PhrasesFromJson((Hashtable)json["Phrases"]);
        if (json.Contains("GameViewPhraseKeys")) GameViewPhraseKeysFromJson((Hashtable)json["GameViewPhraseKeys"]);
        if (json.Contains("PicPhraseRefs")) PicPhraseRefsFromJson((Hashtable)json["PicPhraseRefs"]);
    }

    private void PicPhraseRefsFromJson(Hashtable json)
    {
        // Cleared first so a reload replaces entries instead of appending; each key is a phrase id
        // mapped to its picture id list.
        PicPhraseRefs.Clear();
        foreach (string key in json.Keys)
        {
            PicPhraseRefs.Add(new PicPhraseRef(key, (json[key] as ArrayList).asList<string>()));
        }
    }

    private void GameMoodSettingsFromJson(object json)
    {
        // Accepts either an object keyed by breakpoint score or an array, where index i becomes
        // breakpoint i; both end up as one Hashtable.
        Hashtable moodSettingsHt = new Hashtable();
        if (json is Hashtable) { moodSettingsHt = json as Hashtable; }
        else if (json is ArrayList) { for (int i = 0; i < (json as ArrayList).Count; i++) { moodSettingsHt[i] = (json as ArrayList)[i]; } }
        GameMoodSettings.Clear();
        foreach (object key in moodSettingsHt.Keys)
        {
            // Convert.ToInt32 turns a string key such as "15" or an int index into the breakpoint;
            // each value must be a table of mood phrase id to phrase-key array.
            GameMoodSettings.Add(new GameMoodSettings(Convert.ToInt32(key), GameMoodPhrasesFromJson((Hashtable)moodSettingsHt[key])));
        }
        // Sorting ascending and then reversing gives descending breakPointScore; e.g. keys 0, 10
        // and 25 end up ordered 25, 10, 0.
        GameMoodSettings.Sort((x, y) => x.breakPointScore.CompareTo(y.breakPointScore));
        GameMoodSettings = new List<GameMoodSettings>(GameMoodSettings.Reverse<GameMoodSettings>());
    }

    private List<GameMoodSettings.MoodPhrase> GameMoodPhrasesFromJson(Hashtable json)
    {
        List<GameMoodSettings.MoodPhrase> _phrases = new List<GameMoodSettings.MoodPhrase>();
        foreach (string ID in json.Keys)
        {
            // Entries follow Hashtable enumeration order, which need not match the order in the
            // JSON text.
            _phrases.Add(new GameMoodSettings.MoodPhrase(ID, (json[ID] as ArrayList).asArray<string>()));
        }

        return _phrases;
    }

    private void GameViewPhraseKeysFromJson(Hashtable json)
    {
        try
        {
            foreach (string key in json.Keys)
            {
                // Each key must name a public field of this class, which receives the array as a
                // new List<string>; an unknown key makes GetField return null and SetValue throw,
                // leaving earlier fields already set.
                typeof(GameSettingsData).GetField(key).SetValue(this, (json[key] as ArrayList).asArray<string>().ToList());
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    private void PhrasesFromJson(Hashtable json)
    {
        Phrases.Clear();
		// availableLanguages is emptied together with Phrases, so both reflect only the table
		// being loaded.
		GameLocalization.availableLanguages.Clear ();
        foreach (string language in json.Keys)
        {
			GameLocalization.availableLanguages.Add (language);
            // Each language value must be a table of phrase id to text; one Phrase is added per
            // id.
            foreach (string id in (json[language] as Hashtable).Keys)
            {
                Phrases.Add(new Phrase(language, id, ((json[language] as Hashtable)[id] as string)));
            }
        }
    }

    private void LevelSettingsFromJson(object json)
    {
        Hashtable levelSettingsHt = new Hashtable();
        // Same object-or-array handling as the mood settings: array index i becomes breakpoint
        // score i.
        if (json is Hashtable) { levelSettingsHt = json as Hashtable; }
        else if (json is ArrayList) { for (int i = 0; i < (json as ArrayList).Count; i++) { levelSettingsHt[i] = (json as ArrayList)[i]; } }
        LevelSettings.Clear();
        foreach (object key in levelSettingsHt.Keys)
        {
            // Objectives inside each level are resolved by id here, so Objectives must already be
            // loaded.
            LevelSettings.Add(new LevelSettings(Convert.ToInt32(key), LevelObjectivesFromJson((Hashtable)levelSettingsHt[key])));
        }
        // Descending order; e.g. breakpoints 0, 10, 25 become 25, 10, 0, so for score 12 the first
        // entry not above it is 10.
        LevelSettings.Sort((x, y) => x.breakPointScore.CompareTo(y.breakPointScore));
        LevelSettings = new List<LevelSettings>(LevelSettings.Reverse<LevelSettings>());
    }

    private List<LevelObjective> LevelObjectivesFromJson(Hashtable json)
    {
        List<LevelObjective> _objectives = new List<LevelObjective>();
        foreach (string ID in json.Keys)
        {
            // Each level objective needs a Phrases array and a Wage; its controls and time ranges
            // come from the shared Objective with the same id.
            string[] _phrases = (((Hashtable)json[ID])["Phrases"] as ArrayList).asArray<string>();
            float _wage = ((Hashtable)json[ID]).GetFloat("Wage");
            _objectives.Add(new LevelObjective(ID, GetObjectiveById(ID), _wage, _phrases));
        }

        return _objectives;
    }

    private Objective GetObjectiveById(string _id)
    {
        // Linear scan; the first Objective whose id matches is returned.
        foreach (Objective objective in Objectives)
        {
            if (objective.id == _id)
            {
                return objective;
            }
        }

        // Reached for an unknown id, including when Objectives is empty; the exception propagates
        // out of FromJson, leaving LevelSettings only partly rebuilt.
        throw new Exception("EmptyObjectives");
    }

    private int[] ScoreStepsFromJson(object json)
    {
        // Stays null when the value is neither an array nor an object, and ToJsonObject then
        // writes no Score_Step.
        int[] _scoreSteps = null;
        if (json is ArrayList)
        {
            _scoreSteps = new int[(json as ArrayList).Count];
            for (int i = 0; i < (json as ArrayList).Count; i++)
            {
                // Unboxing cast: each element must already be a boxed int, since a boxed long or
                // double throws InvalidCastException.
                _scoreSteps[i] = (int)(json as ArrayList)[i];
            }
        }
        else if (json is Hashtable)
        {
            _scoreSteps = new int[(json as Hashtable).Count];
            for (int i = 0; i < (json as Hashtable).Count; i++)
            {
                // The object form must use keys "0" through count-1; e.g. {"0":5,"1":12} yields
                // [5, 12].
                _scoreSteps[i] = (json as Hashtable).GetInt32(i.ToString());
            }
        }
        return _scoreSteps;
    }

    private void NewGamePhrases(Hashtable json)
    {
        // Each list is replaced only when its key is present; absent ones keep their defaults or
        // earlier values.
        if (json.Contains("lbl_shareButtonText")) lbl_shareButtonText = (json["lbl_shareButtonText"] as ArrayList).asList<string>();
        if (json.Contains("lbl_pauseMessageAfterSaveMe")) lbl_pauseMessageAfterSaveMe = (json["lbl_pauseMessageAfterSaveMe"] as ArrayList).asList<string>();
        if (json.Contains("lbl_FailText")) lbl_FailText = (json["lbl_FailText"] as ArrayList).asList<string>();
        if (json.Contains("lbl_sounds")) lbl_sounds = (json["lbl_sounds"] as ArrayList).asList<string>();
        if (json.Contains("lbl_music")) lbl_music = (json["lbl_music"] as ArrayList).asList<string>();
        if (json.Contains("lbl_bottomShareText")) lbl_bottomShareText = (json["lbl_bottomShareText"] as ArrayList).asList<string>();
    }

    private Hashtable NewGamePhrasesToJson()
    {
        // Writes only three label lists; the other label fields reach the output through
        // GameViewPhraseKeysToJson, which covers every field whose name contains "lbl".
        Hashtable json = new Hashtable();
        json["lbl_shareButtonText"] = lbl_shareButtonText;
        json["lbl_pauseMessageAfterSaveMe"] = lbl_pauseMessageAfterSaveMe;
        json["lbl_FailText"] = lbl_FailText;
        return json;
    }


    private void GamePlaySettingsFromJson(Hashtable json)
    {
        // Objectives load first within this section, and FromJson reads LevelSettings only after
        // this whole section.
        if (json.Contains("Objectives")) ObjectivesFromJson((Hashtable)json["Objectives"]);
        if (json.Contains("obj_Step")) this.obj_Step = json.GetFloat("obj_Step");

        if (json.Contains("useInchesForSwipeThreshold")) this.useInchesForSwipeThreshold = json.GetBoolean("useInchesForSwipeThreshold");
        if (json.Contains("touchDragThreshold")) this.touchDragThreshold = json.GetFloat("touchDragThreshold");
        if (json.Contains("swipeThreshold")) this.swipeThreshold = json.GetFloat("swipeThreshold");
        if (json.Contains("continuousTapThreshold")) this.continuousTapThreshold = json.GetFloat("continuousTapThreshold");
        if (json.Contains("press_Hold_Duration")) this.press_Hold_Duration = json.GetFloat("press_Hold_Duration");
        if (json.Contains("Score_Step")) this.Score_Step = ScoreStepsFromJson(json["Score_Step"]);
        // Stored as an integer: 0 reads as false, any other value as true, and
        // GamePlaySettingToJson writes it back as 1 or 0.
        if (json.Contains("timed_hold")) this.timed_hold = (json.GetInt("timed_hold") == 0) ? false : true;
        if (json.Contains("font_scale")) this.font_scale = json.GetFloat("font_scale");

        if (json.Contains("GameReturnSpeedAccelerate")) this.GameReturnSpeedAccelerate = json["GameReturnSpeedAccelerate"] as ArrayList;
        if (json.Contains("PhraseCheetGamesCount")) this.PhraseCheetGamesCount = json.GetInt32("PhraseCheetGamesCount");
        if (json.Contains("PhraseCheetScore")) this.PhraseCheetScore = json.GetInt32("PhraseCheetScore");

        if (json.Contains("gameOverDelay")) this.gameOverDelay = json.GetFloat("gameOverDelay");
        if (json.Contains("gameOverTapDelay")) this.gameOverTapDelay = json.GetFloat("gameOverTapDelay");
    }

    private void ObjectivesFromJson(Hashtable json)
    {
        // Each key is an objective id whose table needs controls, min_bot, min_top, max_bot,
        // max_top and Wage; GameManager draws the time from the max range and floors it with a
        // draw from the min range.
        Objectives.Clear();
        foreach (string key in json.Keys)
        {
            Objectives.Add(new Objective(
                key,
                new List<GameManager.ControlType>(GetControlsFromArrayList((json[key] as Hashtable)["controls"] as ArrayList)),
                (json[key] as Hashtable).GetFloat("min_bot"),
                (json[key] as Hashtable).GetFloat("min_top"),
                (json[key] as Hashtable).GetFloat("max_bot"),
                (json[key] as Hashtable).GetFloat("max_top"),
                (json[key] as Hashtable).GetFloat("Wage")
            ));
        }
    }

    private List<GameManager.ControlType> GetControlsFromArrayList(ArrayList _controlsArrayList)
    {
        List<GameManager.ControlType> _controls = new List<GameManager.ControlType>();

        foreach (var item in _controlsArrayList)
        {
            // Parses by name, case-sensitively, so entries must read Tap, Swipe or Hold; any other
            // text makes Enum.Parse throw ArgumentException.
            _controls.Add((GameManager.ControlType)Enum.Parse(typeof(GameManager.ControlType), item.ToString()));
        }

        return _controls;
    }

	/// <summary>
	/// Writes every setting in the layout FromJson reads, nested sections included, so the result
	/// can be passed back to FromJson.
	/// </summary>
	public override void ToJsonObject(Hashtable json)
	{
		json["AdsRotationEnable"] = this.AdsRotationEnable;
		json["AdsRotationShowAfterGame"] = this.AdsRotationShowAfterGame;
		json["AdsStartAfterGames"] = this.AdsStartAfterGames;
		json["AdsStartTimeDelay"] = this.AdsStartTimeDelay;
        json["AdsTimeInterval"] = this.AdsTimeInterval;
		json["AdsGamesPlayedCount"] = this.AdsGamesPlayedCount;
		json["AdsRewardableScoreMin"] = this.AdsRewardableScoreMin;
		json["AdsRewardableLimit"] = this.AdsRewardableLimit;
		json["AdsRewardableTimeGap"] = this.AdsRewardableTimeGap;
		json["AdsChartboostEnable"] = this.AdsChartboostEnable;
		json["AdsChartboostSessionShow"] = this.AdsChartboostSessionShow;
		json["AdsForcedRewardableSequence"] = this.AdsForcedRewardableSequence;
		json["AdsOrbitEnable"] = this.AdsOrbitEnable;
        json["AdsRotationIadsEnable"] = this.AdsRotationIadsEnable; 
		// Zones are keyed by name, matching the object form AdsZonesFromJson accepts.
		json["adsZones"] = AdsZonesToJson();
		


		json["ShowRateUsAfterGame"] = this.ShowRateUsAfterGame;
		json["ShowRateUsGapGames"] = this.ShowRateUsGapGames;
		json["ShowRateUsGapTime"] = this.ShowRateUsGapTime;
		json["ShowRateUsMax"] = this.ShowRateUsMax;
		json["ShowRateUsPopupDuration"] = this.ShowRateUsPopupDuration;
		json["PushTimerEnable"] = this.PushTimerEnable;
		json["PushTimerTime"] = this.PushTimerTime;
		json["SaveMePopupDuration"] = this.SaveMePopupDuration;

		json["MoodTextDelayDefault"] = this.MoodTextDelayDefault;
		json["MoodTextDelayPause"] = this.MoodTextDelayPause;
		json["DelayBeforeShare"] = this.DelayBeforeShare;
		json["LinkShareText"] = this.LinkShareText;
		json["doubleShareLogoEnable"] = this.doubleShareLogoEnable;
		json["LinkShareAndroid"] = this.LinkShareAndroid;
		json["LinkShareIOS"] = this.LinkShareIOS;

		json["LoseViewPictureDelay"] = this.LoseViewPictureDelay;
		json["LoseViewImageType"] = this.LoseViewImageType;

		json["ShareColors"] = this.ShareColors;

		// GameViewPhraseKeys below carries these three lists as well, and on reading it is applied
		// after this section.
		json["NewGameViewPhraseKeys"] = NewGamePhrasesToJson();
        
		json["GamePlaySettings"] = GamePlaySettingToJson();
		// Levels and mood settings are keyed here by integer breakPointScore; the reader's
		// Convert.ToInt32 accepts int or string keys alike.
		json["LevelSettings"] = LevelSettingsToJson();
		json["GameMoodSettings"] = GameMoodSettignsToJson();
		json["Phrases"] = PhrasesToJson();
		json["GameViewPhraseKeys"] = GameViewPhraseKeysToJson();
		json["PicPhraseRefs"] = PicPhraseRefToJson();
        json["PushTimerDays"] = this.PushTimerDays;
	}

	private void AdsZonesFromJson(object json)
	{
		
		Hashtable adsZones = new Hashtable();
		if (json is Hashtable) { adsZones = json as Hashtable; }
		else if (json is ArrayList) { for (int i = 0; i < (json as ArrayList).Count; i++) { adsZones[i] = (json as ArrayList)[i]; } }

		this.adsZones.Clear();

		foreach (object key in adsZones.Keys)
		{
			// Each zone value must be an object; after toObject the name is set from the key,
			// overwriting any name inside the body.
			Hashtable zoneJSON = (Hashtable)adsZones[key];

			AdvertisementZone adsZone = zoneJSON.toObject<AdvertisementZone>();
			adsZone.name = key.ToString();

			this.adsZones.Add(adsZone);
		}
	}
	private Hashtable AdsZonesToJson()
	{
		Hashtable ZonesJson = new Hashtable();
		for (int i = 0; i < this.adsZones.Count; i++)
		{
			// Each zone is turned into a JSON string and parsed back into a Hashtable, so the
			// output nests a table rather than a string.
			Hashtable singleZoneJSON = this.adsZones[i].ToJsonString().hashtableFromJson();

			ZonesJson[this.adsZones[i].name] = singleZoneJSON;
		}
		return ZonesJson;
	}

    private Hashtable PicPhraseRefToJson()
    {
        Hashtable json = new Hashtable();
        foreach (PicPhraseRef obj in PicPhraseRefs)
        {
            // Inverse of PicPhraseRefsFromJson: phrase id mapped to its picture id list.
            json[obj.phrase_id] = obj.picture_ids;
        }
        return json;
    }

    private Hashtable GameMoodSettignsToJson()
    {
        Hashtable json = new Hashtable();
        foreach (GameMoodSettings gameMoodSetting in GameMoodSettings)
        {
            Hashtable phrasesHt = new Hashtable();
            foreach (GameMoodSettings.MoodPhrase phrase in gameMoodSetting.phrases)
            {
                // Mood phrase ID maps to its phraseID array, and the breakpoint score becomes the
                // outer key.
                phrasesHt[phrase.ID] = phrase.phraseID;
            }
            json[gameMoodSetting.breakPointScore] = phrasesHt;
        }
        return json;
    }

    private Hashtable GameViewPhraseKeysToJson()
    {
        Hashtable json = new Hashtable();
        List<string> _lblNames = new List<string>();
        // Collects public fields with "lbl" anywhere in the name; any new field matching that
        // substring is included too and must be a List<string>.
        foreach (FieldInfo field in typeof(GameSettingsData).GetFields())
        {
            string _fieldName = field.Name;
            if (_fieldName.Contains("lbl"))
            {
                _lblNames.Add(_fieldName);
            }
        }

        foreach (string _lblName in _lblNames)
        {
            json[_lblName] =
                new ArrayList((typeof(GameSettingsData).GetField(_lblName).GetValue(this) as List<string>));
        }

        return json;
    }

    private Hashtable PhrasesToJson()
    {
        Hashtable json = new Hashtable();
        List<string> languages = new List<string>();
        // The first pass collects languages in first-seen order and the second groups ids under
        // each; a repeated id within one language keeps the last phrase.
        foreach (Phrase phrase in Phrases)
        {
            if (!languages.Contains(phrase.language)) languages.Add(phrase.language);
        }
        foreach (string language in languages)
        {
            Hashtable phrasesTableByLanguage = new Hashtable();
            foreach (Phrase phrase in Phrases)
            {
                if (phrase.language == language)
                    phrasesTableByLanguage[phrase.id] = phrase.phrase;
            }
            json[language] = phrasesTableByLanguage;
        }
        return json;
    }

    private Hashtable LevelSettingsToJson()
    {
        Hashtable json = new Hashtable();
        foreach (LevelSettings level in LevelSettings)
        {
            Hashtable objectivesHt = new Hashtable();
            foreach (LevelObjective objective in level.objectives)
            {
                // Only wage and phrase keys are written; controls and time ranges come back on
                // load from Objectives with the same id.
                objectivesHt[objective.id] = LevelObjectivesToJson(objective);
            }
            json[level.breakPointScore] = objectivesHt;
        }
        return json;
    }

    private Hashtable LevelObjectivesToJson(LevelObjective objective)
    {
        Hashtable json = new Hashtable();
        json["Wage"] = objective.wage;
        json["Phrases"] = new ArrayList(objective.phraseKeys);
        return json;
    }

    private Hashtable ScoreStepsToJson()
    {
        Hashtable json = new Hashtable();
        // Keys are integer indexes 0 through Length-1.
        for (int i = 0; i < Score_Step.Length; i++)
        {
            json[i] = Score_Step[i];
        }
        return json;
    }

    private Hashtable GamePlaySettingToJson()
    {
        Hashtable json = new Hashtable();
        json["Objectives"] = ObjectivesToJson();
        json["obj_Step"] = obj_Step;
        
        json["useInchesForSwipeThreshold"] = useInchesForSwipeThreshold;
        json["touchDragThreshold"] = touchDragThreshold;
        json["swipeThreshold"] = swipeThreshold;
        json["continuousTapThreshold"] = continuousTapThreshold;

        json["press_Hold_Duration"] = press_Hold_Duration;
        // Omitted when null, so reading the output back leaves Score_Step at whatever it already
        // held.
        if (Score_Step != null) json["Score_Step"] = ScoreStepsToJson();
        json["timed_hold"] = timed_hold ? 1 : 0;
        json["font_scale"] = font_scale;
        json["PhraseCheetGamesCount"] = PhraseCheetGamesCount;
        json["PhraseCheetScore"] = PhraseCheetScore;
        json["GameReturnSpeedAccelerate"] = GameReturnSpeedAccelerate;

        json["gameOverDelay"] = gameOverDelay;
        json["gameOverTapDelay"] = gameOverTapDelay;

        return json;
    }

    private Hashtable ObjectivesToJson()
    {
        Hashtable json = new Hashtable();
        foreach (Objective objective in Objectives)
        {
            json[objective.id] = ObjectiveToJson(objective);
        }
        return json;
    }

    private Hashtable ObjectiveToJson(Objective objective)
    {
        Hashtable json = new Hashtable();
        // Controls are stored as enum values, whose ToString names are what
        // GetControlsFromArrayList parses on reading.
        json["controls"] = new ArrayList(objective.controls);
        json["min_bot"] = objective.min_bot;
        json["min_top"] = objective.min_top;
        json["max_bot"] = objective.max_bot;
        json["max_top"] = objective.max_top;
        json["Wage"] = objective.wage;
        return json;
    }

}
