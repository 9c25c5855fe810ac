/*
 * One row in the soul stone shop, showing the USD price, the soul stone amount and an optional
 * bonus badge. Its buy button forwards the press to the dialog's callback.
 */
using UnityEngine;

public class SoulStoneShopDisplay : UIIcon {
	public TextMeshEx bounsTittle;
	public TextMeshEx amount;
	public TextMeshEx cost;
	public UIButton buyButton;
	public UIIcon bouns;
	public UIIcon noBouns;
	
	public CashItemInfoObject infoObject;

	VoidDelegate callBackDelegate;
	
	public void initialize(VoidDelegate _callBackDelegate){
		buyButton.GetComponent<UIEventListener> ().OnTapDelegateList += buttonUse;
		buyButton.GetComponent<UIEventListener> ().OnPressEndDelegateList += buttonUse;
		transform.Find ("Buy/Label").GetComponent<TextMeshEx>().setText (GameObject.Find ("Database").GetComponent<DatabaseManager> ().localeString (new object[]{ "dialogs", "shop", "buy" }));
		// Only the first callback is kept, even if `initialize` is called again.
		if (callBackDelegate == null) {
			callBackDelegate = _callBackDelegate;
		}
		hide ();
	}

	public override void hide ()
	{
		// Both badge variants are hidden along with the row, and `setSoulStoneExchangeDisplay`
		// later shows one of them.
		bouns.hide ();
		noBouns.hide ();
		base.hide ();
	}
	
	public void setSoulStoneExchangeDisplay(CashItemInfoObject cashIteam){
		infoObject = cashIteam;
		// The price has two decimals; for example, 4.99 shows as "USD$4.99".
		cost.setText( "USD$" + infoObject.amount.ToString("0.00") );
		amount.setText ( infoObject.gifts[0].offer.ToString () );
		// A bonus shows only when the offer exceeds the original. For example, 120 against 100
		// shows "BONUS+20" in the tinted color.
		if (infoObject.gifts [0].offer > infoObject.gifts [0].original) {
			bounsTittle.setText ("BONUS<color=#D89FFF>+" + (infoObject.gifts [0].offer - infoObject.gifts [0].original).ToString () + "</color>");
			bouns.show ();
			noBouns.hide();
		} else {
			bouns.hide();
			noBouns.show();
		}
	}
	
	public void buttonUse(GameObject go){
		// Passes the row's own GameObject, so the dialog can read `infoObject` from it.
		callBackDelegate (gameObject);
	}
}
