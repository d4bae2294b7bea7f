/*
 * Holds one named ad zone from the settings: an ordered list of networks, rotated by an index,
 * plus a fallback order. FindAdToShow and FindBannerToShow check the network at adsList[index]. If
 * it can't serve, they scan fallbackOrder for the first one that can. The index moves on through
 * IncreaseIndex or after ShowVideoAd and ShowBannerAd. Names map to VideoAds by exact enum name,
 * and unknown names count as None.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections;

public class AdvertisementZone : JsonInterface{
	public string name;
	public bool enabled = true;
	public List<string> adsList;
	public List<string> fallbackOrder;
	
	/// <summary>
	/// Position in adsList. It may run past the end and is wrapped to 0 on the next read; it is not
	/// written by ToJsonObject.
	/// </summary>
	private int index;

	public VideoAds ShowAd(AdsController.UnityAdsZone localAdZone, Action<bool> adShowSucceded = null){
		if(!enabled) return VideoAds.None;
		VideoAds adToShow = FindAdToShow(localAdZone);
		ShowVideoAd(adToShow, localAdZone, adShowSucceded);
		return adToShow;
	}

	public VideoAds ShowBanner(){
		if(!enabled) return VideoAds.None;
		VideoAds bannerToShow = FindBannerToShow();
		ShowBannerAd(bannerToShow);
		return bannerToShow;
	}

	public bool IsVideoAdReady(AdsController.UnityAdsZone localAdZone){
		if(!enabled) return false;
		VideoAds videoAd = FindAdToShow(localAdZone);
		return videoAd == VideoAds.None ? false : true;
	}

	/// <summary>
	/// Example: with 2 entries and index 2, the index resets to 0 and adsList[0] is returned; an
	/// empty list gives None.
	/// </summary>
	private VideoAds GetCurrentVideoAds(){
		if(adsList.Count > 0){
			if(index < adsList.Count){
				return ParseStringToEnum(adsList[index]);
			}  
			index = 0;
			return ParseStringToEnum(adsList[0]);
		}
		return VideoAds.None;
	}

	/// <summary>
	/// The index advances even when the chosen network wasn't ready and nothing was shown.
	/// </summary>
	public void ShowVideoAd(VideoAds VideoAd, AdsController.UnityAdsZone localAdZone, Action<bool> adShowSucceded = null){
		if(VideoAd == VideoAds.UnityAds){
			if(AdsController.Instance.IsUnityAdsReady(localAdZone)){
				AdsController.Instance.ShowUnityAd(localAdZone, adShowSucceded);
			}
		} else if(VideoAd == VideoAds.Vungle){
			if(VungleController.Instance.isVungleAvailable()){
				VungleController.Instance.ShowVungleRevardedAd(adShowSucceded);
			}
		}
		index++;
	}

	public void ShowBannerAd(VideoAds BannerAd){
		if(BannerAd == VideoAds.AdMob){
			BannerController.Instance.ShowAdMobBanner();
		}
		index++;
	}
	
	public void IncreaseIndex(){
		index++;
	}

	public VideoAds FindAdToShow(AdsController.UnityAdsZone localAdZone){
		if(!enabled) return VideoAds.None;
		VideoAds current = GetCurrentVideoAds();
		if(IsAdReady(current, localAdZone)){
			return current;
		}
		return GetCurrentfallbackVideoAd(localAdZone);
	}	

	public VideoAds FindBannerToShow(){
		if(!enabled) return VideoAds.None;
		VideoAds current = GetCurrentVideoAds();
		if(IsBannerReady(current)){
			return current;
		}
		return GetCurrentfallbackBanner();
	}

	/// <summary>
	/// Only Unity Ads and Vungle can count as ready; &amp;&amp; binds tighter than ||, so each
	/// network is paired with its own readiness check.
	/// </summary>
	private bool IsAdReady(VideoAds VideoAd, AdsController.UnityAdsZone localAdZone){
		if(VideoAd == VideoAds.UnityAds && AdsController.Instance.IsUnityAdsReady(localAdZone) || 
		   VideoAd == VideoAds.Vungle && VungleController.Instance.isVungleAvailable()) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only AdMob can count as a banner, and only when BannerController reports it can show one.
	/// </summary>
	private bool IsBannerReady(VideoAds VideoAd){
		if(VideoAd == VideoAds.AdMob){
			if(BannerController.Instance.canShowAdMobBanner()){
				return true;
			}
		}	
		return false;
	}

	/// <summary>
	/// Ignores the rotation index; the first ready entry in list order wins.
	/// </summary>
	public VideoAds GetCurrentfallbackVideoAd(AdsController.UnityAdsZone localAdZone){
		foreach(var element in fallbackOrder){
			VideoAds ad = ParseStringToEnum(element);
			if(IsAdReady(ad, localAdZone)){
				return ad;
			}
		}
		return VideoAds.None;
	}

	public VideoAds GetCurrentfallbackBanner(){
		foreach(var element in fallbackOrder){
			VideoAds ad = ParseStringToEnum(element);
			if(IsBannerReady(ad)){
				return ad;
			}
		}
		return VideoAds.None;
	}

	private VideoAds ParseStringToEnum(string nameAd){
		if(string.IsNullOrEmpty(nameAd)){
			return VideoAds.None;
		}
		// Enum.IsDefined matches names case-sensitively, so "Vungle" parses but "vungle" becomes
		// None.
		if(System.Enum.IsDefined(typeof(VideoAds), nameAd)){
			return (VideoAds)System.Enum.Parse(typeof(VideoAds), nameAd);
		} else {
			return VideoAds.None;
		}
	}

	public override void ToJsonObject(Hashtable json) {
		json["enabled"] = enabled;
		json["adsList"] = adsList;
		json["fallbackOrder"] = fallbackOrder;
	}
	
	/// <summary>
	/// Missing keys leave current values in place; a list element that isn't a string makes Cast
	/// throw InvalidCastException.
	/// </summary>
	public override void FromJson(Hashtable json) {
		if(json.Contains("enabled")){
			enabled = json.GetBoolean("enabled");
		}
		if(json.Contains("adsList")){
			adsList = ((ArrayList)json["adsList"]).Cast<string>().ToList();
		}
		if(json.Contains("fallbackOrder")){
			fallbackOrder = ((ArrayList)json["fallbackOrder"]).Cast<string>().ToList();
		}

	}
}
