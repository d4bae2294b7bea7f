/*
 * Serializable, so these references are edited within the owning component's inspector.
 */
using UnityEngine;


//Popups class defined with various components of Game End Screen
[System.Serializable]
public class Popups
{
	public GameObject saveMe, gameEnd, pausePopup, rateUsPopup;
}
