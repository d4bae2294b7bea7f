/*
 * Inspector-editable timing for view transitions: one overall duration and four curve sets, each
 * with leave, arrive and scale curves plus a gap between animations.
 */
using UnityEngine;

[System.Serializable]
public class SettingsForViewTransition
{
	[System.Serializable]
	public class Curves
	{
		/// <summary>
		/// Each curve defaults to a straight line from 0 to 1, so an untouched setting gives linear
		/// motion.
		/// </summary>
		public AnimationCurve leftCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		public AnimationCurve arrivedCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		public AnimationCurve scaleCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		public float durationBetweenAnimations = 0.1f;
	}

	public float animationDuration = 0.3f;
	public Curves contentSettings = new Curves();
	public Curves headerFallSettings = new Curves();
	public Curves headerWaveSettings = new Curves();
	public Curves mixAnimationSettings = new Curves();
}
