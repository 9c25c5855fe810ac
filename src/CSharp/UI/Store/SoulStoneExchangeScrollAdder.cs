/*
 * Keeps a growing pool of exchange rows for the dialog's scroll field, matched to the shop's item
 * list. Rows are created on demand, laid out three per line, filled with item data, and hidden
 * when the list is shorter than the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoulStoneExchangeScrollAdder : UIScrollFieldAdder {
	
	List<Transform> items = new List<Transform>();
	public Transform soulStoneExchangePrefab;
	
	SoulStoneExchangeDialog soulStoneExchangeDialog;
	List<CashItemInfoObject> cashItemInfoObjectList;
	DatabaseManager dbManager;
	
	public override void initializingAdder ()
	{
		dbManager = DatabaseManager.getRuntime ();
		soulStoneExchangeDialog = transform.parent.gameObject.GetComponent<SoulStoneExchangeDialog> ();
		base.initializingAdder ();
	}
	
	public override void updateInfo ()
	{
		//If cashItemInfoObjectList.Count > items.Count, Additional UI settings -----------------------------
		cashItemInfoObjectList = dbManager.shop.storeItemList;
		// The pool only grows. Rows beyond the current list are hidden, not destroyed.
		if (items.Count < cashItemInfoObjectList.Count) {
			for (int i = items.Count; i < cashItemInfoObjectList.Count; i++) {
				createNewElement ( i );
			}
		}
		for (int i = 0; i < items.Count; i++) {
			SoulStoneExchangeDisplay display = items [i].GetComponent<SoulStoneExchangeDisplay>();
			if( i < cashItemInfoObjectList.Count ){
				display.setSoulStoneExchangeDisplay (cashItemInfoObjectList [i]);
				showAnItem( items[i] );
			}
			else {
				hideAnItem( items[i] );
			}
		}
		// The content height is forced to the field height only when there are six or fewer rows,
		// which is at most two lines of three. Otherwise it is left unchanged.
		content.width = scrollField.width;
		if (items.Count <= 6) {
			content.height = scrollField.height;
		}
	}
	
	protected override void createNewElement (int i)
	{
		Transform newTransform = GameObject.Instantiate (soulStoneExchangePrefab) as Transform;
		items.Add (newTransform);
		SoulStoneExchangeDisplay soulStoneShopDisplay = newTransform.GetComponent<SoulStoneExchangeDisplay> ();
		soulStoneShopDisplay.initialize (soulStoneExchangeDialog.buttonDelegate);
		content.addChild (soulStoneShopDisplay);
		Vector3 pos = new Vector3 (0f, 0f, -0.1f);
		//display 3 number in a line
		int lineNumber = (items.Count - 1) % 3;
		pos.x = 1.34f + 2f * lineNumber;
		lineNumber = (items.Count - 1) / 3;
		pos.y = -0.85f - 1.92f * lineNumber;
		newTransform.localPosition = pos;
	}
}
