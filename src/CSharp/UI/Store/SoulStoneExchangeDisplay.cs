/*
 * One row in the soul gem exchange list, showing the coin offer and the soul gem price. Its buy
 * button forwards the press to the dialog's callback.
 */
using UnityEngine;

public class SoulStoneExchangeDisplay : UIIcon {
	public TextMeshEx coinAmount;
	public TextMeshEx soulStoneAmount;
	public UIButton buyButton;
	
	public CashItemInfoObject infoObject;

	VoidDelegate callBackDelegate;

	public void initialize(VoidDelegate _callBackDelegate){
		buyButton.GetComponent<UIEventListener> ().OnTapDelegateList += buttonUse;
		buyButton.GetComponent<UIEventListener> ().OnPressEndDelegateList += buttonUse;
		transform.Find ("BuyButton/Label").GetComponent<TextMeshEx>().setText (GameObject.Find ("Database").GetComponent<DatabaseManager> ().localeString (new object[]{ "dialogs", "shop", "exchange" }));
		// Only the first callback is kept, even if `initialize` is called again.
		if (callBackDelegate == null) {
			callBackDelegate = _callBackDelegate;
		}
		hide ();
	}

	public void setSoulStoneExchangeDisplay(CashItemInfoObject cashIteam){
		infoObject = cashIteam;
		coinAmount.setText (infoObject.gifts[0].offer.ToString ());
		soulStoneAmount.setText (infoObject.amount.ToString());
	}

	public void buttonUse(GameObject go){
		// Passes the row's own GameObject, not the button, so the dialog can read `infoObject`
		// from it.
		callBackDelegate (gameObject);
	}
}
