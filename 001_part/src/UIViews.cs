/*
 * Enums listing the UI views, animation kinds and video ad providers the game chooses among.
 */
using UnityEngine;

public enum UIViewEnum {
	Main,
	Game,
	Lose,
	Pause,
	Save,
	Rate,
	Shop,
	Settings
}

public enum AnimationType
{
	headerWaveAnimation,
	headerFallAnimation,
	contentAnimation,
	footerAnimation,
	fadeAnimation,
	logoAnimation,
	mainContentAnimation,
	moveAnimation
}

public enum VideoAds {
	None,
	UnityAds,
	Vungle,
	AdMob
}
