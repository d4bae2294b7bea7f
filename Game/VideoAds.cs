/*
 * Enum listing the video ad providers the game chooses among.
 */
using UnityEngine;

public enum VideoAds {
	None,
	UnityAds,
	Vungle,
	AdMob
}
