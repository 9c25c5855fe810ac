
/*
 * Shows one market offer: the item, its price with the currency icon and colour, and a sold-out
 * state once bought. setItem stores the offer and redraws it, and show redraws from the stored
 * offer. Pressing buy sends this display's inherited id to MarketPage.buy, which uses it as an
 * index into the market goods list.
 */
using UnityEngine;

public class MarketItemDisplay : UIIcon {
	// database
	private DatabaseManager dbManager;

	// page
	private MarketPage marketPage;

	// child elements
	private ItemDisplay itemDisplay;
	private SpriteRenderer resourceIcon;
	private UILabel costLabel;
	private UIButton buyBtn;
	private UIIcon soldoutIcon;

	private MarketItemInfoObject goods;

	public void initialize(MarketPage marketPage) {
		dbManager = DatabaseManager.getRuntime();

		this.marketPage = marketPage;

		itemDisplay = transform.Find("ItemDisplay").GetComponent<ItemDisplay>();
		itemDisplay.initialize(true);
		buyBtn = transform.Find("BuyBtn").GetComponent<UIButton>();

		resourceIcon = buyBtn.transform.Find("Gold_Small").GetComponent<SpriteRenderer>();
		costLabel = buyBtn.transform.Find("CostLabel").GetComponent<UILabel>();

		soldoutIcon = transform.Find("icon_soldout").GetComponent<UIIcon>();
			
		UIEventListener listener = buyBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += buy;
		listener.OnPressEndDelegateList += buy;
	}

	public void setItem(MarketItemInfoObject goods) {
		this.goods = goods;
		
		updateInfo();
	}

	private void updateInfo() {
		// Nothing is drawn until an offer has been set, so calling show before setItem leaves the
		// previous content in place.
		if (goods == null) {
			return;
		}

		// set item
		itemDisplay.setItem(goods.item);

		// set cost
		resourceIcon.sprite = dbManager.getItemIcon(goods.resourceType);
		costLabel.text = goods.resourceAmount.ToString();
		costLabel.color = dbManager.getCurrencyColor((DatabaseManager.ItemType)goods.resourceType);
		UILabel.centerWithIcon(resourceIcon.GetComponent<UIIcon>(), costLabel,
		                       buyBtn.transform.position + Vector3.back * 0.1f, 0.08f);

		// enable/disable
		buyBtn.enabled = !goods.bought;

		// mark as soldout if
		if (goods.bought) {
			// A bought offer keeps its price visible but at half alpha on both the icon and the
			// label, with the sold-out icon shown and the button disabled.
			resourceIcon.color = new Color(1, 1, 1, 0.5f);
			Color c = costLabel.color;
			c.a = 0.5f;
			costLabel.color = c;
			soldoutIcon.show();
		} else {
			resourceIcon.color = Color.white;
			soldoutIcon.hide();
		}
	}
	
	public override void show() {
		updateInfo();
		base.show();
	}

	public override void hide() {
		soldoutIcon.hide();
		base.hide();
	}

	public void buy(GameObject go) {
		marketPage.buy(id);
	}
}
