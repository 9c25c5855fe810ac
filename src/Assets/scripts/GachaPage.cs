/*
 * Builds the gacha purchase page. initialize caches the six draw buttons, fills every label and
 * description from the "dialogs"/"gacha" locale entries, routes all buttons to purchase, and
 * leaves the page hidden. Showing the page first refreshes a countdown line. A press on any button
 * writes a resource type and amount into the shared HouseDialogs instance and then turns on its
 * purchaseGacha trigger, so whatever waits on that trigger reads those two fields as the draw
 * request.
 */
using UnityEngine;

public class GachaPage : UIIcon {
    private DatabaseManager dbManager;
    private HouseDialogs houseDialogs;
    private TextMeshEx desc;
    private UIButton soulgem1;
    private UIButton soulgem10;
    private UIButton summonPoint1;
    private UIButton summonPoint10;
    private UIButton friendPoint1;
    private UIButton friendPoint10;
	
	public void initialize() {
		dbManager = DatabaseManager.getRuntime();
		// HouseDialogs is looked up two levels above this page, so the page works only while
		// nested as a grandchild of that component's object.
		houseDialogs = transform.parent.parent.GetComponent<HouseDialogs>();
        desc = transform.Find("Desc").GetComponent<TextMeshEx>();
		soulgem1 = transform.Find("Soulgem_Bar/Soulgem1").GetComponent<UIButton>();
		soulgem10 = transform.Find("Soulgem_Bar/Soulgem10").GetComponent<UIButton>();
		summonPoint1 = transform.Find("SummonPoint_Bar/SummonPoint1").GetComponent<UIButton>();
		summonPoint10 = transform.Find("SummonPoint_Bar/SummonPoint10").GetComponent<UIButton>();
		friendPoint1 = transform.Find("FriendPoint_Bar/FriendPoint1").GetComponent<UIButton>();
		friendPoint10 = transform.Find("FriendPoint_Bar/FriendPoint10").GetComponent<UIButton>();
		
		// The soulgem rows use the keys "soulgam1" and "soulgam10", and each description adds a
		// fourth "desc" key, so the locale data must hold those exact keys.
		transform.Find("Soulgem_Bar/Soulgem1Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "soulgam1"));
        transform.Find("Soulgem_Bar/Soulgem1Desc").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "soulgam1", "desc"));
		transform.Find("Soulgem_Bar/Soulgem10Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "soulgam10"));
        transform.Find("Soulgem_Bar/Soulgem10Desc").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "soulgam10", "desc"));

		transform.Find("SummonPoint_Bar/SummonPoint1Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "summonPoint1"));
        transform.Find("SummonPoint_Bar/SummonPoint1Desc").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "summonPoint1", "desc"));
		transform.Find("SummonPoint_Bar/SummonPoint10Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "summonPoint10"));
        transform.Find("SummonPoint_Bar/SummonPoint10Desc").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "summonPoint10", "desc"));

		transform.Find("FriendPoint_Bar/FriendPoint1Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "friendPoint1"));
        transform.Find("FriendPoint_Bar/FriendPoint1Desc").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "friendPoint1", "desc"));
		transform.Find("FriendPoint_Bar/FriendPoint10Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "friendPoint10"));
        transform.Find("FriendPoint_Bar/FriendPoint10Desc").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "friendPoint10", "desc"));

		// All 1-draw buttons share the "get1" caption and all 10-draw buttons share "get10"; only
		// the bar labels tell the currencies apart.
		soulgem1.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "get1"));
		soulgem10.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "get10"));
		summonPoint1.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "get1"));
		summonPoint10.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "get10"));
		friendPoint1.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "get1"));
		friendPoint10.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "gacha", "get10"));
        
		// Tap and press-end are both routed to purchase, so either gesture starts a draw request.
		UIEventListener listener = soulgem1.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += purchase;
		listener.OnPressEndDelegateList += purchase;

		listener = soulgem10.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += purchase;
		listener.OnPressEndDelegateList += purchase;

		listener = summonPoint1.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += purchase;
		listener.OnPressEndDelegateList += purchase;

		listener = summonPoint10.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += purchase;
		listener.OnPressEndDelegateList += purchase;
		
		listener = friendPoint1.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += purchase;
		listener.OnPressEndDelegateList += purchase;
		
		listener = friendPoint10.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += purchase;
		listener.OnPressEndDelegateList += purchase;
		
		// The page starts hidden; it appears only through show, which also fills the countdown.
		hide();
	}
	
	/// <summary>
	/// The countdown is 30 minus the tribe's gachaCounter, placed into the locale format string;
	/// for example, a counter of 12 shows 18.
	/// </summary>
	private void updateInfo() {
        desc.setText(string.Format(dbManager.localeString("dialogs", "gacha5starCountdown"), 30-dbManager.tribeInfo.gachaCounter));
	}
	
	/// <summary>
	/// updateInfo runs before base.show so the countdown is current the moment the page appears.
	/// </summary>
	public override void show() {
		updateInfo();
		base.show();
	}

	/// <summary>
	/// The button's UIComponent id, not which field it is, picks the request. Ids 1 and 2 give type
	/// 2 with 15 or 150, ids 3 and 4 give type 3 with 1000 or 10000, and ids 5 and 6 give type 4
	/// with 100 or 1000. Each 10-draw amount is ten times its 1-draw amount, and an analytics event
	/// records the currency and the draw count.
	/// </summary>
	public void purchase(GameObject go) {
		switch(go.GetComponent<UIComponent>().id) {
		case 1:
			houseDialogs.resourceType = 2;
			houseDialogs.resourceAmount = 15;
            AnalyticsManager.gachaEvent("Soulgem", "1");
			break;
		case 2:
			houseDialogs.resourceType = 2;
			houseDialogs.resourceAmount = 150;
            AnalyticsManager.gachaEvent("Soulgem", "10");
			break;
		case 3:
			houseDialogs.resourceType = 3;
			houseDialogs.resourceAmount = 1000;
            AnalyticsManager.gachaEvent("SummonPoint", "1");
			break;
		case 4:
			houseDialogs.resourceType = 3;
			houseDialogs.resourceAmount = 10000;
            AnalyticsManager.gachaEvent("SummonPoint", "10");
			break;
		case 5:
			houseDialogs.resourceType = 4;
			houseDialogs.resourceAmount = 100;
            AnalyticsManager.gachaEvent("FriendPoint", "1");
			break;
		case 6:
			houseDialogs.resourceType = 4;
			houseDialogs.resourceAmount = 1000;
            AnalyticsManager.gachaEvent("FriendPoint", "10");
			break;
		// Any other id returns before the trigger, so nothing starts and resourceType and
		// resourceAmount keep the values they already held.
		default:
			return;
		}
		// The trigger is turned on only after both fields are written, so the listener reads a
		// matching type and amount.
		houseDialogs.purchaseGacha.turnOn();
	}
}
