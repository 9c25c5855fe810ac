/*
 * Fills a scroll field with one BackpackRuneDisplay per backpack rune and reuses rows across
 * refreshes. Each refresh rebuilds the filtered, sorted rune list, creates only the rows still
 * missing, assigns items to rows by index, hides the surplus rows and then sizes the content.
 * initializingAdder must run first, because it sets the database and the optional drag controller
 * that gives each new row a drag handle.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackpackRuneScrollAdder : UIScrollFieldAdder {

	DatabaseManager dbManager;

	public Transform runeDisplayPrefab;

	RuneEditDialog dragCtrl;

	List<ItemInfoObject> runeList = new List<ItemInfoObject>();

	List<Transform> items = new List<Transform>();

	public void initializingAdder(RuneEditDialog dragCtrl) {
		dbManager = DatabaseManager.getRuntime();
		this.dragCtrl = dragCtrl;
		base.initializingAdder();
	}

	public override void updateScrollFieldElements() {
		getRuneList();
		
		// Rows are only added here, never destroyed, so going from 5 runes to 3 keeps 5 rows and
		// hides the last 2.
		if (items.Count < runeList.Count) {
			for (int i = items.Count;i<runeList.Count;i++) {
				createNewElement(i);
			}
		}

		for (int i = 0;i<items.Count;i++) {
			if (i < runeList.Count) {
				items[i].GetComponent<BackpackRuneDisplay>().setItem(runeList[i]);
				showAnItem(items[i]);
			}else{
				hideAnItem(items[i]);
			}
		}
		content.width = scrollField.width;
		// Up to three runes, the content matches the field. Beyond that, 4 rows of height h give
		// padding.y + padding.w + 4 × (h + margin.y + margin.w).
		if (runeList.Count <= 3) {
			content.height = scrollField.height;
		}else{
			content.height = padding.y + padding.w;
			content.height += items[0].GetComponent<UIComponent>().height * runeList.Count;
			content.height += (margin.y + margin.w) * runeList.Count;
		}

	}

	void getRuneList() {
		runeList.Clear();
		
		foreach (ItemInfoObject item in dbManager.tribeInfo.backpack) {
			// Only types 100 through 500 with a positive amount count. Sorting by type keeps rows
			// in the same order between refreshes.
			if (item.type >= 100 && item.type < 501 && item.amount > 0) {
				runeList.Add(item);
			}
		}

		runeList.Sort(
			(x, y) => {return x.type.CompareTo(y.type);}
		);
	}
	
	protected override void createNewElement(int i) {
		var runeDisplay = (Transform)Instantiate(runeDisplayPrefab);
		runeDisplay.GetComponent<BackpackRuneDisplay>().initialize();
		items.Add(runeDisplay);
		
		content.addChild(runeDisplay.GetComponent<UIIcon>());

		// Drag handles are attached only when a drag controller was passed to initializingAdder.
		if (dragCtrl != null) {
			var runeDrager = (Transform)Instantiate(Resources.Load<Transform>("UI/HouseDialog/RuneDrager"));
			runeDisplay.GetComponent<UIIcon>().addChild(runeDrager.GetComponent<UIIcon>());
			runeDrager.parent = runeDisplay;
			runeDrager.localPosition = new Vector3(0, 0, - 0.1f);
			runeDrager.GetComponent<RuneDrager>().initialize(dragCtrl);
		}

		var position = new Vector3(1.64f, 0, -0.1f);
		
		float height = runeDisplay.GetComponent<UIComponent>().height;

		// The first row is centered below the top padding and margin. Each later row sits one row
		// height plus both vertical margins below the previous one.
		if (i == 0) {
			position.y = -(padding.y + margin.y + height/2f);
		}else{
			position.y = items[i-1].localPosition.y;
			position.y -= height + margin.w + margin.y;
		}

		runeDisplay.localPosition = position;
	}
}
