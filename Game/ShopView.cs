/*
 * Shop screen for buying ad removal and restoring purchases. Each enable subscribes to
 * GameManager's onAdsRemovedChanged and the HideBlocker message, and fills the labels with random
 * localized texts. OnDisable removes both subscriptions, so handlers do not pile up across visits.
 * Purchase and restore reach ShopManager only when the device reports a network; otherwise a
 * native alert is shown.
 */
using UnityEngine;

public class ShopView : BaseView 
{
	public UILabel removeAdsLabel;
	public UILabel restorePurchasesLabel;
	public UILabel returnButtonLabel;

	public AnaliticsEventTrigger restoreAnaliticsEventTrigger;
	
	protected override void OnEnable()
	{
		Singleton<GameManager>.Instance.onAdsRemovedChanged += OnAdsRemovedChanged;
		
		base.OnEnable();

		Messenger.AddListener("HideBlocker", DisableSpinner);

		removeAdsLabel.text = GameLocalization.GetRandom(
			Singleton<GameSettings>.Instance.lbl_shopRemoveAds);
		restorePurchasesLabel.text = GameLocalization.GetRandom(
			Singleton<GameSettings>.Instance.lbl_shopRestorePurchase);
		returnButtonLabel.text = GameLocalization.GetRandom(
			Singleton<GameSettings>.Instance.lbl_shopReturnMessage);
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		// The instance is checked before unsubscribing, so disabling still works when GameManager
		// is no longer available.
		if (Singleton<GameManager>.Instance != null)
		{
			Singleton<GameManager>.Instance.onAdsRemovedChanged -= OnAdsRemovedChanged;
		}

		Messenger.RemoveListener("HideBlocker", DisableSpinner);

	}

	private void OnAdsRemovedChanged()
	{
		
	}
	
	private void DisableSpinner()
	{
		
	}
	
	protected override void Start()
	{
		base.Start();
	}	
	
	/// <summary>
	/// Same back navigation as the settings screen, ignored while a view switch is running.
	/// </summary>
	public void ToPreviouseView()
	{
		if (MainViewManager.Instance.IsViewChanging)
		{
			return;
		}

		if (MainViewManager.Instance.GetPreviuosView() != null
			&& MainViewManager.Instance.GetPreviuosView() == MainViewManager.Instance.loseView)
		{
			MainViewManager.Instance.SwitchViewWithTweenAlpha(MainViewManager.Instance.loseView);
		}
		else
		{
			MainViewManager.Instance.SwitchViewWithTweenAlpha(
				MainViewManager.Instance.GetPreviuosView());
		}
	}	
	
	public void OnPurchaseNoAds()
	{
		// Only NotReachable blocks the request; any other reachability passes the product id
		// no_ads to ShopManager.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			NativePluginManager.ShowAlert("NetworkNotReachable",
				Localization.Get("const_purchase_error_title"),
				Localization.Get("const_error_noAccess"), "Ok", null, null, true, null );
		}
		else
		{
			ShopManager.Instance.Purchase("no_ads");
		}
	}

	public void OnRestoreNoAds()
	{
		// The analytics event fires on every tap, before the network check, so offline attempts
		// are counted too.
		if (restoreAnaliticsEventTrigger)
		{
			restoreAnaliticsEventTrigger.TriggerEvent();
		}
		
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			NativePluginManager.ShowAlert("NetworkNotReachable",
				Localization.Get("const_purchase_error_title"),
				Localization.Get("const_error_noAccess"), "Ok", null, null, true, null );
		}
		else
		{
			ShopManager.Instance.RestorePurchase();
		}
	}
}
