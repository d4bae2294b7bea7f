// Stand-in for the ad SDK of namespace GoogleMobileAds.Api (BannerView, InterstitialAd) as the game calls it.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public void AddTestDevice(string deviceId) { }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class BannerView
	{
		public static bool hostLoaded = true;           // host: whether a banner request fills
		/// <summary>
		/// Shared by all banners, so while one is visible, Show on another does nothing; real
		/// banners show and hide one by one.
		/// </summary>
		public static bool visible;                     // host reads it: is a banner on screen

		readonly AdPosition position;
#pragma warning disable CS0067 // raised by nothing in this stand-in
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
#pragma warning restore CS0067

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.position = position; }

		public void LoadAd(AdRequest request)
		{
			EngineHost.Later(() => {
				if (hostLoaded) AdLoaded?.Invoke(this, EventArgs.Empty);
				else AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
			});
		}

		public void Show()
		{
			if (visible) return;
			visible = true;
			EngineHost.Say("[AdMob] banner shown (" + position.ToString().ToLowerInvariant() + ")");
		}

		public void Hide()
		{
			if (!visible) return;
			visible = false;
			EngineHost.Say("[AdMob] banner hidden");
		}

		/// <summary>
		/// Destroy only hides the banner here, unlike the real SDK, which also releases it.
		/// </summary>
		public void Destroy() { Hide(); }
	}

	public class InterstitialAd
	{
		public static bool hostLoaded = true;           // host: whether an interstitial request fills

		bool loaded;
		public event EventHandler<EventArgs> AdClosing;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) { EngineHost.Later(() => loaded = hostLoaded); }

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			EngineHost.Say("[AdMob] interstitial shown");
			EngineHost.Later(() => {
				EngineHost.Say("[AdMob] interstitial closed");
				AdClosing?.Invoke(this, EventArgs.Empty);
			});
		}
	}
}
