/*
 * Keeps a 2D box collider enabled only while banner state events report the banner as shown. Start
 * disables it first, and when ads are removed it never subscribes, so the collider stays disabled.
 */
using UnityEngine;

public class BannerAdBlockCollider : MonoBehaviour 
{
	public BoxCollider2D bannerBlockCollider;

	void Awake()
	{
		// Falls back to a BoxCollider2D on the same GameObject when none was assigned in the
		// Inspector.
		if(bannerBlockCollider == null)
		{
			bannerBlockCollider = GetComponent<BoxCollider2D>();
		}
	}

	public void Start()
	{
		SetCollider(false);
		if(!GameManager.Instance.AdsRemoved)
		{
			BannerController.bannerStateChangedAction += BannerStateChangedAction;
		}
	}

	void OnDestroy()
	{
		// Removing a handler that was never added has no effect, so this is harmless when Start
		// skipped the subscription.
		BannerController.bannerStateChangedAction -= BannerStateChangedAction;
	}

	private void BannerStateChangedAction(bool b)
	{
		SetCollider(b);
	}

	private void SetCollider(bool adShowed)
	{
		if(bannerBlockCollider != null)
		{
			bannerBlockCollider.enabled = adShowed;
		}
	}
}
