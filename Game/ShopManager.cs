/*
 * Singleton component that loads the product catalogue, routes purchases and reports their
 * outcome. Awake keeps the first instance, adds the store and internal shop components, loads the
 * cached or bundled catalogue and then asks the server for a fresh one; a 200 reply replaces and
 * saves the cache and passes the products to the store for verification. Products with an external
 * price are bought through the store and the rest through the internal shop. Store callbacks wired
 * in OnEnable drive completion, failure, cancel and the restore flow, which markRestorePurchase,
 * whileRestore and a timeout coroutine track together.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;



public class ShopManager : MonoBehaviour
{
	#region Constants
	public const string METHOD_SHOP = "shop";

	private const string _firstPurchaseKey = "FirstIAPConfirmed";
	#endregion



	public TextAsset config;

	/// <summary>
	/// Listeners receive the purchased product, which is null when neither sku lookup found it.
	/// </summary>
	public static event ProductPurchasedAction OnProductPurchased;

	
    private ShopBase shop;
	private ShopInternal shopInternal;
    public ProductsCache currentInventory;

	public AudioSource purchasedEffect;

	public List<EventDelegate> productsLoadedEvent = new List<EventDelegate>();
	public bool verifyPurchaseByServer = true;

	private bool markRestorePurchase = false;
	private bool restorePurchaseFinish = false;
	private bool whileRestore = false;


	private enum RestoreSate
	{
		Fail = 0,
		Succeded,
		Cancel,
		NoItem,
		TimeOut,
	}
	
	private static ShopManager _instance;


	public AnaliticsEventTrigger analitEventPreNoAds;
	public AnaliticsEventTrigger analitEventConfirmNoAds;

	public List<EventDelegate> onSuccesPurchase = new List<EventDelegate>();
	public List<EventDelegate> onFailPurchase = new List<EventDelegate>();
	private IEnumerator whilePurchaseRestore;


	private bool verifyCompleted  = false;



	
    /// <summary>
    /// AddComponent runs Awake at once, so the new component claims the singleton slot and starts
    /// loading the catalogue before the getter returns.
    /// </summary>
    public static ShopManager Instance
	{
		get
		{
            if(_instance == null)
			{
                GameObject go = new GameObject();
                _instance = go.AddComponent<ShopManager>();
			}
			return _instance;
		}
	}



	public bool RestorePurchaseFinish {
		get { 
			return restorePurchaseFinish;
		}
	}




	/// <summary>
	/// Acts only while a restore timeout is running, and clears whileRestore so later calls do
	/// nothing. When called from the no_ads branch of a completed purchase with the previous
	/// AdsRemoved state, false reports Succeded and true reports NoItem.
	/// </summary>
	public void CheckSomeRestore(bool finish = false){
		if (finish && whileRestore) {
			whileRestore = false;
			CheckRestorePurchase (RestoreSate.NoItem);
			return;
		}


		if (whileRestore) {
			whileRestore = false;
			CheckRestorePurchase (RestoreSate.Succeded);
			return;
		}
	}




	/// <summary>
	/// Marks a restore as pending, asks the store to restore and starts a 19-second timeout that
	/// reports TimeOut unless a callback settles the restore first; any earlier timeout is stopped
	/// so only one runs.
	/// </summary>
	public void RestorePurchase(){

		if (!DeviceUtils.IsNetworkReachable)
		{
			ShowSystemMessage(Localization.Get("const_error_noAccess"), "const_purchase_error_title");
			return;
		}

		if (whilePurchaseRestore != null) {
			StopCoroutine (whilePurchaseRestore);
		}


		this.markRestorePurchase = true;
		PopupStack.Instance.ShowBlocker ();
		shop.RestoreCompleatedPurchase ();


		whilePurchaseRestore = WhilePurchaseRestore (19);
		StartCoroutine (whilePurchaseRestore);
	}




	/// <summary>
	/// Only records that the store's restore callback arrived; the state string is not read.
	/// </summary>
	void OnrestorePurchaseFinish(string state){
		restorePurchaseFinish = true;
	}

	/// <summary>
	/// Stops the timeout and clears the pending mark, so later CheckRestorePurchase calls return
	/// silently; the blocker and whileRestore are left as they are.
	/// </summary>
	public void StopRestore(){
		if (whilePurchaseRestore != null) {
			StopCoroutine (whilePurchaseRestore);
		}
		this.markRestorePurchase = false;	
	}



	/// <summary>
	/// Settles a pending restore once: the mark is cleared before anything else, so a second
	/// outcome, such as the timeout firing after a success, returns at the first check. Cancel
	/// hides the blocker but shows no message.
	/// </summary>
	void CheckRestorePurchase(RestoreSate restoreState = RestoreSate.NoItem)
	{
		if (! this.markRestorePurchase) {
			return;
		}
		
		this.markRestorePurchase = false;

		if (whilePurchaseRestore != null) {
			StopCoroutine (whilePurchaseRestore);
		}


		PopupStack.Instance.HideBlocker();

		if (restoreState == RestoreSate.Succeded) {
			ShowSystemMessage (Localization.Get ("const_all_purchase_restore_succeded"), "const_succeded_title");
		} else if (restoreState == RestoreSate.NoItem) {
			ShowSystemMessage (Localization.Get ("const_all_purchase_no_item"), "const_succeded_title");
		} else if (restoreState == RestoreSate.Fail) {
			ShowSystemMessage (Localization.Get ("const_all_purchase_fail"), "const_error_title");
		}else if (restoreState == RestoreSate.TimeOut) {
			if (restorePurchaseFinish) {
				ShowSystemMessage (Localization.Get ("const_all_purchase_no_item"), "const_error_title");
			} else {
				ShowSystemMessage (Localization.Get ("const_all_purchase_no_item"), "const_error_title");
			}
		}else if (restoreState == RestoreSate.Cancel) {	
		}

		restorePurchaseFinish = false;
	}


	/// <summary>
	/// whileRestore stays true for the whole wait, which is how CheckSomeRestore and the business
	/// event check know a restore is in progress.
	/// </summary>
	IEnumerator WhilePurchaseRestore(float time = 13.0f){
		whileRestore = true;
		yield return new WaitForSeconds (time);

		CheckRestorePurchase (RestoreSate.TimeOut);
		whileRestore = false;
	}



    /// <summary>
    /// Uses shop, which Awake assigns; Unity calls Awake before OnEnable on the same component.
    /// </summary>
    void OnEnable () 
	{
        shop.purchaseFailEvent += this.OnPurchaseFail;
		shop.purchaseCancelEvent += this.OnPurchaseCancel;

		shop.purchaseRestoreEvent += this.OnrestorePurchaseFinish;
		shop.purchaseCompleteReceiptEvent += PurchaseCompleteReceiptEvent;
		OnProductPurchased += this.SoundEffectPurchased;
	}

    public  void OnDisable () 
	{
        if (this.shop != null)
		{
            shop.purchaseFailEvent -= this.OnPurchaseFail;
			shop.purchaseCancelEvent -= this.OnPurchaseCancel;

            shop.purchaseRestoreEvent -= this.OnrestorePurchaseFinish;
			shop.purchaseCompleteReceiptEvent -= PurchaseCompleteReceiptEvent;
		}
		if (OnProductPurchased != null)
		OnProductPurchased -= this.SoundEffectPurchased;
	}

    void Awake()
	{
        // A second instance destroys its own object and returns before it adds any components.
        if (_instance == null)
		{
			_instance = this;
			gameObject.name = this.GetType().ToString();
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(this.gameObject);
			return;
		}

        this.shop = gameObject.AddComponent<ShopGoogle>();
		this.shopInternal = gameObject.AddComponent<ShopInternal>();
			
		
		// The cache is loaded first so the fetch can send its lastUpdate stamp.
		this.LoadCache();
		this.FetchProducts();
	}
	
    /// <summary>
    /// Saves the new catalogue as JSON under "inventory_cached", so the next LoadCache starts from
    /// it instead of the bundled config.
    /// </summary>
    void Load(ShopResponse response)
	{
		if (this.currentInventory == null)
		{
            this.currentInventory = new ProductsCache();
		}
		
		currentInventory.lastUpdate = response.time;
		currentInventory.products = response.products;
		PlayerPrefs.SetString("inventory_cached", MiniJSON.jsonEncode(currentInventory));
		PlayerPrefs.Save();
		this.OnProductsLoaded(true);
	}

	
	void LoadCache()
	{
		// Without a config asset the saved cache is not read either, and currentInventory stays as
		// it was.
		if (this.config == null) return;
		
		string inventory = PlayerPrefs.GetString("inventory_cached");
		if (!string.IsNullOrEmpty(inventory))
		{
			this.currentInventory = inventory.toObject<ProductsCache>();
		}
		else if (this.config != null)
		{
            this.currentInventory = this.config.text.toObject<ProductsCache>();
		}
	}

	void OnProductsLoaded(bool effect)
	{
		if (this.shop != null)
		{
			DebugHelper.Log ("OnVerifyProducts:" + currentInventory.products.Length);
			shop.VerifyProducts(currentInventory.products);
		}

		if (EventDelegate.IsValid(productsLoadedEvent))
		{
			EventDelegate.Execute(productsLoadedEvent);
		}
	}

    /// <summary>
    /// When offline, a coroutine checks reachability every second and fetches once it returns.
    /// </summary>
    public void FetchProducts()
	{
		if (!DeviceUtils.IsNetworkReachable) {
			StartCoroutine (RefreshCurrencyAndPrice ());
		} else {
			FetchProductsCont ();
		}
	}

	void FetchProductsCont()
	{
		StopCoroutine(RefreshCurrencyAndPrice());

		var request = NetworkController.Instance.CreateRequest();
		if (currentInventory != null)
		{
			// Sends the stamp of the catalogue already held; a 304 reply leaves that catalogue
			// untouched.
			request.AddField("z", currentInventory.lastUpdate);
		}
		NetworkController.Instance.GenericSend<ShopResponse>(request, NetworkController.BASE_URL+METHOD_SHOP, this.OnGetProducts);
	}
	/// <summary>
	/// Only a 200 reply loads products; any other code except 304 is logged with the response
	/// message.
	/// </summary>
	void OnGetProducts(ShopResponse response)
	{
		if(response == null) return;
		string messageToShow = string.Empty;
		DebugHelper.Log("ShopResponse response :"+response.code);
		switch (response.code)
		{
			case 200:
                LoadShop(response, ref messageToShow);
				break;
			case 304:
				break;
            case 401:
            case 500:
            default:
                DebugHelper.LogError(response.message);
                break;
		}

        if (!string.IsNullOrEmpty(messageToShow))
        {
            Messenger.Broadcast<string, int>("ShowMessage", messageToShow, response.error_code);
        }
	}


	void LoadShop(ShopResponse response, ref string msg)
	{
        Load(response);
	}







	/// <summary>
	/// Matches the first product whose sku contains the argument, so this is a substring match,
	/// unlike the exact match in Find.
	/// </summary>
	public void Purchase(string sku)
	{
        Product product = Array.Find(this.currentInventory.products, p => p.sku.Contains(sku));
		if (product != null)
		{
			Purchase(product);
		}
		else
		{
			DebugHelper.LogWarning("Product is null in method Purchas(string sku), sku: "+sku);
		}
	}

    public void Purchase (Product item)
	{
		if (item == null)
		{
			DebugHelper.LogWarning("Undefined product");
			return;
		}

		// Products with an external price need the store, a known currency and a reachable
		// network; the blocker shown after shop.Purchase is hidden by the complete, fail or cancel
		// callbacks.
		if (item.externalPrice != null)
		{
			if (this.shop != null)
			{
				if (!string.IsNullOrEmpty (item.price_currency)) {

					if (Application.internetReachability == NetworkReachability.NotReachable) {
						DebugHelper.LogWarning ("No Access");
						ShowSystemMessage (Localization.Get ("const_error_noAccess"), "const_purchase_error_title");
						return;
					} else {
                        shop.fireBussinesEvent = true;
						DebugHelper.LogWarning ("Purchase go");
						shop.Purchase (item);
						
						PopupStack.Instance.ShowBlocker ();
					}


					// Reached only when the purchase was handed to the store, since the offline
					// branch returns first.
					if (item.sku.Contains ("no_ads")) {
						if (analitEventPreNoAds != null) {
							analitEventPreNoAds.TriggerEvent ();
						}
					}
				} else {
					DebugHelper.LogWarning("Price currency is null");
					ShowSystemMessage (Localization.Get ("const_error_noAccess"), "const_purchase_error_title");
				}
			}
			else
			{
				DebugHelper.LogWarning("There is no shop defined for this pratform");
			}
		}
		else if (this.shopInternal != null)
		{
			// Products without an external price go to the internal shop.
			this.shopInternal.Purchase(item, false);
		}
		else
		{
			DebugHelper.LogWarning("There is no internal shop");
		}
	}


    public Product Find(string sku)
	{
        if (string.IsNullOrEmpty(sku)) return null;

		if (this.currentInventory == null || currentInventory.products == null) return null;

		return Array.Find(this.currentInventory.products, p => p.sku == sku);
	}

	public Product FindByExternalSKU(string sku)
	{
		if (string.IsNullOrEmpty(sku)) return null;

		// Matches the store sku, which is the sku of the first item of the product's first price.
		return Array.Find(this.currentInventory.products, p => p.externalPrice != null && p.externalPrice.sku != null && p.externalPrice.sku == sku);
	}
	


	public Product[] GetCurrentProducts()
	{
        return this.currentInventory.products;
	}



	public List<Product> GetProductsByCategory(string category)
	{
        List<Product> products = new List<Product>(this.currentInventory.products);
        return products.FindAll(p => p.categories.Contains(category));
	}




    void PurchaseCompleteReceiptEvent(string sku, string receipt,string signature = null)
	{
        OnPurchaseCompleted(sku, receipt, signature);
    }


    /// <summary>
    /// Looks the product up by its own sku, then by store sku. The business event is logged only
    /// outside a restore and after a purchase started here; the amount is quantity times 100, so
    /// 0.99 gives Convert.ToInt32(98.99...) = 99. That logging has its own catch so a failure there
    /// does not stop the rest.
    /// </summary>
    void OnPurchaseCompleted(string sku, string receipt, string signature = null)
	{
		if (string.IsNullOrEmpty (sku)) {
			DebugHelper.LogError("OnPurchaseCompleted sku was null or empty !!!");        
		}

		try
		{


            Product p = Find (sku);
            if (p == null) {
                p = FindByExternalSKU (sku);
            }

            if (!whileRestore && shop.fireBussinesEvent) {




                try {
                    AnaliticsManager.Instance.LogGA_BusinessEvent (sku, p.price_currency, System.Convert.ToInt32 (p.externalPrice.quantity * 100), "Ads", "Shop", receipt, signature);
                    shop.fireBussinesEvent = false;
                } catch (Exception e1) {
                    DebugHelper.LogException (e1);
                }
            }

	
			PopupStack.Instance.HideBlocker();
	
			if (p == null)
			{
				PopupStack.Instance.ShowMessage("Product not found");
				DebugHelper.LogError("OnPurchase Product Not found: "+sku);			
			}
			else
			{
				// Buying no_ads sets AdsRemoved; its earlier value tells CheckSomeRestore whether
				// the restore found anything new.
				if (!ShopManager.Instance.isConsumable (p) && p.sku.Contains("no_ads")) {
					DebugHelper.Log ("OnPurchaseCompleted - remove_ads");

					if (analitEventConfirmNoAds != null) {
						analitEventConfirmNoAds.TriggerEvent ();
					}

					bool state = Singleton<GameManager>.Instance.AdsRemoved;
					Singleton<GameManager>.Instance.AdsRemoved = true;



					CheckSomeRestore (state);
				}

			}



			if (OnProductPurchased != null)
			{
				OnProductPurchased(p);
            }
            // Settles any restore still running as NoItem; if the no_ads branch already settled
            // it, this does nothing.
            CheckSomeRestore (true);
		}
		catch (Exception e)
		{
			DebugHelper.LogException(e);
		}
	}

	

    /// <summary>
    /// Returns quantity and currency, for example 0.99 and "USD" give "0.99 USD". Without a
    /// currency it starts a new fetch and returns the localized not-available label.
    /// </summary>
    public string GetPriceBySku(string sku)
	{
        Product product = this.Find(sku);
        if (product != null)
		{
			if (product.price_currency != null)
			{
				return product.externalPrice.quantity.ToString() + " " + product.price_currency;
			}
			else
			{
				DebugHelper.Log("p.price_currency == null)");
				this.FetchProductsCont();
			}
		}
		DebugHelper.Log("p.price_currency == null-2)");
		return Localization.Get("lbl_price_n_a");
	}


    /// <summary>
    /// Only skus containing "no_ads" count as non-consumable.
    /// </summary>
    public bool isConsumable(Product p)
	{
		if (p.sku.Contains ("no_ads")) {
			return false;
		}

		return true;


	}

	/// <summary>
	/// Once any product has a currency the verification is marked complete and later calls do
	/// nothing; until then each call asks the store to verify all products again.
	/// </summary>
	public void OnVerifyProducts()
	{

		if (!verifyCompleted) {

			var dd = Array.Find(this.currentInventory.products, p => !string.IsNullOrEmpty(p.price_currency));
			if (dd != null) {
				verifyCompleted = true;
				return;
			}


			DebugHelper.Log ("OnVerifyProducts:" + currentInventory.products.Length);
			shop.VerifyProducts(currentInventory.products);
		}
	}

	public void VerifyProductsStart(){
		DebugHelper.Log ("VerifyProductsStart:" + currentInventory.products.Length);
		shop.VerifyProducts(currentInventory.products);
	}


	public void RefreshProductPrice(){

		// The first product's currency serves as the sign that prices have loaded.
		if (currentInventory.products.Length != 0 && currentInventory.products [0] != null && currentInventory.products [0].price_currency == null) {
			FetchProducts ();
		}
	}






	
	IEnumerator RefreshCurrencyAndPrice()
	{
		while(true)
		{
			yield return new WaitForSeconds(1);
			DebugHelper.Log("SendResponce again");
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				FetchProductsCont ();
				yield break;
			}
		}
	}


	public void AutoConsumeTransactin(bool activate){
		shop.AutoConsumeTransAct (activate);
	}

	public void AutoConsumeTransactinForce(){
		shop.ComleteAllTransAction ();
	}
	



	void OnPurchaseCompleted()
	{
		this.FetchProducts();
	}

	/// <summary>
	/// Error code "7" starts a restore instead of failing. Otherwise the pending flag is read
	/// before CheckRestorePurchase clears it, so the connection message appears only when no
	/// restore was pending and the code is not "-1005".
	/// </summary>
	void OnPurchaseFail(string error_code)
	{
		EventDelegate.Execute(onFailPurchase);

		if (error_code == "7") {
			RestorePurchase ();
		} else {
			PopupStack.Instance.HideBlocker ();
		
			bool isRestoreOld = markRestorePurchase; 
			CheckRestorePurchase (RestoreSate.Fail);


			if (!isRestoreOld && error_code != "-1005") {
				ShowSystemMessage (Localization.Get ("const_error_connection"), "const_purchase_error_title");
			}
		}
	}


	/// <summary>
	/// Settles a pending restore as Cancel, which shows no message.
	/// </summary>
	void OnPurchaseCancel(string sku)
	{
		PopupStack.Instance.HideBlocker ();
		CheckRestorePurchase (RestoreSate.Cancel);
	}

	public void SoundEffectPurchased(Product prod)
	{
	}










	/// <summary>
	/// The title is a localization key, while the message is text that has already been localized;
	/// an empty message is logged as an exception and no alert is shown.
	/// </summary>
	void ShowSystemMessage(string message,string tiitle = "const_purchase_error_title")
	{
		if (!string.IsNullOrEmpty(message))
		NativePluginManager.ShowAlert(string.Empty, Localization.Get (tiitle), message, "Ok", null, null, true);
		else 
		{
			DebugHelper.LogException(new Exception("message is null"));
		}
	}
	


	public delegate void ProductPurchasedAction(Product product);


}
