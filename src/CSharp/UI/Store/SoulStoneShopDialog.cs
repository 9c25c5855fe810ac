/*
 * Sells soul stones for real money. `open` picks a platform code, loads that platform's item list,
 * fills the scroll field and shows the dialog. A purchase calls `EvreVioHandler.charge` and then
 * polls every frame until `payFinishEventDelegate`, subscribed once in `initialize`, reports the
 * result. A result of 1 confirms the purchase, adds the soul gems locally, reports the payment to
 * Partytrack, and updates the store event.
 */
using UnityEngine;
using System.Collections;

public class SoulStoneShopDialog : UIDialog {
	DatabaseManager dbManager;
	StoreDialogs storeDialogs;
	public SoulStoneShopScrollAdder soulStoneShopScrollAdder;
	bool orderChecking;
	bool waitOrderCheck;
	int orderResult;
	string orderMessage;

	public Collider2D collider2D{ get; private set;}	// cached variable

	public override void initialize(){
		dbManager = DatabaseManager.getRuntime ();
		storeDialogs = transform.parent.GetComponent<StoreDialogs> ();
		soulStoneShopScrollAdder.initializingAdder ();
		UIEventListener.setToFullScreen (GetComponent<BoxCollider2D> ());
		collider2D = GetComponent<Collider2D>();
		// The full-screen collider is set up and then disabled here.
		collider2D.enabled = false;

		//Localized strings
		transform.Find ("Title 1").GetComponent<TextMeshEx> ().setText (dbManager.localeString(new object[]{"dialogs","shop","buySoulStone"}));

		//Locale banner image
		Sprite image = Resources.Load<Sprite>("UI/StoreDialog/Textures/Locale/" + dbManager.locale + "/BannerArea");
		if( image != null) {
			transform.Find( "BannerArea" ).GetComponent<SpriteRenderer>().sprite = image;
		}

		//button
		UIEventListener cancelBtn = transform.Find ("ButtonCancel").GetComponent<UIEventListener>();
		cancelBtn.OnTapDelegateList += storeDialogs.exit.turnOn;
		cancelBtn.OnPressEndDelegateList += storeDialogs.exit.turnOn;
		UIEventListener backBtn = transform.Find ("ButtonBack").GetComponent<UIEventListener>();
		backBtn.OnTapDelegateList += storeDialogs.back.turnOn;
		backBtn.OnPressEndDelegateList += storeDialogs.back.turnOn;
		EvreVioHandler.Instance.PayFinishEvent += payFinishEventDelegate;
		hide ();
	}

	public void open (bool animated) {
		StartCoroutine(openAnim(animated));
	}

	IEnumerator openAnim(bool animated){

		//Show Connecting
		SystemDialog.showConnectingSplash (0.1f);
		int platform;
		// Android maps to 1 and iPhone to 2. Every other platform also falls back to 1.
		if (Application.platform == RuntimePlatform.Android) {
			platform = 1;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			platform = 2;
		} else {
			platform = 1;
		}
		//DBCreadCashItemList
		yield return StartCoroutine (dbManager.readCashItemList(platform));

		//Hide Connecting
		SystemDialog.hideConnectingSplash ();

		soulStoneShopScrollAdder.updateInfo ();
		show ();
		if(animated)
		{
			gameObject.AddComponent<BouncyEffect>().begin( 0.4f,1.5f,1.5f,0.05f,-0.1f);

			SFXspeaker.play( gameObject, "SE_Fuse",0.5f );
			yield return new WaitForSeconds(3.5f);
		}
	}
	public void close () {
		hide();
	}
	
	public override void hide () {
		// This also stops a waiting order loop, but the pay event can still arrive later and set
		// the flags.
		StopAllCoroutines();
		base.hide();
	}
	
	public void buttonDelegate(GameObject go){
		// `orderChecking` is cleared only by the pay callback, so a second order cannot start
		// until the first one reports back.
		if (orderChecking)
			return;

		CashItemInfoObject info = go.GetComponent<SoulStoneShopDisplay> ().infoObject;
		StartCoroutine (soulStoneOrderCheck (info));
	}

	IEnumerator soulStoneOrderCheck(CashItemInfoObject info){
		orderChecking = true;
		// Resets the flag first, so a `true` left over from an earlier order does not end the wait
		// at once.
		waitOrderCheck = false;
		EvreVioHandler.Instance.charge (info.itemId.ToString(), dbManager.id);
		SystemDialog.showConnectingSplash (0.0f);

		// Yields once per frame until the pay callback sets `waitOrderCheck`. The loop has no
		// timeout.
		while (true) {
			if(waitOrderCheck)
				break;

			yield return null;
		}
		SystemDialog.hideConnectingSplash ();
		// Only a result of 1 grants the soul stones. Any other value just closes the splash.
		if (orderResult == 1) {
			yield return StartCoroutine( SystemDialog.confirmDialog( 
				dbManager.localeString(new object[]{"dialogs","shop","buySoulStoneSucceeded"}), 
				string.Empty ));
			dbManager.tribeInfo.soulGem += info.gifts[0].offer;
			// Reports one unit, priced at the item's amount, in USD.
			Partytrack.sendPayment( info.itemId, 1, "USD",(double)info.amount );
			yield return StartCoroutine (dbManager.shop.updateStoreEventWithUI (true, info.gifts[0].offer));
		}
	}

	public void payFinishEventDelegate(string result, string message){
		// Runs from the payment handler's event. It releases both the polling loop and the order
		// guard, and stores the parsed result code.
		waitOrderCheck = true;
		orderChecking = false;
		orderResult = System.Convert.ToInt32 (result);
	}
}
