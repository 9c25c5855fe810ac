/*
 * Lets the player trade soul gems for coins. `initialize` wires cancel and back to the parent
 * `StoreDialogs` toggles and then hides the dialog. `open` loads the item list from the server,
 * fills the scroll field and shows the dialog. Item presses arrive through `buttonDelegate`, which
 * starts one purchase flow at a time. The flow either buys the item with a server check or offers
 * to open the cash store.
 */
using UnityEngine;
using System.Collections;

public class SoulStoneExchangeDialog : UIDialog {
	DatabaseManager dbManager;
	StoreDialogs storeDialogs;
	public SoulStoneExchangeScrollAdder soulStoneShopScrollAdder;
	CashItemInfoObject info;

	bool consentChecking;

	public override void initialize(){
		dbManager = DatabaseManager.getRuntime ();
		// The parent must carry `StoreDialogs`, whose exit and back toggles are used below.
		storeDialogs = transform.parent.GetComponent<StoreDialogs> ();

		//Localized strings
		transform.Find ("Title 1").GetComponent<TextMeshEx> ().setText (dbManager.localeString(new object[]{"dialogs","shop","buyCoin"}));

		soulStoneShopScrollAdder.initializingAdder ();
		//button
		UIEventListener cancelBtn = transform.Find ("ButtonCancel").GetComponent<UIEventListener>();
		cancelBtn.OnTapDelegateList += storeDialogs.exit.turnOn;
		cancelBtn.OnPressEndDelegateList += storeDialogs.exit.turnOn;
		UIEventListener backBtn = transform.Find ("ButtonBack").GetComponent<UIEventListener>();
		backBtn.OnTapDelegateList += storeDialogs.back.turnOn;
		backBtn.OnPressEndDelegateList += storeDialogs.back.turnOn;
		UIEventListener.setToFullScreen (GetComponent<BoxCollider2D> ());
		hide ();
	}

	public void open (bool animated) {
		StartCoroutine(openAnim(animated));
	}

	IEnumerator openAnim(bool animated){

		SystemDialog.showConnectingSplash (0.1f);
		//DBCreadCashItemList
		yield return StartCoroutine (dbManager.readCashItemList(4));
		SystemDialog.hideConnectingSplash ();

		soulStoneShopScrollAdder.updateInfo ();
		show ();
		if(animated)
		{
			gameObject.AddComponent<BouncyEffect>().begin( 0.4f,1.5f,1.5f,0.05f,-0.1f);

			SFXspeaker.play( gameObject, "SE_Fuse",0.5f );
			yield return new WaitForSeconds(0.35f);
		}
	}
	public void close () {
		hide();
	}

	public override void hide () {
		// Cancels any pending load, bounce wait or purchase flow before hiding.
		StopAllCoroutines();
		base.hide();
	}

	public void buttonDelegate(GameObject go){
		// While a purchase or prompt is in progress, further presses are ignored.
		if (consentChecking)
			return;

		info = go.GetComponent<SoulStoneExchangeDisplay> ().infoObject;
		// The balance check is local. For example, 50 soul gems against a price of 60 leads to the
		// not-enough prompt.
		if (dbManager.tribeInfo.soulGem >= info.amount) {
			StartCoroutine (soulGemEnough (info));
		} else {
			StartCoroutine (soulGemNotEnough ());
		}
	}

	IEnumerator soulGemEnough(CashItemInfoObject info){
		consentChecking = true;

		//To server consent 
		SystemDialog.showConnectingSplash (0.1f);
		bool check = false;
		yield return StartCoroutine (dbManager.buyCashItem (info.itemId, result => {check = result;}));
		SystemDialog.hideConnectingSplash ();

		//Exchange succeed ?
		if (check) {
			yield return StartCoroutine( SystemDialog.confirmDialog( 
				dbManager.localeString(new object[]{"dialogs","shop","buyCoinSucceeded"}), 
				string.Empty ));
			
			// Local balances change only after the server reports success and the confirmation is
			// closed. Coins grow by the first gift's offer.
			dbManager.tribeInfo.soulGem -= (int)info.amount;
			dbManager.tribeInfo.coin += info.gifts[0].offer;
			consentChecking = false;
			yield return StartCoroutine (dbManager.shop.updateStoreEventWithUI(false, (int)info.amount));
		} else {
			consentChecking = false;
		}
	}

	IEnumerator soulGemNotEnough(){
		// `shop` stays -1 unless the dialog callback sets it, and only a value of 1 opens the cash
		// store.
		int shop = -1;
		consentChecking = true;

		// The format arguments are the price first and the current soul gems second.
		yield return StartCoroutine (SystemDialog.yesNoDialog(
			string.Format(dbManager.localeString(new object[]{"dialogs","notEnoughSoulGem"}), info.amount, dbManager.tribeInfo.soulGem),
			x => {shop = x;}
			));
		if(shop == 1){
			storeDialogs.cashStore.turnOn();
		}
		consentChecking = false;
	}
}
