/*
 * Decides when forced game-complete ads may play and runs rewarded "save me" ads. For each show it
 * picks an ad network from the named AdvertisementZone in GameSettings, then plays through Unity
 * Ads, Vungle or an AdMob interstitial. A gate in CheckConditionalAfterShow combines a timestamp
 * cooldown with a games-played counter. Each finished forced ad pushes NextTimeForAd forward and
 * resets the game counter. rewardableSequenceCounter counts non-rewarded shows, so that after
 * enough of them a forced slot tries a rewarded video instead. Start has to run before the gate
 * means anything, because it sets the first delay and requests the first AdMob interstitial.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class AdsController : MonoBehaviour {
	/// <summary>
	/// Cached singleton; Instance fills it by scene search or by creating a persistent object, and
	/// Awake destroys later duplicates.
	/// </summary>
	private static AdsController _instance = null;
	public bool testMode = false;
	public AnaliticsEventTrigger analitEventAds;
	/// <summary>
	/// Games completed since the last forced ad; CheckConditionalAfterShow compares it with
	/// NextTimeForAdCounter.
	/// </summary>
	private int gamesPlayedCounter;
	/// <summary>
	/// Non-rewarded forced ads shown since the last completed rewarded forced ad; Show uses it to
	/// switch a slot to a rewarded video.
	/// </summary>
	private int rewardableSequenceCounter;
	bool loaded;
	/// <summary>
	/// Timestamp from TimeUtils of the last finished or skipped rewarded save-me ad; it stays 0
	/// until one happens.
	/// </summary>
	int revardableTime;
	private InterstitialAd adMobInterstitial;

	public string adMobIosId = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";
	public string adMobAndroidId = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";
	/// <summary>
	/// Matched against AdvertisementZone.name by exact string equality, so every character of the
	/// value, whitespace included, must match the zone name.
	/// </summary>
	public string zoneForGameCompleteAd = "adsForcedGameComplete ";
	public string zoneForSaveMeAd = "adsRewardableSaveMe";

	/// <summary>
	/// Unity Ads placement ids; the UnityAdsZone enum is mapped onto these three strings in several
	/// methods below.
	/// </summary>
	public string UnityAdsZoneGameCompleteRewarded = "defaultZoneRewarded";
	public string UnityAdsZoneGameComplete = "defaultZone";
	public string UnityAdsZoneSaveMe = "rewardedVideoZone"; 
	public enum UnityAdsZone {
		GameComplete,
		GameCompleteRewarded,
		SaveMe
	}

	/// <summary>
	/// Finds an existing component first; if there is none it creates a GameObject named after the
	/// type and keeps it across scene loads.
	/// </summary>
	public static AdsController Instance {
		get {
			if (_instance == null) {
				_instance = (AdsController)FindObjectOfType(typeof(AdsController));
			}
			if (_instance == null) {
				GameObject AdsControllerObject = new GameObject ();
				_instance = AdsControllerObject.AddComponent<AdsController> ();
				AdsControllerObject.name = typeof(AdsController).ToString ();
				DontDestroyOnLoad (AdsControllerObject);
			}
			return _instance;
		}
	}


	/// <summary>
	/// The first instance becomes the singleton and any other destroys its own GameObject;
	/// InitializeConfig runs in either case.
	/// </summary>
	void Awake() {
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else if (this != _instance){
			Destroy(this.gameObject);
		}
		InitializeConfig();
	}

	/// <summary>
	/// Zone configs are looked up by name with List.Find, which yields null when no zone matches.
	/// </summary>
	public List<AdvertisementZone> zones {
		get {
			return Singleton<GameSettings>.Instance.adsZones;
		}
	}

	#region variables
	private int FirstLaunchDelay {
		get {
			return Singleton<GameSettings>.Instance.AdsStartTimeDelay;
		}
	}
	private int CooldownDelay {
		get {
			return Singleton<GameSettings>.Instance.AdsTimeInterval;
		}
	}

	/// <summary>
	/// Once the current time passes this, the time gate opens. It starts as now plus
	/// FirstLaunchDelay and becomes now plus CooldownDelay after each forced ad.
	/// </summary>
	private int NextTimeForAd {
		get;
		set;
	}

	/// <summary>
	/// Games needed before the game-count gate opens; a value of 0 opens the gate unconditionally.
	/// </summary>
	private int NextTimeForAdCounter {
		get;
		set;
	}

	/// <summary>
	/// Games played count to activate ads
	/// </summary>
	/// <value>The ads games played start delay.</value>
	private int adsGamesPlayedStartDelay {
		get { return Singleton<GameSettings>.Instance.AdsStartAfterGames; }
	}
	
	/// <summary>
	/// Games played count to activate ads, each is played after each x standart games
	/// </summary>
	/// <value>The ads games played delay.</value>
	private int adsGamesPlayedDelay {
		get { return Singleton<GameSettings>.Instance.AdsGamesPlayedCount; }
	}
	
	private int adsRewardableSequence {
		get { return Singleton<GameSettings>.Instance.AdsForcedRewardableSequence; }
	}

	public int RevardableTime {
		get {
			return revardableTime;
		}
	}

	private bool AdsRemoved {
		get { return Singleton<GameManager>.Instance.AdsRemoved; }
	}
	
	/// <summary>
	/// Checks only the Unity Ads save-me placement, not the zone rotation that IsSaveMeAdsReady
	/// uses.
	/// </summary>
	public bool IsAdsAvailable{
		get{
			return Advertisement.IsReady(UnityAdsZoneSaveMe);
		}
	}

	/// <summary>
	/// Returns the Android id whatever the platform, so the iOS id is never read here.
	/// </summary>
	private string adMobID {
		get {
			return adMobAndroidId;
		}
	}
	#endregion
	#region Initialize
	
	void InitializeConfig(){
		gamesPlayedCounter = 0;
		rewardableSequenceCounter = 0;
	}
	#endregion
	#region Unity Events
	/// <summary>
	/// Order matters: the time gate is initialised first, then a single interstitial is created and
	/// its first request sent.
	/// </summary>
	void Start(){
		GameSettingsLoaded();
		CreateNewInterstitialAd();
		LoadAdMob();
	}
	
	/// <summary>
	/// Reloads after an interstitial closes; CreateNewInterstitialAd does nothing here because the
	/// field is still set, so the same object is reused.
	/// </summary>
	void AdMobInterstitialOnAdClosing(object sender, EventArgs eventArgs){
		CreateNewInterstitialAd();
		LoadAdMob();
	}
	
	/// <summary>
	/// Creates the interstitial at most once, and the closing handler is attached together with it,
	/// so it is subscribed only once.
	/// </summary>
	private void CreateNewInterstitialAd(){
		if(adMobInterstitial == null){
			adMobInterstitial = new InterstitialAd(adMobID);
			adMobInterstitial.AdClosing += AdMobInterstitialOnAdClosing;
		}
	}
	
	/// <summary>
	/// Registers every id in AdMobTestDevices as a test device before the request is built and
	/// sent.
	/// </summary>
	private void LoadAdMob(){
		var builder = new AdRequest.Builder();
		foreach(string device in AdMobTestDevices.devices){
			builder.AddTestDevice(device);
		}
		AdRequest request = builder.Build();
		if(adMobInterstitial != null){
			adMobInterstitial.LoadAd (request);
		}
	}

	#region Event Handlers
	
	/// <summary>
	/// Example: FirstLaunchDelay 60 and a current time of 1000 give NextTimeForAd 1060; the game
	/// gate starts at AdsStartAfterGames.
	/// </summary>
	private void GameSettingsLoaded() {
		NextTimeForAd = GetCurrentTime() + FirstLaunchDelay;
		NextTimeForAdCounter = adsGamesPlayedStartDelay;
		DebugHelper.Log (string.Concat("GameSettingsLoaded :", NextTimeForAd));
	}

	int GetCurrentTime(){
		return TimeUtils.GetTimeStamp();
		
	}
	
	void OnEnable(){
	}
	
	void OnDisable(){
	}
	#endregion
	#endregion
	
	/// <summary>
	/// Only counts games; the ad itself is requested separately through Show.
	/// </summary>
	public void OnGameCompleted () {
		gamesPlayedCounter++;
		
		DebugHelper.Log (string.Concat("OnGameCompleted :", gamesPlayedCounter));
	}

	/// <summary>
	/// Forced ad entry point, doing nothing unless the gate passes. Example: with a sequence of 3
	/// and a counter of 2, 3 &lt;= 3 holds, so this slot tries a rewarded video on the
	/// GameCompleteRewarded placement.
	/// </summary>
	public void Show(string zoneForAd, UnityAdsZone unityAdsZone){
		if(CheckConditionalAfterShow()){
			if(this.adsRewardableSequence != 0 && this.adsRewardableSequence <= this.rewardableSequenceCounter + 1){			
				AdvertisementZone adZone = zones.Find(x => x.name == zoneForAd);
				VideoAds adsType = adZone.FindAdToShow(UnityAdsZone.GameCompleteRewarded);
				// FindAdToShow yields only UnityAds, Vungle or None, so the final else below runs
				// only when neither network is ready.
				if(adsType != VideoAds.None){
					adZone.IncreaseIndex();
				}
				if(adsType == VideoAds.UnityAds){
					ShowRewardableUnityAd(zoneForAd, UnityAdsZone.GameCompleteRewarded);
				} else if(adsType == VideoAds.Vungle) {
					VungleController.Instance.ShowVungleRevardedAd(OnAdsFinish);
				} else {
					ShowNotRewardableAd(zoneForAd, unityAdsZone);
				}
			} else {
				ShowNotRewardableAd(zoneForAd, unityAdsZone);
			}
		}
	}

	/// <summary>
	/// Only a completed rewarded forced ad resets both gates and the sequence counter; an
	/// incomplete one leaves everything as it was.
	/// </summary>
	private void OnAdsFinish(bool isComplete){
		if(isComplete) {
			this.NextTimeForAd = this.GetCurrentTime() + this.CooldownDelay;
			this.NextTimeForAdCounter = this.adsGamesPlayedDelay;
			this.gamesPlayedCounter = 0;
			this.rewardableSequenceCounter = 0;
			SendAnaliticsEvent("Ads:ForcedRewardable:Show");
		} 
	}

	/// <summary>
	/// A skipped Unity Ads result counts as complete because only Failed is treated as not
	/// complete; if the placement isn't ready, nothing is shown and no callback runs.
	/// </summary>
	private void ShowRewardableUnityAd(string zoneForAd, AdsController.UnityAdsZone unityAdsZone){
		string localUnityAdsZone = string.Empty;
		if(unityAdsZone == UnityAdsZone.SaveMe){
			localUnityAdsZone = UnityAdsZoneSaveMe;
		} else if(unityAdsZone == UnityAdsZone.GameComplete){
			localUnityAdsZone = UnityAdsZoneGameComplete;
		} else if(unityAdsZone == UnityAdsZone.GameCompleteRewarded){
			localUnityAdsZone = UnityAdsZoneGameCompleteRewarded;
		}
		if(Advertisement.IsReady(localUnityAdsZone)) {
			Advertisement.Show(localUnityAdsZone, new ShowOptions {
				resultCallback = result => {
					OnAdsFinish(result != ShowResult.Failed);
				}
			});
		}
	}

	/// <summary>
	/// Picks the zone's network for the requested placement, advancing the rotation only when one
	/// is found.
	/// </summary>
	private void ShowNotRewardableAd(string zoneForAd, AdsController.UnityAdsZone unityAdsZone){
		AdvertisementZone adZone = zones.Find(x => x.name == zoneForAd);
		VideoAds adsType = adZone.FindAdToShow(unityAdsZone);
		if(adsType != VideoAds.None){
			adZone.IncreaseIndex();
		}
		if(adsType == VideoAds.UnityAds){
			string localUnityAdsZone = string.Empty;
			if(unityAdsZone == UnityAdsZone.SaveMe){
				localUnityAdsZone = UnityAdsZoneSaveMe;
			} else if(unityAdsZone == UnityAdsZone.GameComplete){
				localUnityAdsZone = UnityAdsZoneGameComplete;
			} else if(unityAdsZone == UnityAdsZone.GameCompleteRewarded){
				localUnityAdsZone = UnityAdsZoneGameCompleteRewarded;
			}
			ShowNotRewardableUnityAds(localUnityAdsZone);
		} else if(adsType == VideoAds.Vungle){
			VungleController.Instance.ShowVungleAd(OnAdsFinishNotRewardable);
		}  else if(adsType == VideoAds.AdMob){
			ShowAdMobs();
		}
	}

	/// <summary>
	/// The isComplete flag is ignored. Any finish, even a failed one, restarts the cooldown, clears
	/// the game count and bumps the sequence counter.
	/// </summary>
	private void OnAdsFinishNotRewardable(bool isComplete){
		this.NextTimeForAd = this.GetCurrentTime() + this.CooldownDelay;
		this.NextTimeForAdCounter = this.adsGamesPlayedDelay;
		this.gamesPlayedCounter = 0;
		this.rewardableSequenceCounter++;
		SendAnaliticsEvent("Ads:NonRewardable:Show");
	}

	/// <summary>
	/// If the placement isn't ready, nothing happens and no counters change.
	/// </summary>
	public void ShowNotRewardableUnityAds(string zoneId){
		if(Advertisement.IsReady(zoneId)) {
			Advertisement.Show(zoneId, new ShowOptions {
				resultCallback = result => {
					OnAdsFinishNotRewardable(result != ShowResult.Failed);
				}
			});
		}
	}

	/// <summary>
	/// Counters are updated as soon as Show is called, not when the ad closes. When no ad is loaded
	/// it only requests a new load, so a later call can show it.
	/// </summary>
	private void ShowAdMobs(){
		if(DeviceUtils.IsNetworkReachable && adMobInterstitial != null){
			if(adMobInterstitial.IsLoaded()){
				adMobInterstitial.Show();
				this.NextTimeForAd = this.GetCurrentTime() + this.CooldownDelay;
				this.NextTimeForAdCounter = this.adsGamesPlayedDelay;
				this.gamesPlayedCounter = 0;
				this.rewardableSequenceCounter++;
			} else {
				CreateNewInterstitialAd();
				LoadAdMob();
			}
		} else {
		}
	}

	/// <summary>
	/// Passes only when ads aren't removed and the device is on a local-area network. After that,
	/// any one of three holds: the time has passed NextTimeForAd, the counter is 0, or games &gt;=
	/// counter. Example: counter 3, 2 games, time not reached gives false; after the third game it
	/// gives true.
	/// </summary>
	private bool CheckConditionalAfterShow(){
		if(!this.AdsRemoved){	
			if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork){						
				DebugHelper.Log (string.Concat("CheckConditionalAfterShow GetCurrentTime:", GetCurrentTime()));
				DebugHelper.Log (string.Concat("CheckConditionalAfterShow NextTimeForAd:", NextTimeForAd));
				DebugHelper.Log (string.Concat("CheckConditionalAfterShow adsGamesPlayedDelay:", adsGamesPlayedDelay));
				DebugHelper.Log (string.Concat("CheckConditionalAfterShow gamesPlayedCounter:", gamesPlayedCounter));
				if( GetCurrentTime() > NextTimeForAd || NextTimeForAdCounter == 0 || (this.NextTimeForAdCounter != 0 && this.gamesPlayedCounter >= this.NextTimeForAdCounter)){					
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Save-me path with no gate. Unity Ads goes through ShowUnityAd and Vungle through the
	/// rewarded callback; with nothing ready, the player gets a popup message instead.
	/// </summary>
	public void ShowRewardableAd(string zoneForAd, AdsController.UnityAdsZone unityAdsZone) {
		AdvertisementZone adZone = zones.Find(x => x.name == zoneForAd);
		VideoAds adsType = adZone.FindAdToShow(unityAdsZone);
		if(adsType != VideoAds.None){
			adZone.IncreaseIndex();
		}
		if(adsType == VideoAds.UnityAds){
			ShowUnityAd(unityAdsZone);
		} else if(adsType == VideoAds.Vungle) {
			VungleController.Instance.ShowVungleRevardedAd(OnAdsFinishRewardableTemp);
		} else {
			PopupStack.Instance.ShowMessage("Video not ready");
		}
	}

	/// <summary>
	/// A null or empty id is only logged; it is still passed on to Advertisement.IsReady.
	/// </summary>
	public bool IsRewardableReady(string zoneId = null){
		if (string.IsNullOrEmpty(zoneId)) {
			DebugHelper.Log("ShowRewardableAd zoneId is null");
		}
		return Advertisement.IsReady(zoneId);
	}

	/// <summary>
	/// Reuses the single trigger component by overwriting its eventName before each trigger; does
	/// nothing when no trigger is assigned.
	/// </summary>
	private void SendAnaliticsEvent(string name){
		if(!string.IsNullOrEmpty(name) && analitEventAds != null){
			analitEventAds.eventName = name;
			analitEventAds.TriggerEvent();
		}
	}
	
	/// <summary>
	/// An enum value outside the three handled cases leaves the placement id as an empty string.
	/// </summary>
	public bool IsUnityAdsReady(AdsController.UnityAdsZone localAdZone){
		string localUnityAdsZone = string.Empty;
		if(localAdZone == UnityAdsZone.SaveMe){
			localUnityAdsZone = UnityAdsZoneSaveMe;
		} else if(localAdZone == UnityAdsZone.GameComplete){
			localUnityAdsZone = UnityAdsZoneGameComplete;
		} else if(localAdZone == UnityAdsZone.GameCompleteRewarded){
			localUnityAdsZone = UnityAdsZoneGameCompleteRewarded;
		}
		return Advertisement.IsReady(localUnityAdsZone);
	}
	
	/// <summary>
	/// Finished closes save-me and stamps revardableTime. Skipped ends the game and stamps the
	/// time. Failed ends the game without a stamp. The optional callback gets true only for
	/// Finished, and analytics fire for every result.
	/// </summary>
	public void ShowUnityAd(UnityAdsZone localAdZone, Action<bool> adShowSucceded = null){	
		string localUnityAdsZone = string.Empty;
		if(localAdZone == UnityAdsZone.SaveMe){
			localUnityAdsZone = UnityAdsZoneSaveMe;
		} else if(localAdZone == UnityAdsZone.GameComplete){
			localUnityAdsZone = UnityAdsZoneGameComplete;
		} else if(localAdZone == UnityAdsZone.GameCompleteRewarded){
			localUnityAdsZone = UnityAdsZoneGameCompleteRewarded;
		}			
		if(Advertisement.IsReady(localUnityAdsZone)) {
			Advertisement.Show(localUnityAdsZone, new ShowOptions {
				resultCallback = result => {
					if(result == ShowResult.Finished){
						Singleton<GameManager>.Instance.CloseSaveMe();
						revardableTime = GetCurrentTime();
					} else if(result == ShowResult.Skipped){
						Singleton<GameManager>.Instance.GameOverAfterSaveMe(false);
						revardableTime = GetCurrentTime();
					} else if(result == ShowResult.Failed){
						Singleton<GameManager>.Instance.GameOverAfterSaveMe(false);
					}
					if(adShowSucceded != null){
						adShowSucceded(result == ShowResult.Finished);
					}
						
					SendAnaliticsEvent("Ads:Rewardable:Show");
				}
			});
		}
	}

	/// <summary>
	/// Vungle counterpart of ShowUnityAd's callback: any incomplete view ends the game, and
	/// revardableTime is stamped in both branches.
	/// </summary>
	private void OnAdsFinishRewardableTemp(bool isComplete){
		if(isComplete){
			Singleton<GameManager>.Instance.CloseSaveMe();
			revardableTime = GetCurrentTime();
		} else{
			Singleton<GameManager>.Instance.GameOverAfterSaveMe(false);
			revardableTime = GetCurrentTime();
		}	
		SendAnaliticsEvent("Ads:Rewardable:Show");
	}

	/// <summary>
	/// Goes through the zone rotation; returns false when the zone is missing or disabled, or when
	/// no network is ready.
	/// </summary>
	public bool IsSaveMeAdsReady() {
		var adZone = zones.Find(x => x.name == zoneForSaveMeAd);		
		if(adZone == null) {
			return false;			
		}
		return adZone.IsVideoAdReady(AdsController.UnityAdsZone.SaveMe);
	}
}
