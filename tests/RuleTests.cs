/*
 * Checks game rules against a bare engine world, built either by hand through Fresh and Settings
 * or by the TestWorld fixture. The rules covered are the settings JSON round trip, localization
 * pools, objective timing, ad rotation and interstitial pacing, tap and swipe detection, the
 * packed preference format, culture-free JSON numbers, shop parsing, purchase-failure branches,
 * the cheat phrase and view switching. Static game state that a test changes is reset before use
 * or put back in a finally block, so the order in which tests run does not matter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class RuleTests : IDisposable
{
	/// <summary>
	/// Temporary data folder from the latest Fresh call; it stays null in tests that only use
	/// TestWorld, and then Dispose deletes nothing.
	/// </summary>
	string dir;

	public void Dispose() { if (dir != null) Directory.Delete(dir, true); }

	void Fresh()
	{
		// Clears whatever world an earlier test left, then points preferences at a new empty
		// folder so saved values cannot carry over.
		EngineHost.ResetWorld();
		EngineHost.SetDataPath(dir = Directory.CreateTempSubdirectory("rules").FullName);
		// GetRandom reads gameFailScore to pick a mood pool, so it starts at zero in every test.
		ScoreManager.lastScore = ScoreManager.gameFailScore = 0;
		// The expected phrase strings below are the English ones.
		GameLocalization.CurrentLanguage = "English";
	}

	GameSettings Settings()
	{
		Fresh();
		// A camera tagged MainCamera with a UICamera is made before the GameSettings object, which
		// is returned for the test to drive directly.
		GameObject cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<UICamera>();
		return new GameObject("Settings").AddComponent<GameSettings>();
	}

	/// <summary>
	/// Resources.Load returns null for a missing asset, so a wrong name fails here on .text.
	/// </summary>
	static string Res(string name) { return Resources.Load<TextAsset>(name).text; }

	/// <summary>
	/// Comma join with no spaces, e.g. 5, 10 gives "5,10".
	/// </summary>
	static string J<T>(IEnumerable<T> items) { return string.Join(",", items); }

	/// <summary>
	/// Packs every GameSettingsData field the round trip must keep into one string, so a single
	/// Assert.Equal compares two instances. Objectives, phrases, ad zones and picture refs are
	/// sorted ordinally first, so only their content counts. Levels and moods keep their order,
	/// since that order is checked separately.
	/// </summary>
	static string Sig(GameSettingsData d)
	{
		return string.Join("|",
			J(d.LevelSettings.Select(l => l.breakPointScore + ":" + J(l.objectives.OrderBy(o => o.id, StringComparer.Ordinal)
				.Select(o => o.id + "=" + o.wage + "/" + J(o.objective.controls) + "/" + J(o.phraseKeys))))),
			J(d.GameMoodSettings.Select(m => m.breakPointScore + ":" + J(m.phrases.OrderBy(p => p.ID, StringComparer.Ordinal).Select(p => p.ID + "=" + J(p.phraseID))))),
			J(d.Phrases.Select(p => p.language + "." + p.id + "=" + p.phrase).OrderBy(s => s, StringComparer.Ordinal)),
			J(d.adsZones.OrderBy(z => z.name, StringComparer.Ordinal).Select(z => z.name + z.enabled + J(z.adsList) + "/" + J(z.fallbackOrder))),
			J(d.Objectives.OrderBy(o => o.id, StringComparer.Ordinal).Select(o => o.id + "=" + o.wage)), J(d.Score_Step), d.obj_Step, d.swipeThreshold, d.PhraseCheetGamesCount, J(d.lbl_gameLaunchMessage), J(d.PicPhraseRefs.Select(r => r.phrase_id).OrderBy(s => s)));
	}

	// GameSettingsData: the shipped settings go to JSON and back whole; levels and moods sorted high to low.
	[Fact]
	public void SettingsDataSurvivesJson()
	{
		GameSettingsData a = new GameSettingsData(), b = new GameSettingsData();
		// Both resources are parsed into the same instance in turn, so a holds phrases and
		// defaults together.
		a.FromJson(Res("PhrasesSettings"));
		a.FromJson(Res("DefaultSettings"));
		// b is rebuilt only from a's own encoding, so any field that jsonEncode drops or alters
		// shows up as a Sig mismatch.
		b.FromJson(MiniJSON.jsonEncode(a));
		Assert.Equal(Sig(a), Sig(b));
		Assert.Equal(new[] { 10, 5, 0 }, b.LevelSettings.Select(l => l.breakPointScore));
		Assert.Equal(new[] { 5, 0 }, b.GameMoodSettings.Select(m => m.breakPointScore));
		Assert.Equal(new[] { 5, 10, 15, 20 }, b.Score_Step);
		Assert.Contains(b.Phrases, p => p.language == "English" && p.id == "obj_tap" && p.phrase == "Tap!");
		Assert.Contains(b.Phrases, p => p.language == "Russian" && p.id == "obj_tap");
		AdvertisementZone save = b.adsZones.Single(z => z.name == "adsRewardableSaveMe");
		// The show list and the fallback list are separate and here run in opposite orders.
		Assert.Equal("UnityAds,Vungle/Vungle,UnityAds", J(save.adsList) + "/" + J(save.fallbackOrder));
	}

	// GameLocalization: a mood pool gives each phrase once, then refills from the mood of the last score; objective keys pop.
	[Fact]
	public void MoodPoolsPopAndRefill()
	{
		GameSettings s = Settings();
		// pool is the settings list itself, not a copy, so every draw shrinks
		// s.lbl_gameCompleteMessage.
		List<string> pool = s.lbl_gameCompleteMessage;
		string[] got = { GameLocalization.GetRandom(pool, "lbl_gameCompleteMessage"), GameLocalization.GetRandom(pool, "lbl_gameCompleteMessage") };
		// The two draws come out in random order, hence the sort; after them the mood-0 pool is
		// empty.
		Assert.Equal(new[] { "Not your day, huh?", "Oops. That was quick." }, got.OrderBy(x => x, StringComparer.Ordinal));
		Assert.Empty(pool);
		// With the last fail score at 5, the refill takes the breakpoint-5 mood: it puts in two
		// phrases and draws one, leaving the single phrase checked next.
		ScoreManager.gameFailScore = 5;
		Assert.Contains(GameLocalization.GetRandom(pool, "lbl_gameCompleteMessage"), new[] { "Nice run! Almost a pro.", "Your fingers are on fire!" });
		Assert.Single(s.lbl_gameCompleteMessage);
		GameLocalization.GetRandom(s.lbl_gameLaunchMessage, "lbl_gameLaunchMessage");
		Assert.Equal(2, s.lbl_gameLaunchMessage.Count);
		List<string> keys = new List<string> { "obj_tap", "obj_tap_2" };
		// Each call removes the chosen key and returns its English text, so two calls on two keys
		// empty the list.
		got = new[] { GameLocalization.GetRandomObjectiveAndPop(keys), GameLocalization.GetRandomObjectiveAndPop(keys) };
		Assert.Empty(keys);
		Assert.Equal(new[] { "Poke the screen", "Tap!" }, got.OrderBy(x => x, StringComparer.Ordinal));
	}

	// GameSettings.UpdateTime: only a Score_Step score cuts obj_Step off the objective time; reset clears it.
	[Fact]
	public void ObjectiveTimeShrinksAtScoreSteps()
	{
		GameSettings s = Settings();
		// Of 1, 5, 6 and 10, only 5 and 10 are in Score_Step, so two cuts add up to 0.5, which
		// means 0.25 per cut with these settings.
		foreach (int score in new[] { 1, 5, 6, 10 }) s.UpdateTime(score);
		Assert.Equal(0.5f, s.objectiveTimeReduce);
		s.ResetObjectiveTimeReduce();
		Assert.Equal(0f, s.objectiveTimeReduce);
	}

	// AdvertisementZone: ads in list order, wrapping; one not ready falls back in fallback order; none ready or disabled: None.
	[Fact]
	public void AdZoneRotatesAndFallsBack()
	{
		AdvertisementZone z = Settings().adsZones.Single(x => x.name == "adsForcedGameComplete");
		// One frame is stepped after adding the controller so its start-up code runs before the
		// zone looks for a ready ad.
		new GameObject("Vungle").AddComponent<VungleController>();
		EngineHost.Step();
		AdsController.UnityAdsZone u = AdsController.UnityAdsZone.GameComplete;
		List<VideoAds> seen = new List<VideoAds>();
		// FindAdToShow does not move the index; IncreaseIndex does. The five picks U, V, U, U, V
		// match a three-entry list that wraps after its third entry.
		for (int i = 0; i < 5; i++) { seen.Add(z.FindAdToShow(u)); z.IncreaseIndex(); }
		Assert.Equal(new[] { VideoAds.UnityAds, VideoAds.Vungle, VideoAds.UnityAds, VideoAds.UnityAds, VideoAds.Vungle }, seen);
		try
		{
			// The ready flags are static, so the finally block sets them back to true for later
			// tests.
			Advertisement.hostReady = false;
			Assert.Equal(VideoAds.Vungle, z.FindAdToShow(u));
			Vungle.hostReady = false;
			Assert.Equal(VideoAds.None, z.FindAdToShow(u));
		}
		finally { Advertisement.hostReady = Vungle.hostReady = true; }
		z.enabled = false;
		// A disabled zone reports no ready ad even with both networks ready again.
		Assert.False(z.IsVideoAdReady(u));
	}

	static int AdsShown()
	{
		// Counts log lines that mark a video or interstitial show. The total keeps growing from
		// the last world reset, so each entry in shown below is cumulative.
		return EngineHost.Said.Count(l => l.StartsWith("[UnityAds]") || l.StartsWith("[Vungle]") || l.Contains("interstitial shown"));
	}

	// AdsController: an interstitial is due after AdsStartAfterGames games, then every AdsGamesPlayedCount games or once AdsTimeInterval passed.
	[Fact]
	public void InterstitialFollowsGameAndTimeCounters()
	{
		GameSettings s = Settings();
		new GameObject("GameManager").AddComponent<GameManager>();
		new GameObject("Vungle").AddComponent<VungleController>();
		AdsController ads = new GameObject("Ads").AddComponent<AdsController>();
		EngineHost.Step();
		List<int> shown = new List<int>();
		for (int game = 1; game <= 5; game++)
		{
			// Games 1 to 4 give 0, 1, 1, 1: one show at game 2, then none while neither counter is
			// due. An interval of -1 makes game 5 due at once.
			if (game == 5) s.settingsData.AdsTimeInterval = -1;
			ads.OnGameCompleted();
			ads.Show("adsForcedGameComplete", AdsController.UnityAdsZone.GameComplete);
			// The frame after Show lets the show reach the log before it is counted.
			EngineHost.Step();
			shown.Add(AdsShown());
		}
		// This Show has no OnGameCompleted before it, yet it still raises the total to 3 while the
		// interval stays at -1.
		ads.Show("adsForcedGameComplete", AdsController.UnityAdsZone.GameComplete);
		Assert.Equal(new[] { 0, 1, 1, 1, 2 }, shown);
		Assert.Equal(3, AdsShown());
	}

	// ControlEventsProvider: taps within continuousTapThreshold count up and a pause starts again; a short drag is no swipe.
	[Fact]
	public void TapsCountAndOnlyLongDragSwipes()
	{
		Settings();
		GameObject pad = new GameObject("Pad");
		pad.AddComponent<ControlEventsProvider>();
		List<int> taps = new List<int>();
		int swipes = 0;
		ControlEventsProvider.OnTapNotification tap = c => taps.Add(c);
		ControlEventsProvider.OnSwipeNotification swipe = () => swipes++;
		ControlEventsProvider.onTap += tap;
		ControlEventsProvider.onSwipe += swipe;
		try
		{
			EngineHost.Run(1);
			UICamera.Tap(pad);
			UICamera.Tap(pad);
			EngineHost.Run(0.5f);
			UICamera.Tap(pad);
			// Two quick taps count 1 and 2. After a half-second pause the count restarts at 1, so
			// continuousTapThreshold is below 0.5 s here.
			Assert.Equal(new[] { 1, 2, 1 }, taps);
			UICamera.Drag(pad, new Vector2(10, 0));
			Assert.Equal(0, swipes);
			// The swipe threshold lies between these two drag lengths, 10 and 100.
			UICamera.Drag(pad, new Vector2(0, 100));
			Assert.Equal(1, swipes);
		}
		finally
		{
			// The events are static, so removing the lambdas keeps them from firing in later
			// tests.
			ControlEventsProvider.onTap -= tap;
			ControlEventsProvider.onSwipe -= swipe;
		}
	}

	// UserPrefs: the packed format of saved games and the ads flag stays readable and is written the same way.
	[Fact]
	public void UserPrefsPackingKeepsItsFormat()
	{
		Fresh();
		// A stored string must read back as score 42, and writing score 42 must give the same
		// string, so the format is pinned in both directions.
		PlayerPrefs.SetString("STORED_GAME", "cyp7KjI8OnU=");
		Assert.Equal(42, UserPrefs.GetStoredGame().score);
		UserPrefs.StoreGame(new StoredGameData { score = 42 });
		Assert.Equal("cyp7KjI8OnU=", PlayerPrefs.GetString("STORED_GAME"));
		PlayerPrefs.SetString("UPDATA", "aDFSd2BBdn58ZXZ3MSlnYWZ2bg==");
		GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
		new GameObject("UserPrefs").AddComponent<UserPrefs>();
		// UserPrefs reads UPDATA during its first frame and sets AdsRemoved from it.
		EngineHost.Step();
		Assert.True(gm.AdsRemoved);
		gm.AdsRemoved = false;
		// Clearing the flag and stepping a frame rewrites UPDATA; its exact value pins the written
		// form.
		EngineHost.Step();
		Assert.Equal("bzZVcGdGcXl7YnFwNi5ydXhncWk=", PlayerPrefs.GetString("UPDATA"));
	}

	// MiniJSON: integers decode as boxed int, fractions are written and read with a dot under any culture.
	[Fact]
	public void JsonNumbersIgnoreCulture()
	{
		CultureInfo old = CultureInfo.CurrentCulture;
		// ru-RU writes decimals with a comma, so a culture-dependent encoder would produce ",25".
		CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
		try
		{
			string json = MiniJSON.jsonEncode(new Hashtable { { "i", 7 }, { "f", 0.25f }, { "a", new ArrayList { 3, 1.5 } } });
			Assert.DoesNotContain(",25", json);
			Hashtable h = json.hashtableFromJson();
			// A direct unboxing cast to int passes only if integers decode as boxed int, not long
			// or double.
			Assert.Equal(7, (int)h["i"]);
			Assert.Equal(0.25f, h.GetFloat("f"));
			Assert.Equal(3, (int)((ArrayList)h["a"])[0]);
			Assert.Equal(1.5f, Convert.ToSingle(((ArrayList)h["a"])[1]));
		}
		finally { CultureInfo.CurrentCulture = old; }
	}

	// Product: the shop config parses to the external price item and sku, and survives the inventory cache's JSON.
	[Fact]
	public void ProductsParseAndSurviveTheCache()
	{
		// Re-encoding and parsing again means the checks see only what survives the cache's JSON.
		ProductsCache cache = Res("ShopConfig").toObject<ProductsCache>();
		cache = MiniJSON.jsonEncode(cache).toObject<ProductsCache>();
		Product p = cache.GetBySKU("no_ads");
		Assert.Equal("com.game.noads", p.externalPrice.sku);
		Assert.Equal(0.99f, p.externalPrice.quantity);
		Assert.Equal(new[] { "com.game.noads" }, p.GetItemsSKU());
		Assert.Equal("Remove ads", p.title);
		foreach (string bare in new[] { "{\"s\":\"bundle\"}", "{\"s\":\"bundle\",\"pr\":[{\"ex\":1}]}" })
			Assert.Empty(bare.toObject<Product>().GetItemsSKU());
	}

	// ShopManager: fail -1005 is silent, 7 starts a restore (blocker, inventory query), a fail during it ends the restore; prices come from billing.
	[Fact]
	public void PurchaseFailBranches()
	{
		using TestWorld w = new TestWorld();
		// price_currency fills in once billing answers, so frames run until then.
		Assert.True(w.Until(() => ShopManager.Instance.Find("no_ads").price_currency != null));
		Assert.Equal("0.99 USD", ShopManager.Instance.GetPriceBySku("no_ads"));
		ShopBase shop = ShopManager.Instance.GetComponent<ShopBase>();
		// Clearing the log lets the final check see only alerts raised by the calls below.
		EngineHost.Said.Clear();
		shop.purchaseFailEvent("-1005");
		Assert.False(PopupStack.popupsOpen);
		// A restore opens a blocking popup and logs an inventory query.
		shop.purchaseFailEvent("7");
		Assert.True(PopupStack.popupsOpen);
		Assert.True(TestWorld.Said("[Billing] query inventory"));
		w.Run(1);
		Assert.Null(NativePluginManager.alertButtons);
		// A failure during the restore closes the blocker and raises exactly one error alert.
		shop.purchaseFailEvent("3");
		Assert.False(PopupStack.popupsOpen);
		Assert.Equal(new[] { "[Native] alert: Error | Could not restore purchases. | Ok" }, EngineHost.Said.Where(l => l.StartsWith("[Native] alert")));
	}

	// LoseView: the cheat phrase shows once PhraseCheetGamesCount games in a row scored at most PhraseCheetScore.
	[Fact]
	public void CheatPhraseAfterLowGamesInARow()
	{
		using TestWorld w = new TestWorld();
		UILabel text = w.G.lose.GetComponent<LoseView>().textLbl;
		List<bool> cheat = new List<bool>();
		// Scores 0, 0, 0, 1, 0 give the cheat phrase only at the third zero. The score of 1 breaks
		// the run, so the last zero starts counting again.
		foreach (int score in new[] { 0, 0, 0, 1, 0 })
		{
			ScoreManager.lastScore = score;
			MainViewManager.Instance.OnLose();
			Assert.True(w.At(w.G.lose));
			cheat.Add(text.text == "Are you even trying?");
			MainViewManager.Instance.OnMainMenu();
			Assert.True(w.At(w.G.mainMenu));
		}
		Assert.Equal(new[] { false, false, true, false, false }, cheat);
	}

	// MainViewManager: a switch asked for while another runs is refused.
	[Fact]
	public void NoViewSwitchWhileOneRuns()
	{
		using TestWorld w = new TestWorld();
		MainViewManager m = MainViewManager.Instance;
		m.OnShopView();
		Assert.True(m.IsViewChanging);
		// Both requests come while the shop switch is still running, and both are ignored.
		m.OnSettingsView();
		m.ShowView(w.G.settings);
		Assert.True(w.At(w.G.shop));
		w.Run(1);
		Assert.Equal(w.G.shop, w.G.CurrentView);
		Assert.False(w.G.settings.activeSelf);
		// Once the switch has finished, the same request goes through.
		m.OnSettingsView();
		Assert.True(w.At(w.G.settings));
	}
}
