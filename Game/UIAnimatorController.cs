/*
 * Plays the logo's animator states for the intro; the lengths are the states' clip lengths.
 */
using UnityEngine;

public class UIAnimatorController : Singleton<UIAnimatorController>
{
	public float showLogoAnimLength = 1f;
	public float showContentAnimLength = 0.5f;

	private Animator logoAnimator;

	public void ShowLogo(Animator animator)
	{
		logoAnimator = animator;
		logoAnimator.Play("ShowLogo");
	}

	public void ShowContent()
	{
		if (logoAnimator != null)
		{
			logoAnimator.Play("ShowContent");
		}
	}

	public float GetShowLogoAnimLength()
	{
		return showLogoAnimLength;
	}

	public float GetShowContentAnimLength()
	{
		return showContentAnimLength;
	}
}
