using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Banner controller.
/// </summary>
public class BannerController : MonoBehaviour {
    static BannerController _instance = null;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static BannerController Instance {
        get {
            if (_instance == null) {
                _instance = (BannerController) FindObjectOfType(typeof (BannerController));
            }
            if (_instance == null) {
                GameObject go = new GameObject();
                _instance = go.AddComponent<BannerController>();
                go.name = typeof (BannerController).ToString();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake () {
        if (_instance == null) 
        { 
            _instance = this;
            DontDestroyOnLoad(gameObject); 
        } else { 
            
            if (this != _instance) 
                Destroy (gameObject); 
        }
    }

    public string adMobIosId;
    public string adMobAndroidId;
   
    BannerView adMobBannerView;
    bool mAdMobBannerLoaded;
    
    /// <summary>
    /// The minimum duration ad mob.
    /// </summary>
    public float minAdMobDuration = 60;

    private string adMobID {
        get {
            return adMobAndroidId;
        }
    }

    bool _adMobVisible;
    bool adMobVisible {
        get {
            return this.adMobBannerView != null && this._adMobVisible;
        }
        set {
            if (this.adMobBannerView != null) {
                this._adMobVisible = value;
                if (this._adMobVisible) {
                    this.adMobBannerView.Show();
                }
                else {
                    this.adMobBannerView.Hide();
                }
            }
            else {
                this._adMobVisible = false;
            }
        }
    }

    static Action<bool> ec;
    
    /// <summary>
    /// The banner state changed action.
    /// </summary>
    public static Action<bool> bannerStateChangedAction = delegate(bool state) {
    };
    
    /// <summary>
    /// The banner zone.
    /// </summary>
    public readonly string bannerZone = "adsBanner";

    void Start() {
        Singleton<GameManager>.Instance.onAdsRemovedChanged += OnAdsRemovedChanged;
        if (!Singleton<GameManager>.Instance.AdsRemoved) {
            Initialize();
            ShowBanner();
        }
    }

    bool mInitialized;
    void Initialize() {

        if (mInitialized) return;
        mInitialized = true;

        adMobBannerView = new BannerView(adMobID, AdSize.SmartBanner, AdPosition.Bottom);
        AdRequest.Builder requestBuilder = new AdRequest.Builder();
        foreach (var device_id in AdMobTestDevices.devices) {
            requestBuilder.AddTestDevice(device_id);
        }
        AdRequest request = requestBuilder.Build();
        adMobBannerView.LoadAd(request);

        adMobBannerView.AdLoaded += OnAdMobAdLoaded;
        adMobBannerView.AdFailedToLoad += OnAdMobAdFailedToLoad;
        adMobBannerView.AdOpened += OnAdMobAdOpened;
        adMobBannerView.AdClosing += OnAdMobAdClosing;
        adMobBannerView.AdClosed += OnAdMobAdClosed;
        adMobBannerView.AdLeftApplication += OnAdMobAdLeftApplication;
    }

    void DestroyBanners() {
        if (!mInitialized) return;
        mInitialized = false;
        adMobVisible = false;
        adMobBannerView.Destroy();
        adMobBannerView = null;
        bannerStateChangedAction(false);
    }

    void DestroyBannersiAd() {
    }

    void OnAdsRemovedChanged() {
        if (Singleton<GameManager>.Instance.AdsRemoved) { DestroyBanners();} else { Initialize(); ShowBanner(); }
    }

    void CreateiAd() {
    }
    
    void OnEnable() {
        Messenger.AddListener("GameOver", GameOver);
    }

    void OnDisable() {
        Messenger.RemoveListener("GameOver", GameOver);
    }

    void GameOver() {
        GameCount++;
    }

    int _gameCount;
    int GameCount {
        get {
            return _gameCount;
        }
        set {
            _gameCount++;
        }
    }

    public void ShowBanner() {
        this.ShowBannerForZone(this.bannerZone);
    }

    /// <summary>
    /// Shows the banner for zone.
    /// </summary>
    /// <returns><c>true</c>, if banner for zone was shown, <c>false</c> otherwise.</returns>
    /// <param name="zoneName">Zone name.</param>
    public bool ShowBannerForZone(string zoneName) {
        
        HideBanner();

        if (Application.internetReachability == NetworkReachability.NotReachable)
            return false;
        
        if (!mInitialized) 
            return false;

        if (Singleton<GameManager>.Instance.AdsRemoved || GameCount < Singleton<GameSettings>.Instance.AdsRotationShowAfterGame) return false;

        AdvertisementZone adZone = AdsController.Instance.zones.Find(x => x.name == zoneName);
        if (adZone == null)
            return false;

        VideoAds result = adZone.ShowBanner();

        return result != VideoAds.None;
    }

    /// <summary>
    /// Hides the banner.
    /// </summary>
    public void HideBanner() {
        if (!mInitialized) return;
        adMobVisible = false;
    }

    /// <summary>
    /// Raises the ad mob ad loaded event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="args">Arguments.</param>
    void OnAdMobAdLoaded(object sender, EventArgs args) {
        DebugHelper.Log("OnAdMobAdLoaded");
        this.mAdMobBannerLoaded = true;
        this.ShowBanner();
    }

    /// <summary>
    /// Raises the ad mob ad failed to load event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="args">Arguments.</param>
    void OnAdMobAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        DebugHelper.Log("OnAdMobAdFailedToLoad");
        this.mAdMobBannerLoaded = false;
        this.ShowBanner();
    }

    /// <summary>
    /// Raises the ad mob ad opened event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="args">Arguments.</param>
    void OnAdMobAdOpened(object sender, EventArgs args) {
        DebugHelper.Log("OnAdMobAdOpened");
    }

    /// <summary>
    /// Raises the ad mob ad closing event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="args">Arguments.</param>
    void OnAdMobAdClosing(object sender, EventArgs args) {
        DebugHelper.Log("OnAdMobAdClosing");
    }

    /// <summary>
    /// Raises the ad mob ad closed event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="args">Arguments.</param>
    void OnAdMobAdClosed(object sender, EventArgs args) {
        DebugHelper.Log("OnAdMobAdClosed");
    }

    /// <summary>
    /// Raises the ad mob ad left application event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="args">Arguments.</param>
    void OnAdMobAdLeftApplication(object sender, EventArgs args) {
        DebugHelper.Log("OnAdMobAdLeftApplication");
    }

    public bool canShowAdMobBanner() {
        return this.mAdMobBannerLoaded;
    }

    public void ShowAdMobBanner() {
        this.adMobVisible = true;
        bannerStateChangedAction(this.adMobVisible);
    }
}
