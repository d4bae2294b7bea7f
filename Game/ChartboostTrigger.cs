/*
 * Requests a Chartboost interstitial on Start and on each later enable; isStart stops OnEnable
 * from calling before Start has run.
 */
using UnityEngine;

public class ChartboostTrigger : MonoBehaviour {

	bool isStart;
	
	void Start(){
		isStart = true;
		ChartboostManager.Instance.ShowInterstitial();
	}

	void OnEnable() {	
		if(isStart){
			ChartboostManager.Instance.ShowInterstitial();
		}
	}
}
