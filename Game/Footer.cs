/*
 * Backs the lose screen's footer buttons: sharing the best score with a screenshot, rating, shop,
 * achievements and leaderboard. ShareContent captures the screenshot and reports back through its
 * complete event. The title, message, path and texture it returns are cached, so later presses
 * reuse them instead of capturing again. The cache is cleared on disable, and a "Lose" message
 * makes the next capture request a fresh picture. ShowShareContent only previews the picture,
 * while ShareBestScore goes on to the native share dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Footer : UpdateOnEnableBeahaviour
{
	public ShareContent shareContent;
	public GameObject shareContentGameObject;
	public LoseView loseView;
	public AnaliticsEventTrigger analitEventShare;
	public AnaliticsEventTrigger analitEventShareRateUs;
	public AnaliticsEventTrigger analitEventSharePhrase;
	public AnaliticsEventTrigger shopOpenAdvertisementTrigger;

	private string titleS;
	private string messageS;
	private string destinationS;
	private Texture2D textureTexture2D;

	private float delay
	{
		get
		{
			return GameSettings.Instance.DelayBeforeShare;
		}
	}

	/// <summary>
	/// Passed to TakeScreenShot to ask for a fresh picture; cleared after each capture request and
	/// set again when a "Lose" message arrives.
	/// </summary>
	private bool updateSharePic = true;

	public void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy, so these handlers stay registered while
		// the footer is disabled.
		FadeAnimation.showShareContentAction += ShowShareContent;
		Messenger.AddListener("Lose", OnLoseHandler);
	}

	private void OnLoseHandler()
	{
		updateSharePic = true;
	}

	public void OnDestroy()
	{
		FadeAnimation.showShareContentAction -= ShowShareContent;
		Messenger.RemoveListener("Lose", OnLoseHandler);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Dropping the cached share data here forces the next share to capture a new screenshot.
		ClearRef();
	}

	public void ShowShareContent()
	{
		if(loseView == null){return;}
		string _title = string.Empty;
		string _message = string.Empty;
		// Random phrases from GameSettings are used only when both the title and message lists are
		// non-empty; otherwise fixed localization keys are used. Either way the message quotes the
		// lose view's text and fills {0} with the best score.
		if(GameSettings.Instance.lbl_shareTitle.Count != 0 && GameSettings.Instance.lbl_shareMessage.Count != 0)
		{
			_title = GameLocalization.GetRandom(GameSettings.Instance.lbl_shareTitle, "lbl_shareTitle");
			_message = "\"" + loseView.textLbl.text + "\" " + string.Format(GameLocalization.GetRandom(GameSettings.Instance.lbl_shareMessage, "lbl_shareMessage"), ScoreManager.bestScore);
		}
		else 
		{
			_title = Localization.Get("lbl_share_title");
			_message = "\"" + loseView.textLbl.text + "\" " + string.Format(Localization.Get("lbl_share_message"), ScoreManager.bestScore);
		}
		
		// With no cached texture a capture is requested, and the handler detaches itself when
		// complete fires; otherwise the cached values are passed straight to it.
		if(textureTexture2D == null)
		{
			shareContent.complete += ShowShareFoto;
			shareContent.TakeScreenShot(_title, _message, loseView.textLbl.text, updateSharePic);
			updateSharePic = false;
		}
		else 
		{
			ShowShareFoto(ref titleS, messageS, ref destinationS, textureTexture2D);
		}
	}

	/// <summary>
	/// Completion handler for the preview path: it caches the results, unsubscribes itself so one
	/// capture gives one preview, and shows the share object at local position (0,200,0).
	/// </summary>
	private void ShowShareFoto(ref string title, string message, ref string destination, Texture2D texture)
	{
		titleS = title;
		messageS = message;
		destinationS = destination;
		textureTexture2D = texture;
		shareContent.complete -= ShowShareFoto;
		if(shareContentGameObject != null)
		{
			SharePopup sharePopup = shareContentGameObject.GetComponent<SharePopup>();
			if(sharePopup != null)
			{
				sharePopup.SetTexture(texture);
			}
			shareContentGameObject.transform.localPosition = new Vector3(0,200,0);
			shareContentGameObject.SetActive(true);
		}
	}
    
	/// <summary>
	/// Counts one share toward the AP13 achievement parameter even when ShareBestScore returns
	/// early because a share is already running.
	/// </summary>
	public void OnShareContent()
	{
		if(GameSettings.Instance.lbl_shareTitle.Count != 0 && GameSettings.Instance.lbl_shareMessage.Count != 0)
		{
			ShareBestScore(GameLocalization.GetRandom(GameSettings.Instance.lbl_shareTitle, "lbl_shareTitle"), "\"" + loseView.textLbl.text + "\" " + string.Format(GameLocalization.GetRandom(GameSettings.Instance.lbl_shareMessage, "lbl_shareMessage"), ScoreManager.bestScore));
		}
		else 
		{
			ShareBestScore(Localization.Get("lbl_share_title"), "\"" + loseView.textLbl.text + "\" " + string.Format(Localization.Get("lbl_share_message"), ScoreManager.bestScore));
		}
		AchievementsManager.Instance.IncrementParameterValue(AchievementParameters.AP13_ShareCount, 1);
	}
    
	public void OnRateUs()
	{
		NativePluginManager.OpenReviewPage(NativePluginManager.Instance.androidId);
		if(analitEventShareRateUs != null)
		{
			analitEventShareRateUs.TriggerEvent();
		}
	}

	public void OnShopView()
	{
		if(shopOpenAdvertisementTrigger != null)
		{
			shopOpenAdvertisementTrigger.TriggerEvent();
		}
		MainViewManager.Instance.OnShopView();
	}

	public void OnAchievements()
	{
		LeaderBoardsManager.Instance.OnShowAchivementsUI();
	}

	public void OnShowLeaderBoard()
	{
		LeaderBoardsManager.Instance.OnShowLeaderBoard(UnityEngine.SocialPlatforms.TimeScope.AllTime);
	}

	public void ShareBestScore(string title, string message)
	{
		// Ignores the press while ShareContent reports a share in progress, so no second capture
		// or dialog starts.
		if(shareContent.ShareStarted)
		{
			return;
		}
		if(analitEventShare != null)
		{
			analitEventShare.TriggerEvent();
		}
		if(textureTexture2D == null)
		{
			shareContent.complete += ShareFoto;
			shareContent.TakeScreenShot(title, message, loseView.textLbl.text, updateSharePic);
			updateSharePic = false;
		}
		else 
		{
			ShareFoto(ref titleS, messageS, ref destinationS, textureTexture2D);
		}
	}

	/// <summary>
	/// Completion handler for the sharing path. After caching and unsubscribing, the Texture lose
	/// view type shares at once; other types first open a share popup showing the texture and wait
	/// DelayBeforeShare.
	/// </summary>
	private void ShareFoto(ref string title, string message, ref string destination, Texture2D texture)
	{
		titleS = title;
		messageS = message;
		destinationS = destination;
		textureTexture2D = texture;
		shareContent.complete -= ShareFoto;
		if(GameSettings.Instance.loseViewType == GameSettings.LoseViewType.Texture)
		{
			StartCoroutine(WaitAndClose(title, message, destination, 0));
		}
		else 
		{
			GameObject popup = NGUITools.AddChild(PopupStack.Instance.gameObject, PopupStack.Instance.sharePopup);
			SharePopup sharePopup = popup.GetComponent<SharePopup>();
			if(sharePopup != null)
			{
				sharePopup.SetTexture(texture);
			}
			PopupStack.Instance.OpenPopupWithEffectBuble(popup);
			StartCoroutine(WaitAndClose(title, message, destination, delay));
		}
	}

	private IEnumerator WaitAndClose(string title, string message, string destination, float delay = 1)
	{
		yield return new WaitForSeconds(delay);
		if(analitEventSharePhrase != null)
		{
			// The analytics event name is rebuilt on each share from the current CustomTitle
			// parameter value.
			analitEventSharePhrase.eventName = "Share:Phrase:" + AnaliticsManager.Instance.parameterProcessor.GetParameterValue(AnaliticsParameters.CustomTitle);
			analitEventSharePhrase.TriggerEvent();
		}
		ShareComplete(ref title, message, ref destination);
	}

	private void ShareComplete(ref string title, string message, ref string destination)
	{
		DebugHelper.Log("Share foto succeded");
		string androidLink = GameSettings.Instance.LinkShareAndroid;
		message = message + " " + androidLink;
		destination = "file://" + destination;
		Dictionary<string, string> meta = new Dictionary<string, string>();
		meta.Add("android.intent.extra.SUBJECT", title);
		meta.Add("android.intent.extra.TEXT", message);
		NativePluginManager.ShowShareDialog(string.Empty, string.Empty, androidLink, destination, meta);
	}

	private void ClearRef()
	{
		titleS = string.Empty;
		messageS = string.Empty;
		destinationS = string.Empty;
		textureTexture2D = null;
	}
}
