/*
 * Requests an ad from AdsController on Start, on each later enable and on OnViewEnter, provided
 * showOnStart is set. Rewardable triggers go through ShowRewardableAd, which has no gate; others
 * go through the gated Show.
 */
using UnityEngine;

public class AdvertisementTrigger : MonoBehaviour {
	public string regionId;
	public AdsController.UnityAdsZone unityAdsZone;
	public bool rewardable;
	public string ZoneForAd = string.Empty;
	
	public bool showOnStart = true;
	
	private bool mStarted;
	
	void Start ()
	{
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

	void OnViewEnter(){
		if (showOnStart) {
			ShowAd();
		}
	}

	public void ShowAd(){	
		if(AdsController.Instance != null){
			if(rewardable){
				AdsController.Instance.ShowRewardableAd(ZoneForAd, unityAdsZone);
			} else {
				AdsController.Instance.Show(ZoneForAd, unityAdsZone);
			}
		}
	}
}
