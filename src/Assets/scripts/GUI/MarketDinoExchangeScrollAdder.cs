
/*
 * Fills the exchange page's scroll field with one display per dino type held in the backpack, most
 * pieces first. updateInfo collects the data, grows the display list when needed, gives data to
 * the first displays and hides the rest, then sizes the content area. Displays are only added
 * here, never removed, and surplus ones are hidden and reused on later calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarketDinoExchangeScrollAdder : UIScrollFieldAdder {
	// database manager
	private DatabaseManager dbManager;

	// page
	private MarketDinoExchangePage dinoExchangePage;

	// hint used when no dino piece exists
	private TextMeshEx hint;

	// prefab
	public Transform dinoExchangeDisplayPrefab;
	
	// underline list
	private List<Transform> items = new List<Transform>();
	private List<ItemInfoObject> data = new List<ItemInfoObject>();

	public void initialize(MarketDinoExchangePage dinoExchangePage) {
		dbManager = DatabaseManager.getRuntime();

		this.dinoExchangePage = dinoExchangePage;

		hint = dinoExchangePage.transform.Find("Hint").GetComponent<TextMeshEx>();

		base.initializingAdder();
	}
	
	public override void updateScrollFieldElements() {}

	public override void updateInfo() {
		getData();

		if (data.Count <= 0) {
			hint.setText(dbManager.localeString("dialogs", "market", "noDinoPieces"));
		} else {
			hint.setText(string.Empty);
		}
		
		// create others if backpack changed
		if (items.Count < data.Count) {
			// New displays are created from the current list size onwards, so each index is
			// created once, and each is positioned below the previous one.
			for (int i = items.Count; i < data.Count; ++i) {
				createNewElement(i);
			}
		}
		
		// set data and show
		for (int i = 0; i < items.Count; ++i) {
			if (i < data.Count) {
				items[i].GetComponent<MarketDinoExchangeDisplay>().setData(data[i]);
				showAnItem(items[i]);
			} else {
				hideAnItem(items[i]);
			}
		}
		
		// resize
		content.width = scrollField.width;
		// Up to two entries fill the visible field. Beyond that, the height is the padding plus
		// each entry's height and margins: padding 0.1+0.1, entry height 1 and margins 0.05+0.05
		// with three entries gives 0.2+3+0.3 = 3.5.
		if (data.Count <= 2) {
			content.height = scrollField.height;
		} else {
			content.height = padding.y + padding.w;
			content.height += items[0].GetComponent<UIComponent>().height * data.Count;
			content.height += (margin.y + margin.w) * data.Count;
		}
	}

	private void getData() {
		data.Clear();
		// add to data
		foreach (ItemInfoObject item in dbManager.tribeInfo.backpack) {
			if (1000 <= item.type && item.type < 2000 &&
			    item.amount > 0) 
			{
				data.Add(item);
			}
		}
		
		// sort in descending amount
		System.Comparison<ItemInfoObject> byAmountDescending = delegate (ItemInfoObject x, ItemInfoObject y) {
			return y.amount.CompareTo(x.amount);
		};
		data.Sort(byAmountDescending);
	}

	protected override void createNewElement(int i) {
		Transform item = (Transform)Instantiate(dinoExchangeDisplayPrefab);
		item.GetComponent<MarketDinoExchangeDisplay>().initialize(dinoExchangePage);

		items.Add(item);
		content.addChild(item.GetComponent<UIIcon>());

		Vector3 pos = new Vector3(0.02f, 0, -0.1f);
		float height = item.GetComponent<UIComponent>().height;
		// The first display sits below the top padding and margin; each later one is placed one
		// entry height plus both margins below the one before it.
		switch(i) {
		case 0:
			pos.y = - (padding.y + margin.y);
			break;
		default:
			pos.y= items[i-1].localPosition.y;
			pos.y -= height + margin.w + margin.y;
			break;
		}
		item.localPosition = pos;
	}
}
