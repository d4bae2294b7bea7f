// The game's objects, built in code as the editor laid them out in the scene, and what its screen shows.
using System;
using System.Collections.Generic;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// GameWorld.Build fills these references. CurrentView and the touch helpers read the live NGUI
/// objects under root each time they are called, so their results follow whatever is active at that
/// moment.
/// </summary>
public class Game
{
	public GameObject root, camera, allAfterLoad, touchArea, exitPopup;
	public MainViewManager views;
	public GameObject mainMenu, gameView, lose, pause, saveMe, rateUs, shop, settings;
	public PopupStack popups;
	public Footer footer;
	public ShareContent shareContent;
	public MusicController music;
	/// <summary>
	/// Maps the save-me and rate-us views to their drag handles; DragHandle fills it during the
	/// build.
	/// </summary>
	public readonly Dictionary<GameObject, GameObject> dragHandles = new Dictionary<GameObject, GameObject>();

	public GameObject CurrentView { get { return views.GetCurrentView(); } }

	// Where a touch lands in the current view: the game's touch area, the save-me and rate-us
	// drag handles, else the view's main button.
	public GameObject TouchTarget()
	{
		GameObject v = CurrentView, h;
		if (v == null) return null;
		if (v == gameView) return touchArea;
		if (dragHandles.TryGetValue(v, out h)) return h;
		// Views with no named button, such as shop or settings, pass an empty name, and no built
		// button has an empty name, so these give null.
		UIButton b = Button(v == mainMenu ? "Start" : v == lose ? "Restart" : v == pause ? "Resume" : "");
		return b != null ? b.gameObject : null;
	}

	// A player can touch what is shown, and only the top popup while one is open.
	public bool Touchable(GameObject go)
	{
		Transform top = TopPopup();
		// Under walks up from the object through its parents, so while a popup is active only
		// objects inside that popup pass.
		return go != null && go.activeInHierarchy && (top == null || Under(go.transform, top));
	}

	public static Transform TopPopup()
	{
		// Scans only the stack's direct children and keeps the last active one with a Popup, so a
		// later sibling counts as higher; PopupStack's own list is not consulted.
		Transform s = PopupStack.Instance.transform, top = null;
		for (int i = 0; i < s.childCount; i++)
			if (s.GetChild(i).gameObject.activeSelf && s.GetChild(i).GetComponent<Popup>() != null) top = s.GetChild(i);
		return top;
	}

	public UIButton Button(string name)
	{
		UIButton found = null;
		// Walk skips inactive branches. The name match ignores case and the (Clone) suffix, and
		// when several touchable buttons share a name the last one in depth-first order wins.
		foreach (Transform t in Walk(root.transform))
		{
			UIButton b = t.GetComponent<UIButton>();
			if (b != null && string.Equals(Name(t.gameObject), name, StringComparison.OrdinalIgnoreCase) && Touchable(t.gameObject)) found = b;
		}
		return found;
	}

	public string Screen()
	{
		StringBuilder s = new StringBuilder();
		GameObject v = CurrentView;
		s.Append("screen: ").Append(v != null ? v.name : "-").Append('\n');
		// The current view's labels come first, then the overlays under allAfterLoad, then each
		// open popup.
		if (v != null) Describe(v.transform, s);
		Describe(allAfterLoad.transform, s);
		// Only direct children of the stack count as popups; objects nested deeper are described
		// inside their popup.
		foreach (Transform p in Walk(popups.transform))
			if (p.parent == popups.transform && p.GetComponent<Popup>() != null)
			{
				s.Append("popup: ").Append(Name(p.gameObject)).Append('\n');
				Describe(p, s);
			}
		List<string> touchable = new List<string>();
		// A button is listed when Touchable passes and it lies under the popup stack or the
		// current view; while a popup is open, Touchable already limits this to that popup.
		foreach (Transform t in Walk(root.transform))
			if (t.GetComponent<UIButton>() != null && Touchable(t.gameObject) && (Under(t, popups.transform) || (v != null && Under(t, v.transform))))
				touchable.Add(Name(t.gameObject));
		if (touchable.Count > 0) s.Append("buttons: ").Append(string.Join(", ", touchable)).Append('\n');
		if (NativePluginManager.alertButtons != null) s.Append("alert open: ").Append(string.Join(", ", NativePluginManager.alertButtons)).Append('\n');
		return s.Append("banner: ").Append(BannerView.visible ? "shown" : "none").ToString();
	}

	static void Describe(Transform t, StringBuilder s)
	{
		foreach (Transform c in Walk(t))
		{
			UILabel l = c.GetComponent<UILabel>();
			// Disabled labels and empty labels are skipped.
			if (l != null && l.enabled && l.text.Length > 0) s.Append("  ").Append(Name(c.gameObject)).Append(": ").Append(l.text).Append('\n');
			UITexture x = c.GetComponent<UITexture>();
			// A picture is shown by its texture name, or by its size such as 16x16 when the name
			// is empty.
			if (x != null && x.mainTexture != null) s.Append("  ").Append(Name(c.gameObject)).Append(": picture ").Append(x.mainTexture.name.Length > 0 ? x.mainTexture.name : x.mainTexture.width + "x" + x.mainTexture.height).Append('\n');
			UIProgressBar p = c.GetComponent<UIProgressBar>();
			// Progress is printed as a rounded percentage, for example a value of 0.456 gives 46%.
			if (p != null) s.Append("  ").Append(Name(c.gameObject)).Append(": ").Append(Mathf.RoundToInt(p.value * 100)).Append("%\n");
		}
	}

	// The object and its descendants that are active.
	public static IEnumerable<Transform> Walk(Transform t)
	{
		// activeSelf is checked at every level, so an active child under an inactive parent is
		// never reached.
		if (!t.gameObject.activeSelf) yield break;
		yield return t;
		for (int i = 0; i < t.childCount; i++)
			foreach (Transform c in Walk(t.GetChild(i))) yield return c;
	}

	static bool Under(Transform t, Transform parent)
	{
		// An object counts as under itself.
		for (; t != null; t = t.parent) if (t == parent) return true;
		return false;
	}

	/// <summary>
	/// Strips the suffix Unity's Instantiate adds, so copies made from a template match the
	/// template's name.
	/// </summary>
	public static string Name(GameObject go) { return go.name.Replace("(Clone)", ""); }
}

/// <summary>
/// Builds the whole scene in code and returns a Game holding references to its parts; the helpers
/// below create children, buttons, labels and templates.
/// </summary>
public static class GameWorld
{
	// Builds the scene with its root inactive, sets the fields, then activates it: the managers
	// wake first, MainViewManager disabled (it wakes but waits), then the views, which take their
	// Start in one frame before MainViewManager is enabled and hides them.
	public static Game Build()
	{
		Game g = new Game();
		GameObject root = g.root = new GameObject("UI Root");
		// While the root is inactive, components added beneath it get no Awake or OnEnable, so
		// every field can be set before any of them runs.
		root.SetActive(false);
		root.AddComponent<UIRoot>();
		GameObject cam = g.camera = Child(root, "Camera");
		// The MainCamera tag is what Camera.main looks up.
		cam.tag = "MainCamera";
		cam.layer = LayerMask.NameToLayer("NGUI");
		cam.AddComponent<Camera>();
		cam.AddComponent<UICamera>();

		// Each manager gets its own child object named after its type; once the root is active,
		// Singleton's FindObjectOfType lookup returns these objects instead of creating new ones.
		Add<GameSettings>(root).animationSettings = new SettingsForViewTransition();
		Add<NetworkController>(root);
		GameManager gm = Add<GameManager>(root);
		MusicController music = g.music = Add<MusicController>(root);
		// Two AudioSources share one object: soundSource plays effects and musicSource holds the
		// music clip.
		music.soundSource = music.gameObject.AddComponent<AudioSource>();
		music.musicSource = music.gameObject.AddComponent<AudioSource>();
		// Clip builds each clip from its name alone.
		music.musicSource.clip = Clip("music");
		music.newRecord = Clip("newRecord");
		music.failSound = Clip("fail");
		music.dragSound = Clip("drag");
		Add<UserPrefs>(root);
		ShopManager shopManager = Add<ShopManager>(root);
		// The shop reads its setup from the ShopConfig text asset in Resources.
		shopManager.config = Resources.Load<TextAsset>("ShopConfig");
		// Analytics triggers are components on their owner's object and carry only an event name
		// (see Event).
		shopManager.analitEventPreNoAds = Event(shopManager.gameObject, "Shop:NoAds:Purchase");
		shopManager.analitEventConfirmNoAds = Event(shopManager.gameObject, "Shop:NoAds:Confirm");
		AdsController ads = Add<AdsController>(root);
		ads.zoneForGameCompleteAd = "adsForcedGameComplete";
		ads.analitEventAds = Event(ads.gameObject, "Ads");
		ads.gameObject.AddComponent<ChartboostTrigger>();
		Add<BannerController>(root);
		Add<VungleController>(root);
		Add<RateUsManager>(root);
		Add<UIAnimatorController>(root);
		Add<AnaliticsManager>(root).gameObject.AddComponent<GameAnalyticsManager>();
		Add<SocialManager>(root).gameObject.AddComponent<FacebookController>();
		CrossController cross = Add<CrossController>(root);
		// The cross gets exactly two line sprites, each on its own child.
		cross.crossLinesUiSprites = new[] { Child(cross.gameObject, "Line1").AddComponent<UISprite>(), Child(cross.gameObject, "Line2").AddComponent<UISprite>() };

		PopupStack popups = g.popups = Add<PopupStack>(root);
		// The message template has no cancel button, and its null text becomes an empty label;
		// ShowMessage sets the text on each copy.
		popups.messagePopup = Confirm("Message", null, false);
		// Prefab objects start inactive and have no parent, so these templates stay outside root
		// and are never reached by Walk.
		popups.blockerPopup = Prefab("Blocker");
		popups.blockerPopup.AddComponent<BlockerPopup>();
		GameObject share = popups.sharePopup = Prefab("SharePopup");
		SharePopup sharePopup = SharePicture(share);
		// freeToClose lets ClosePopupManual close the share popup through the back button.
		sharePopup.freeToClose = sharePopup.useEffectClose = true;
		// The click acts on whichever popup is on top at that moment (see Popup).
		Button(share, "Close", () => Popup<SharePopup>().OnClickEvent());
		g.exitPopup = Confirm("Exit", "Quit the game?", true);
		// The scene's exit button also ends the application.
		EventDelegate.Add(Find(g.exitPopup, "Yes").GetComponent<UIButton>().onClick, Application.Quit);
		// The back button controller sits on the stack object and is given the exit popup.
		popups.gameObject.AddComponent<BackButtonController>().exitGameObjectPopup = g.exitPopup;

		// The share card is its own child with its own Camera, holding the labels, picture and
		// store buttons that a shared card shows.
		ShareContent card = g.shareContent = Child(root, "ShareCard").AddComponent<ShareContent>();
		card.camera = card.gameObject.AddComponent<Camera>();
		card.titleLabel = Label(card.gameObject, "Title");
		card.fraseLabel = Label(card.gameObject, "Phrase");
		card.bottomLabel = Label(card.gameObject, "Bottom");
		card.linkLabel = Label(card.gameObject, "Link");
		card.mainSprite = Child(card.gameObject, "Picture").AddComponent<UITexture>();
		card.googleButton = Child(card.gameObject, "GooglePlay");
		card.appleButton = Child(card.gameObject, "AppStore");
		// White is the only card color offered.
		card.colors = new List<Color> { Color.white };

		GameObject viewsRoot = Child(root, "Views");
		MainViewManager mvm = g.views = viewsRoot.AddComponent<MainViewManager>();
		// Kept disabled until after EngineHost.Step near the end of Build.
		mvm.enabled = false;
		// c receives each view's Content object through View's out parameter and is reused view
		// after view.
		GameObject c;

		MainMenuView menu = View<MainMenuView>(viewsRoot, "MainMenu", AnalyticsScreen.MENU, out c);
		GameObject logo = Child(c, "Logo");
		logo.AddComponent<UITexture>();
		logo.AddComponent<LogoLocalization>().textureName = "logo";
		menu.text = Label(c, "Message");
		// Label(Button(...), name) puts the label inside the button as its text; the same pattern
		// is used below.
		menu.play = Label(Button(c, "Start", menu.OnStart), "Start");
		// Once it starts, this label shows the localized tapToStart entry.
		menu.play.gameObject.AddComponent<UILabelLocalizator>().gameViewKey = UILabelLocalizator.GameViewKeys.tapToStart;
		Button(c, "Settings", mvm.OnSettingsView);
		FooterButtons(g, c);
		menu.gameObject.AddComponent<AdvertisementBannerTrigger>();

		GameView game = View<GameView>(viewsRoot, "Game", AnalyticsScreen.GAME, out c);
		gm.scoreLabel = Label(c, "Score");
		gm.objectiveLabel = Label(c, "Objective");
		// TouchTarget returns this area whenever the game view is current.
		g.touchArea = Child(c, "TouchArea");
		g.touchArea.AddComponent<UIWidget>();
		g.touchArea.AddComponent<ControlEventsProvider>();
		Button(c, "Pause", game.OnPause);

		LoseView lose = View<LoseView>(viewsRoot, "Lose", AnalyticsScreen.LOSE, out c);
		// The text group FadeAnimation indexes: phrase, share button, score, share picture.
		GameObject texts = Child(c, "Texts");
		ElementAnimation fade = texts.AddComponent<ElementAnimation>();
		fade.type = AnimationType.fadeAnimation;
		fade.nativeView = lose.gameObject;
		lose.textLbl = Label(texts, "Phrase");
		// The lambda reads g.footer only when clicked, because the footer is created a few lines
		// below.
		lose.shareButtonGameObject = Button(texts, "Share", () => g.footer.OnShareContent());
		lose.shareButtonGameObject.AddComponent<UISprite>();
		lose.shareTextLabel = Label(lose.shareButtonGameObject, "Share");
		GameObject score = Child(texts, "Score");
		score.AddComponent<UIWidget>();
		lose.scorePart = Child(score, "ScorePart");
		lose.score = Label(lose.scorePart, "Score");
		lose.bestScore = Label(lose.scorePart, "Best");
		lose.newRecordPart = Child(score, "NewRecordPart");
		lose.newRecordTextLbl = Label(lose.newRecordPart, "Title");
		lose.newRecordLbl = Label(lose.newRecordPart, "Record");
		lose.newRecordPart.AddComponent<BestScoreSoundReseiver>();
		GameObject picture = Child(texts, "Picture");
		// The lose view's share picture starts hidden.
		picture.SetActive(false);
		SharePicture(picture);
		lose.restartButtonGameObject = Button(c, "Restart", lose.OnRestart);
		lose.tapToRestart = Label(lose.restartButtonGameObject, "Restart");
		Footer footer = g.footer = Child(c, "Footer").AddComponent<Footer>();
		footer.loseView = lose;
		footer.shareContent = card;
		footer.shareContentGameObject = picture;
		footer.analitEventShare = Event(footer.gameObject, "Share");
		footer.analitEventShareRateUs = Event(footer.gameObject, "Share:RateUs");
		footer.analitEventSharePhrase = Event(footer.gameObject, "Share:Phrase");
		footer.shopOpenAdvertisementTrigger = Event(footer.gameObject, "Shop:Open");
		// The lose footer gets the same four footer buttons as the main menu.
		FooterButtons(g, footer.gameObject);
		AdvertisementTrigger interstitial = lose.advertismentTrigger = lose.gameObject.AddComponent<AdvertisementTrigger>();
		interstitial.ZoneForAd = "adsForcedGameComplete";
		interstitial.unityAdsZone = AdsController.UnityAdsZone.GameComplete;
		interstitial.showOnStart = false;
		lose.gameObject.AddComponent<AdvertisementBannerTrigger>();

		PauseView pause = View<PauseView>(viewsRoot, "Pause", AnalyticsScreen.PAUSE, out c);
		pause.pause = Label(c, "Title");
		pause.scoreLbl = Label(c, "Score");
		pause.textPause = Label(c, "Message");
		// The Resume button returns to the previous view, and its label is stored in the field
		// named restart.
		pause.restart = Label(Button(c, "Resume", pause.ToPreviousView), "Resume");

		SaveMeView save = View<SaveMeView>(viewsRoot, "SaveMe", AnalyticsScreen.SAVE_ME, out c);
		save.scoreLabel = Label(c, "Score");
		save.saveMeMessage = Label(c, "Message");
		save.progressBar = Child(c, "Progress").AddComponent<UIProgressBar>();
		GameObject handle = DragHandle(g, save.gameObject, c);
		save.saveMeCommand = Label(handle, "Handle");
		UIEventTrigger drag = handle.GetComponent<UIEventTrigger>();
		EventDelegate.Add(drag.onDragStart, () => save.OnDragStart(handle));
		EventDelegate.Add(drag.onDragEnd, () => save.OnDragEnd(handle));
		save.cross = Child(c, "Cross");
		save.cross.AddComponent<UISprite>();
		GameObject stamp = Child(c, "Stamp");
		save.animatorStamp = stamp.AddComponent<Animator>();
		save.labelFail = Label(stamp, "Fail");
		// Only the pause button's Transform is kept.
		save.pauseButton = Button(c, "Pause", save.OnPause).transform;
		Button(c, "Skip", save.Click);
		save.analitEventTriggerShow = Event(save.gameObject, "SaveMe:Show");
		save.analitEventTriggerClick = Event(save.gameObject, "SaveMe:Click");

		RateUsView rate = View<RateUsView>(viewsRoot, "RateUs", AnalyticsScreen.RATE_US, out c);
		rate.scoreLbl = Label(c, "Score");
		rate.rateUsMeassege = Label(c, "Message");
		rate.progressBar = Child(c, "Progress").AddComponent<UIProgressBar>();
		handle = DragHandle(g, rate.gameObject, c);
		rate.rateUsCommand = Label(handle, "Handle");
		drag = handle.GetComponent<UIEventTrigger>();
		// The rate-us drag events call its methods directly, without passing the handle.
		EventDelegate.Add(drag.onDragStart, rate.DragStart);
		EventDelegate.Add(drag.onDragEnd, rate.DragEnd);
		rate.cross = Child(c, "Cross");
		rate.cross.AddComponent<UISprite>();
		Button(c, "Pause", rate.OnPause);
		Button(c, "Skip", rate.Click);
		rate.analiticsRateUsOpen = Event(rate.gameObject, "RateUs:Open");
		rate.analiticsRateUsClick = Event(rate.gameObject, "RateUs:Click");

		ShopView shop = View<ShopView>(viewsRoot, "Shop", AnalyticsScreen.SHOP, out c);
		shop.removeAdsLabel = Label(Button(c, "Buy", shop.OnPurchaseNoAds), "Buy");
		shop.restorePurchasesLabel = Label(Button(c, "Restore", shop.OnRestoreNoAds), "Restore");
		shop.returnButtonLabel = Label(Button(c, "Return", shop.ToPreviouseView), "Return");
		shop.restoreAnaliticsEventTrigger = Event(shop.gameObject, "Shop:Restore");

		SettingsView settings = View<SettingsView>(viewsRoot, "Settings", AnalyticsScreen.SETTINGS, out c);
		settings.returnButtonLabel = Label(Button(c, "Return", settings.ToPreviouseView), "Return");
		settings.languageLabel = Label(Button(c, "Language", settings.OnLanguageButtonClicked), "Language");
		// The switches: a button each, with a state mark standing in for the check sprite.
		UILabel soundState = null, musicState = null;
		// soundState is assigned on a later line, but the lambda reads it only on click, by which
		// time it is set; each click flips the stored flag and rewrites the mark.
		GameObject sounds = Button(c, "Sounds", () => { SoundExtensions.IsSoundsOn = !SoundExtensions.IsSoundsOn; soundState.text = OnOff(SoundExtensions.IsSoundsOn); });
		settings.soundsLabel = Label(sounds, "Sounds");
		soundState = Label(sounds, "SoundsState", OnOff(SoundExtensions.IsSoundsOn));
		// After flipping the flag, the lambda calls PlayMusic on the music source again.
		GameObject musicSwitch = Button(c, "Music", () => { SoundExtensions.IsMusicOn = !SoundExtensions.IsMusicOn; musicState.text = OnOff(SoundExtensions.IsMusicOn); music.musicSource.PlayMusic(); });
		settings.musicLabel = Label(musicSwitch, "Music");
		musicState = Label(musicSwitch, "MusicState", OnOff(SoundExtensions.IsMusicOn));

		// The same view objects are given to MainViewManager and kept on Game; the main menu is
		// also the default view.
		mvm.mainMenuView = mvm.defaultView = g.mainMenu = menu.gameObject;
		mvm.gameView = g.gameView = game.gameObject;
		mvm.loseView = g.lose = lose.gameObject;
		mvm.pauseView = g.pause = pause.gameObject;
		mvm.saveMe = g.saveMe = save.gameObject;
		mvm.rateUs = g.rateUs = rate.gameObject;
		mvm.shopView = g.shop = shop.gameObject;
		mvm.settingsView = g.settings = settings.gameObject;

		GameObject after = mvm.allAfterLoad = g.allAfterLoad = Child(root, "AllAfterLoad");
		// allAfterLoad starts inactive; MainViewManager holds a reference to it.
		after.SetActive(false);
		Label(after, "FPS").gameObject.AddComponent<FPSLabel>();
		Label(after, "Version", "build ").gameObject.AddComponent<BuildVersion>();
		GameObject block = Child(after, "BannerBlock");
		// The banner block carries a 2D collider next to BannerAdBlockCollider.
		block.AddComponent<BoxCollider2D>();
		block.AddComponent<BannerAdBlockCollider>();

		// Activating the root wakes everything added so far; View built each view inactive, so the
		// views wake only on the next line.
		root.SetActive(true);
		foreach (GameObject v in new[] { g.mainMenu, g.gameView, g.lose, g.pause, g.saveMe, g.rateUs, g.shop, g.settings }) v.SetActive(true);
		EngineHost.Step();
		mvm.enabled = true;
		// The share card's pictures, named as the settings' picture ids.
		foreach (PicPhraseRef r in Singleton<GameSettings>.Instance.PicPhraseRefs)
			foreach (string id in r.picture_ids)
				if (!card.textures.Exists(t => t.name == id)) card.textures.Add(Texture(id));
		// Each picture id gets one texture even when several phrases share it; if no ids exist,
		// one texture named default is added so the card always has a picture.
		if (card.textures.Count == 0) card.textures.Add(Texture("default"));
		return g;
	}

	/// <summary>
	/// Every view is an inactive panel with a Content child carrying the content animation, plus an
	/// analytics screen trigger. T goes on the view object itself, so its Awake waits until Build
	/// activates it.
	/// </summary>
	static T View<T>(GameObject parent, string name, AnalyticsScreen screen, out GameObject content) where T : BaseView
	{
		GameObject go = Child(parent, name);
		go.SetActive(false);
		go.AddComponent<UIPanel>();
		content = Child(go, "Content");
		content.AddComponent<UIWidget>();
		ElementAnimation a = content.AddComponent<ElementAnimation>();
		a.type = AnimationType.contentAnimation;
		a.nativeView = go;
		go.AddComponent<AnalyticsScreenTrigger>().analyticsScreen = screen;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The lambdas read g.footer when clicked, so the main menu can wire them before the lose view
	/// creates the footer.
	/// </summary>
	static void FooterButtons(Game g, GameObject parent)
	{
		Button(parent, "Rate", () => g.footer.OnRateUs());
		Button(parent, "Shop", () => g.footer.OnShopView());
		Button(parent, "Leaderboard", () => g.footer.OnShowLeaderBoard());
		Button(parent, "Achievements", () => g.footer.OnAchievements());
	}

	/// <summary>
	/// Calling this again for the same view replaces the registered handle.
	/// </summary>
	static GameObject DragHandle(Game g, GameObject view, GameObject parent)
	{
		GameObject handle = Child(parent, "Handle");
		handle.AddComponent<UIWidget>();
		handle.AddComponent<UIEventTrigger>();
		g.dragHandles[view] = handle;
		return handle;
	}

	/// <summary>
	/// The same picture setup serves both the share popup and the lose view's share picture.
	/// </summary>
	static SharePopup SharePicture(GameObject go)
	{
		SharePopup p = go.AddComponent<SharePopup>();
		p.texturePopup = Child(go, "Image").AddComponent<UITexture>();
		p.animationPopup = go.AddComponent<Animator>();
		return p;
	}

	// A message popup; its buttons are icons (ConfirmPopup.Awake shows the icon buttons).
	static GameObject Confirm(string name, string text, bool cancel)
	{
		GameObject go = Prefab(name);
		ConfirmPopup p = go.AddComponent<ConfirmPopup>();
		p.freeToClose = true;
		p.lblTitle = Label(go, "Title");
		// text may be null; Label stores it as an empty string.
		p.lblText = Label(go, "Text", text);
		p.buttonYesIcon = Button(go, "Yes", () => Popup<ConfirmPopup>().SM_OnYes());
		if (cancel) p.buttonCancelIcon = Button(go, "No", () => Popup<ConfirmPopup>().SM_OnCancel());
		return go;
	}

	// A popup's buttons act on their own popup, the one on top (only it can be touched).
	static T Popup<T>() where T : Component
	{
		// Needs an active popup: with none, TopPopup returns null and this call throws.
		return Game.TopPopup().GetComponent<T>();
	}

	static GameObject Prefab(string name)
	{
		// New objects start active, so this one is switched off at once, leaving an inactive
		// template with no parent.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	static T Add<T>(GameObject parent) where T : Component
	{
		// For example, Add<PopupStack> makes a child called PopupStack under the parent.
		return Child(parent, typeof(T).Name).AddComponent<T>();
	}

	static GameObject Find(GameObject parent, string name)
	{
		// Looks only at direct children, inactive ones included, and returns the first exact name
		// match, or null.
		for (int i = 0; i < parent.transform.childCount; i++)
			if (parent.transform.GetChild(i).name == name) return parent.transform.GetChild(i).gameObject;
		return null;
	}

	static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel l = Child(parent, name).AddComponent<UILabel>();
		l.text = text ?? "";
		return l;
	}

	static GameObject Button(GameObject parent, string name, EventDelegate.Callback onClick)
	{
		GameObject go = Child(parent, name);
		// Game.Button later finds this button by its object's name.
		EventDelegate.Add(go.AddComponent<UIButton>().onClick, onClick);
		return go;
	}

	static AnaliticsEventTrigger Event(GameObject go, string name)
	{
		// Several triggers can sit on one object, told apart only by eventName.
		AnaliticsEventTrigger e = go.AddComponent<AnaliticsEventTrigger>();
		e.eventName = name;
		return e;
	}

	static AudioClip Clip(string name) { return new AudioClip(name); }

	static Texture2D Texture(string name)
	{
		// Each texture is a 16 by 16 RGB image without mipmaps, named so lookups by picture id
		// match it.
		Texture2D t = new Texture2D(16, 16, TextureFormat.RGB24, false);
		t.name = name;
		return t;
	}

	static string OnOff(bool on) { return on ? "on" : "off"; }
}
