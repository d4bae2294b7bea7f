/*
 * Shows a banner through BannerController after a delay equal to the configured animation
 * duration. It runs on Start and again on every later enable while showOnStart is set. mStarted
 * keeps OnEnable from running before Start has read the delay.
 */
using UnityEngine;
using System.Collections;

public class AdvertisementBannerTrigger : MonoBehaviour {
	private float delay;
	private bool mStarted;
	public bool showOnStart = true;
	
	void Start ()
	{
		delay = Singleton<GameSettings>.Instance.animationSettings.animationDuration;
		mStarted = true;
		if (showOnStart) {
			ShowAd();
		}
	}

	void OnEnable()
	{
		if (mStarted && showOnStart)
		{
			ShowAd();
		}
	}

	public void ShowAd(){
		StartCoroutine(ShowAdCoroutine());
	}

	private IEnumerator ShowAdCoroutine(){
		yield return new WaitForSeconds(delay);
		BannerController.Instance.ShowBanner();
	}
}
