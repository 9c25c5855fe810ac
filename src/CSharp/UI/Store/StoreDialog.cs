/*
 * The store's entry dialog, with a promotion scroll list and two buttons that switch to other
 * store pages through the parent `StoreDialogs` toggles. Each `show` rebuilds the promotion list
 * first. `showStoreEventRewardInfo` saves a reward's details in public fields and then turns on
 * the promotion reward toggle.
 */
using UnityEngine;

public class StoreDialog : UIDialog {
	DatabaseManager dbManager;
	StoreDialogs storeDialogs;
	StorePromotionScrollAdder storePromotionScrollAdder;

	public UIButton cashBtn;
	public UIButton soulStoneBtn;

	//For others
	public StoreEventStaticInfoObject storeEventStaticInfoObject;
	public int rewardID;
	public bool gotReward;

	public override void initialize(){
		dbManager = DatabaseManager.getRuntime ();
		storeDialogs = transform.parent.GetComponent<StoreDialogs> ();
		// The `ScrollField` child must carry `StorePromotionScrollAdder`, otherwise the as-cast
		// leaves this field null.
		storePromotionScrollAdder = transform.Find ("ScrollField").GetComponent( typeof(StorePromotionScrollAdder) ) as StorePromotionScrollAdder;
		storePromotionScrollAdder.initializingAdder ();
		// Tap and press-end both lead to the same handler.
		cashBtn.GetComponent<UIEventListener> ().OnPressEndDelegateList += openCashStore;
		cashBtn.GetComponent<UIEventListener> ().OnTapDelegateList += openCashStore;
		soulStoneBtn.GetComponent<UIEventListener> ().OnPressEndDelegateList += openSoulStoneStore;
		soulStoneBtn.GetComponent<UIEventListener> ().OnTapDelegateList += openSoulStoneStore;
		
		//Localized strings
		transform.Find ("Title 1").GetComponent<TextMeshEx> ().setText (dbManager.localeString(new object[]{"dialogs","mainMenu","shop"}));
		transform.Find ("Store_A_BG/ExchangeTittle").GetComponent<TextMeshEx> ().setText (dbManager.localeString(new object[]{"dialogs","shop","buyCoin"}));
		transform.Find ("Store_B_BG/ShopTittle").GetComponent<TextMeshEx> ().setText (dbManager.localeString(new object[]{"dialogs","shop","buySoulStone"}));
		cashBtn.transform.Find ("Label").GetComponent<TextMeshEx> ().setText (dbManager.localeString(new object[]{"dialogs","confirm"}));
		soulStoneBtn.transform.Find ("Label").GetComponent<TextMeshEx> ().setText (dbManager.localeString(new object[]{"dialogs","confirm"}));

		//button
		UIEventListener cancelBtn = transform.Find ("ButtonCancel").GetComponent<UIEventListener>();
		cancelBtn.OnTapDelegateList += storeDialogs.exit.turnOn;
		cancelBtn.OnPressEndDelegateList += storeDialogs.exit.turnOn;
		UIEventListener backBtn = transform.Find ("ButtonBack").GetComponent<UIEventListener>();
		backBtn.OnTapDelegateList += storeDialogs.back.turnOn;
		backBtn.OnPressEndDelegateList += storeDialogs.back.turnOn;

		hide ();
	}

	void updateInfo(){
		storePromotionScrollAdder.updateInfo ();
	}
	
	public void open (bool animated) {
		show ();
		if (animated) {
			gameObject.AddComponent<BouncyEffect>().begin( 0.4f,1.5f,1.5f,0.05f,-0.1f);
			
			SFXspeaker.play( gameObject, "SE_Fuse",0.5f );
		}
	}
	public void close () {
		hide();
	}
	
	/// <summary>
	/// The promotion list is refreshed before every show, so reopening always reflects the current
	/// data.
	/// </summary>
	public override void show () {
		updateInfo ();
		base.show ();
	}

	public void openCashStore(GameObject go){
		// `cashBtn` leads to `cashStore` and `soulStoneBtn` to `tokenStore`.
		storeDialogs.cashStore.turnOn( go );
	}

	public void openSoulStoneStore(GameObject go){
		storeDialogs.tokenStore.turnOn( go );
	}

	public void showStoreEventRewardInfo(StoreEventStaticInfoObject storeEventStaticInfoObject, int rewardID, bool gotReward){
		// The fields are assigned before the toggle turns on, so they already hold this reward
		// when it switches.
		this.storeEventStaticInfoObject = storeEventStaticInfoObject;
		this.rewardID = rewardID;
		this.gotReward = gotReward;
		storeDialogs.showPromotionReward.turnOn ();
	}
}
