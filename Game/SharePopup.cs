/*
 * Plays the popup's Enter animation once the share image is ready. In Texture lose view mode it
 * waits on ShareContent.onScreenShotAction; otherwise it plays at once.
 */
using UnityEngine;

public class SharePopup : Popup
{
	public UITexture texturePopup;
	public Animator animationPopup;

	public static bool animationStarted = false;

	public void SetTexture(Texture2D texture)
	{
		texturePopup.mainTexture = texture;
	}

	private void OnEnable()
	{
		animationStarted = false;
		if (Singleton<GameSettings>.Instance.loseViewType == GameSettings.LoseViewType.Texture) {
			ShareContent.onScreenShotAction += OnScreenShotAction;
		} else {
			OnScreenShotAction ();
		}
	}

	private void OnScreenShotAction()
	{
		animationStarted = true;
		if(animationPopup != null)
		{
			animationPopup.Play ("Enter");
		}

		// Resetting the shared static action to a no-op unsubscribes this popup, so later captures
		// cannot replay Enter.
		ShareContent.onScreenShotAction = delegate() {
			return; 
		};
	}

	public void OnDisable()
	{
		animationStarted = false;
		ShareContent.onScreenShotAction = delegate() {
			return; 
		};
	}

	public void OnClickEvent()
	{
		SM_ClosePopup ();
	}

	public void OnClickGooglePlayButton()
	{
	}

	public void OnClickApplePlayButton()
	{
	}
}
