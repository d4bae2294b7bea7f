/*
 * Wraps the Vungle SDK. It initialises it with per-platform app ids in Awake, subscribes to its
 * events while enabled, and plays plain or incentivized ads. Each show stores one completion
 * callback, which the ad-finished event calls with whether the view completed and then clears. A
 * second show before the first finishes replaces the stored callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class VungleController : MonoBehaviour {

	#region Variables
	private static VungleController _instance = null;
	/// <summary>
	/// At most one pending callback; set by the show methods and cleared when an ad finishes.
	/// </summary>
	private Action<bool> isVungleCompleted;
	
	public string androidVungle = "YOUR_VUNGLE_ANDROID_APP_ID";
	public string iosVungle = "YOUR_VUNGLE_IOS_APP_ID";
	public string windowsVungle = "YOUR_VUNGLE_WINDOWS_APP_ID";
	
	public static VungleController Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(VungleController)) as VungleController;
			}
			return _instance;
		}
	}
	#endregion

	#region Unity Events
	/// <summary>
	/// Duplicates are not destroyed here, and every instance that wakes calls Vungle.init.
	/// </summary>
	void Awake(){
		if (_instance == null) {
			_instance = this;
		}
		InitializeVungle();
	}
	
	/// <summary>
	/// Subscribes on enable and unsubscribes on disable, so handlers don't stay attached to the
	/// SDK's static events.
	/// </summary>
	void OnEnable() {
		VungleEnable();
	}

	void OnDisable(){
		VungleDisable();
	}

	#endregion

	#region Initialize
	private void InitializeVungle(){
		Vungle.init(androidVungle, iosVungle, windowsVungle);
	}
	
	private void VungleEnable() {
		Vungle.onAdStartedEvent += VungleOnOnAdStartedEvent;
		Vungle.onAdFinishedEvent += VungleOnOnAdFinishedEvent;
		Vungle.adPlayableEvent += VungleOnAdPlayableEvent;
	}
	
	private void VungleDisable() {
		Vungle.onAdStartedEvent -= VungleOnOnAdStartedEvent;
		Vungle.onAdFinishedEvent -= VungleOnOnAdFinishedEvent;
		Vungle.adPlayableEvent -= VungleOnAdPlayableEvent;
	}
	#endregion

	public bool isVungleAvailable()
	{
		return Vungle.isAdvertAvailable();
	}

	/// <summary>
	/// When no ad is available, the callback is never stored, so callers such as AdsController's
	/// completion handlers never run.
	/// </summary>
	public void ShowVungleAd(Action<bool> isAdShow = null)
	{
		if (isVungleAvailable()) {
			Dictionary<string, object> options = new Dictionary<string, object>();
			options["matchVideo"] = true;
			options["autoRotate"] = false;
			Vungle.playAdWithOptions(options);
			isVungleCompleted = isAdShow;
		} else {
			Debug.Log("Vungle is not available");
		}
	}

	/// <summary>
	/// Same as ShowVungleAd but with the incentivized option set, and the callback is stored before
	/// play starts.
	/// </summary>
	public void ShowVungleRevardedAd(Action<bool> isAdShow = null)
	{
		if (isVungleAvailable()) {
			Dictionary<string, object> options = new Dictionary<string, object>();
			options["matchVideo"] = true;
			options["autoRotate"] = false;
			options["incentivized"] = true;
			isVungleCompleted = isAdShow;
			Vungle.playAdWithOptions(options);
		} else {
			Debug.Log("Vungle is not available");
		}
	}
	

	#region Callback memthods
	void VungleOnAdPlayableEvent(bool b){
		Debug.Log("VungleOnAdPlayableEvent" + b );
	}
	
	/// <summary>
	/// Clearing after the call keeps a later ad from invoking a stale callback.
	/// </summary>
	void VungleOnOnAdFinishedEvent(AdFinishedEventArgs adFinishedEventArgs){
		if(isVungleCompleted != null){
			isVungleCompleted (adFinishedEventArgs.IsCompletedView);
		}
		isVungleCompleted = null;
		Debug.Log("VungleOnOnAdFinishedEvent" + adFinishedEventArgs.IsCompletedView);
	}

	void VungleOnOnAdStartedEvent(){
		Debug.Log("VungleOnOnAdStartedEvent" );
	}

	void VungleOnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			Vungle.onPause();
		}
		else {
			Vungle.onResume();
		}
	}

	/// <summary>
	/// Unity's pause hook, forwarded so the SDK pauses and resumes with the app.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		VungleOnApplicationPause(pauseStatus);
	}
	#endregion

}
