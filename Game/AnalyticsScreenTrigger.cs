/*
 * Logs the configured analytics screen to AnaliticsManager each time the object is enabled, if a
 * manager exists.
 */
using UnityEngine;

public class AnalyticsScreenTrigger: MonoBehaviour 
{
	public AnalyticsScreen analyticsScreen = AnalyticsScreen.MENU;
	
	void OnEnable(){  
		if( AnaliticsManager.Instance != null){
			AnaliticsManager.Instance.LogScreen(analyticsScreen);
		}
	}
}
