// One test per job of the game, played through the start's objects as a player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using static TestWorld;

public class JobTests : IDisposable
{
	readonly TestWorld w = new TestWorld();
	Game G { get { return w.G; } }
	public void Dispose() { w.Dispose(); }

	[Fact] // main menu with start text and first-launch message; a returning launch greets otherwise; defaults stored
	public void Launch()
	{
		Assert.True(w.Shows("Start: " + Phrase("tapToStart")), w.Screen);
		Assert.True(w.Shows("Message: " + Phrase("firstGameLaunch")), w.Screen);
		Assert.True(w.Shows("Version: build " + Version.BuildNumber) && w.Shows(" FPS ("), w.Screen);
		Assert.Contains("\"AdsStartTimeDelay\":60", Pref("gameSettings"));
		w.Launch();
		string message = G.mainMenu.GetComponent<MainMenuView>().text.text;
		Assert.Contains(message, new[] { Phrase("gameLaunch"), Phrase("gameLaunch_2") });
		Assert.True(w.Shows("Start: " + Phrase("tapToStart")));
		UILabel label = new GameObject("Paused").AddComponent<UILabel>();
		label.gameObject.AddComponent<UILabelLocalizator>().gameViewKey = UILabelLocalizator.GameViewKeys.pause;
		EngineHost.Step();
		Assert.Equal(Phrase("pause"), label.text);
	}

	[Fact] // the server's settings replace and are stored; with the server down the stored ones run
	public void SettingsDownload()
	{
		Assert.False(w.SettingsFailed);
		Assert.Equal(4f, Settings.SaveMePopupDuration);
		Assert.Contains("Tap to play again", Pref("gameSettings"));
		ServerDown();
		w.Launch();
		Assert.True(w.SettingsFailed);
		Assert.Equal(4f, Settings.SaveMePopupDuration);
		Assert.Equal(G.lose, w.LoseAt(0));
		Assert.True(w.Shows("Restart: Tap to play again"), w.Screen);
	}

	[Fact] // met objectives raise the score; a wrong action or a timeout ends the game
	public void Play()
	{
		w.Click("Start", false);
		Assert.True(w.At(G.gameView));
		w.PlayTo(3);
		Assert.True(w.Shows("Score: 3"));
		w.Miss();
		Assert.True(w.Until(() => G.CurrentView != G.gameView && !Changing, 5));
		w.Click("Skip");
		Assert.True(w.At(G.lose));
		w.Click("Restart", false);
		Assert.True(w.At(G.gameView) && w.Ready());
		while (w.Asked().Count == 0) w.Meet();
		int score = w.Score;
		w.Run(6f);
		Assert.False(GM.isGameGoing);
		Assert.Equal(score, w.Score);
		Assert.NotEqual(G.gameView, G.CurrentView);
	}

	[Fact] // pause stops the objective, resume goes on; by button and by back key
	public void PauseAndResume()
	{
		w.Click("Start", false);
		Assert.True(w.At(G.gameView) && w.Ready());
		string objective = w.Objective;
		w.Click("Pause");
		Assert.True(w.At(G.pause) && w.Shows("Title: " + Phrase("pause")), w.Screen);
		w.Run(8f);
		Assert.True(GM.isGameGoing && G.CurrentView == G.pause);
		w.Click("Resume", false);
		Assert.True(w.At(G.gameView));
		Assert.Equal(objective, w.Objective);
		w.Meet();
		w.Back();
		Assert.True(w.At(G.pause));
		w.Back();
		Assert.True(w.At(G.gameView));
		w.Meet();
		Assert.Equal(2, w.Score);
	}

	[Fact] // lose shows score, best score and a new record; restart starts a new game
	public void Lose()
	{
		Assert.Equal(G.lose, w.LoseAt(1));
		Assert.True(w.Shows("Title: " + Phrase("newRecord")) && w.Shows("Record: 1"), w.Screen);
		Assert.Equal(1, ScoreManager.bestScore);
		w.Click("Restart", false);
		Assert.True(w.At(G.gameView) && w.Shows("Score: 0"));
		w.Miss();
		Assert.True(w.At(G.rateUs));
		w.Click("Skip");
		Assert.True(w.At(G.lose));
		Assert.True(w.Shows("Score: " + Phrase("score") + " 0") && w.Shows("Best: 1"), w.Screen);
	}

	[Fact] // save-me runs out into lose; a drag plays the rewarded ad and the same game goes on
	public void SaveMe()
	{
		Assert.Equal(G.saveMe, w.LoseAt(2));
		Assert.True(w.At(G.lose));
		Assert.False(Said("[UnityAds]"));
		Assert.Equal(G.saveMe, w.LoseAt(2));
		w.Drag();
		Assert.True(w.At(G.pause), w.Screen);
		Assert.True(Said("[UnityAds] video shown: rewardedVideoZone -> Finished"));
		Assert.True(w.Shows("Message: " + Phrase("pauseAfterSaveMe")), w.Screen);
		w.Click("Resume", false);
		Assert.True(w.At(G.gameView) && GM.isGameGoing);
		Assert.Equal(2, w.Score);
		w.Meet();
		Assert.Equal(3, w.Score);
		bool? finished = null;
		AdsController.Instance.ShowUnityAd(AdsController.UnityAdsZone.SaveMe, r => finished = r);
		w.Run(0.1f);
		Assert.True(finished);
	}

	[Fact] // rate-us runs out into lose; in a new install a drag opens the review page, then lose
	public void RateUs()
	{
		Assert.Equal(G.lose, w.LoseAt(0));
		Assert.Equal(G.rateUs, w.LoseAt(0));
		Assert.True(w.At(G.lose));
		Assert.False(Said("review page"));
		using (TestWorld v = new TestWorld())
		{
			Assert.Equal(v.G.lose, v.LoseAt(0));
			Assert.Equal(v.G.rateUs, v.LoseAt(0));
			v.Drag();
			Assert.True(v.At(v.G.lose));
			Assert.True(Said("[Native] review page: " + NativePluginManager.Instance.androidId));
		}
	}

	[Fact] // back key in menu (exit popup), shop, game, pause, save-me and lose
	public void BackKey()
	{
		w.Back();
		Assert.True(w.Shows("popup: Exit") && w.Shows("Quit the game?"), w.Screen);
		w.Back();
		Assert.False(w.Shows("popup: Exit"));
		w.Click("Shop");
		Assert.True(w.At(G.shop));
		w.Back();
		Assert.True(w.At(G.mainMenu));
		w.Click("Start", false);
		Assert.True(w.At(G.gameView));
		w.Back();
		Assert.True(w.At(G.pause));
		w.Back();
		Assert.True(w.At(G.gameView));
		w.PlayTo(2);
		w.Miss();
		Assert.True(w.At(G.saveMe));
		w.Back();
		Assert.True(w.At(G.lose));
		w.Back();
		Assert.True(w.At(G.mainMenu));
		w.Back();
		w.Click("Yes", false);
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact] // shop: buying answers unpaid with an error alert; restore ends with no item; return
	public void Shop()
	{
		w.Click("Shop");
		Assert.True(w.At(G.shop) && w.Shows("Buy: " + Phrase("shopRemoveAds")), w.Screen);
		w.Click("Buy");
		Assert.True(Said("[Billing] purchase com.game.noads -> failed"));
		Assert.True(Said("[Native] alert: Purchase failed | Could not reach the store."), string.Join("\n", EngineHost.Said));
		Assert.False(w.Shows("popup: Blocker"));
		w.Alert(true);
		w.Click("Restore");
		Assert.True(w.Shows("popup: Blocker"));
		Assert.True(w.Until(() => NativePluginManager.alertButtons != null, 25));
		Assert.True(Said("| There is nothing to restore."));
		Assert.False(w.Shows("popup: Blocker"));
		w.Alert(true);
		w.Click("Return");
		Assert.True(w.At(G.mainMenu));
	}

	[Fact] // a paid purchase validated by the server removes the banner, also after a restart
	public void AdsRemoved()
	{
		GoogleIAB.paidForTests = true;
		Assert.Equal(G.lose, w.LoseAt(0));
		Assert.True(w.Until(() => BannerView.visible, 3));
		w.Click("Shop");
		w.Click("Buy");
		Assert.True(w.Until(() => GM.AdsRemoved, 30));
		Assert.True(Said("[Billing] purchase com.game.noads -> paid"));
		Assert.True(w.Shows("banner: none"));
		w.Run(0.1f); // the next frames store the flag (UserPrefs.Update), as they would before a player quits
		w.Launch();
		Assert.True(GM.AdsRemoved);
		Assert.Equal(G.rateUs, w.LoseAt(0));
		w.Click("Skip");
		Assert.True(w.At(G.lose));
		w.Run(2f);
		Assert.True(w.Shows("banner: none"));
		Assert.False(Said("[AdMob]"));
	}

	[Fact] // settings: the language switch changes the texts; sound and music switches are kept and obeyed
	public void SettingsScreen()
	{
		Assert.True(G.music.musicSource.isPlaying);
		w.Click("Settings");
		Assert.True(w.At(G.settings) && w.Shows("Language: English") && w.Shows("Sounds: Sounds"), w.Screen);
		w.Click("Language");
		Assert.True(w.Shows("Language: Русский") && w.Shows("Sounds: Звуки"), w.Screen);
		w.Click("Sounds");
		w.Click("Music");
		Assert.False(G.music.musicSource.isPlaying);
		w.Click("Return");
		Assert.Equal(G.lose, w.LoseAt(1));
		w.Run(3f);
		Assert.Null(G.music.soundSource.lastClip);
		w.Launch();
		Assert.False(G.music.musicSource.isPlaying);
		Assert.True(w.Shows("Start: " + Phrase("tapToStart")) && !w.Shows("Tap to start"), w.Screen);
		w.Click("Settings");
		Assert.True(w.Shows("SoundsState: off") && w.Shows("MusicState: off") && w.Shows("Language: Русский"), w.Screen);
		w.Click("Sounds");
		w.Click("Return");
		Assert.Equal(G.rateUs, w.LoseAt(0));
		w.Drag();
		Assert.Same(G.music.dragSound, G.music.soundSource.lastClip);
	}

	[Fact] // share writes a PNG of the card and hands subject, text and link to the share sheet; the picture follows the phrase
	public void Share()
	{
		Assert.Equal(G.lose, w.LoseAt(0));
		string phrase = G.lose.GetComponent<LoseView>().textLbl.text;
		w.Click("Share");
		string png = Path.Combine(w.Dir, "dontscrewupgame.png");
		string line = EngineHost.Said.LastOrDefault(l => l.StartsWith("[Native] share: "));
		Assert.Equal("[Native] share: " + Phrase("share_title") + " | \"" + phrase + "\" " + string.Format(Phrase("share_message"), 0) + " "
			+ Settings.LinkShareAndroid + " | " + Settings.LinkShareAndroid + " | file://" + png, line);
		Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(png).Take(4).ToArray());
		string key = Settings.Phrases.First(p => p.phrase == phrase).id;
		PicPhraseRef pic = Settings.PicPhraseRefs.Find(r => r.phrase_id == key);
		Assert.True(pic != null, key);
		Assert.True(pic.picture_ids.Contains(G.shareContent.mainSprite.mainTexture.name), key + ": " + G.shareContent.mainSprite.mainTexture.name);
	}

	[Fact] // banner after the first game, interstitial from the zone's first network when the game counter is reached
	public void Ads()
	{
		Assert.True(w.Shows("banner: none"));
		Assert.Equal(G.lose, w.LoseAt(0));
		w.Run(1f);
		Assert.True(w.Shows("banner: shown") && Said("[AdMob] banner shown"));
		Assert.False(Said("video shown"));
		Assert.Equal(G.rateUs, w.LoseAt(0));
		w.Click("Skip");
		Assert.True(w.At(G.lose));
		Assert.True(w.Until(() => Said("[UnityAds] video shown: defaultZone"), 3));
		EngineHost.Said.Clear();
		Assert.Equal(G.lose, w.LoseAt(0));
		w.Run(2f);
		Assert.False(Said("video shown"));
	}

	[Fact] // screen and design events, the score report, leaderboard and achievements UIs
	public void AnalyticsAndSocial()
	{
		Assert.Contains("design Screen:MENU", GameAnalytics.Events);
		GameAnalytics.Events.Clear();
		Assert.Equal(G.lose, w.LoseAt(0));
		Assert.Contains("design Screen:GAME", GameAnalytics.Events);
		Assert.Contains("design Screen:LOSE", GameAnalytics.Events);
		Assert.True(Said("[PlayGames] score 0 -> best_score") && Said("[PlayGames] achievement GameOver 1"));
		w.Click("Leaderboard");
		Assert.True(Said("[PlayGames] leaderboard UI"));
		w.Click("Achievements");
		Assert.True(Said("[PlayGames] achievements UI"));
		w.Click("Shop");
		Assert.Contains("design Shop:Open", GameAnalytics.Events);
		Assert.Contains("design Screen:SHOP", GameAnalytics.Events);
		AnaliticsManager.Instance.LogEvent("Lose", new Dictionary<string, string> { { "phrase", "goodGame" }, { "mood", "calm" }, { "score", "3" } });
		Assert.Equal("design Lose::calm:score 3", GameAnalytics.Events.Last());
	}

	[Fact] // a message popup's timer runs out into its callback; yes and cancel; the blocker holds the back key
	public void Popups()
	{
		bool timedOut = false, yes = false, no = false, hidden = false;
		PopupStack.Instance.ShowMessage("Time is short");
		ConfirmPopup p = TopPopup();
		p.Lifetime = 2f;
		p.onTimeOut = () => timedOut = true;
		Assert.True(w.Shows("Text: Time is short"));
		w.Run(1f);
		Assert.False(timedOut);
		w.Run(1.5f);
		Assert.True(timedOut && !PopupStack.popupsOpen && !w.Shows("Time is short"));
		PopupStack.Instance.ShowMessage("Time is up");
		TopPopup().Lifetime = 1f;
		TopPopup().onCancel = () => no = true;
		w.Run(1.5f);
		Assert.True(no && !PopupStack.popupsOpen && !w.Shows("Time is up"));
		no = false;
		PopupStack.Instance.ShowMessage("Sure?");
		TopPopup().onChoice1 = () => yes = true;
		w.Click("Yes");
		Assert.True(yes && !PopupStack.popupsOpen);
		w.Back();
		TopPopup().onCancel = () => no = true;
		w.Click("No");
		Assert.True(no && !PopupStack.popupsOpen && !EngineHost.QuitRequested);
		PopupStack.Instance.ShowBlocker();
		w.Back();
		Assert.True(w.Shows("popup: Blocker") && G.Button("Start") == null);
		Messenger.AddListener("HideBlocker", () => hidden = true);
		PopupStack.Instance.HideBlocker();
		w.Run(0.1f);
		Assert.True(hidden && !w.Shows("popup: Blocker") && G.Button("Start") != null);
	}

	static ConfirmPopup TopPopup() { return Game.TopPopup().GetComponent<ConfirmPopup>(); }

	[Fact] // a stored game survives a restart and clears; bad stored protected data reads as empty
	public void StoredGame()
	{
		Assert.False(UserPrefs.HasStoredGame());
		UserPrefs.StoreGame(new StoredGameData { score = 7, movesMade = 3, timeLeft = 1.5f, linesBurned = 2, tiles = new List<Hashtable> { new Hashtable { { "c", 4 } } } });
		Assert.DoesNotContain("\"s\"", Pref("STORED_GAME"));
		w.Launch();
		Assert.True(UserPrefs.HasStoredGame());
		StoredGameData stored = UserPrefs.GetStoredGame();
		Assert.Equal("7 3 1.5 2 4", stored.score + " " + stored.movesMade + " " + stored.timeLeft + " " + stored.linesBurned + " " + stored.tiles[0]["c"]);
		UserPrefs.ClearStoredGame();
		Assert.False(UserPrefs.HasStoredGame());
		Assert.Equal(0, UserPrefs.GetStoredGame().score);
		PlayerPrefs.SetString("UPDATA", "not stored data");
		PlayerPrefs.Save();
		w.Launch();
		Assert.False(GameManager.Instance.AdsRemoved);
	}
}
