/*
 * Keeps a growing pool of soul stone shop rows, matched to the shop's item list. Rows are created
 * on demand, laid out three per line, filled with item data, and hidden when the list is shorter
 * than the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoulStoneShopScrollAdder : UIScrollFieldAdder {

	List<Transform> items = new List<Transform>();
	public Transform soulStoneDisplayPrefab;
	
	SoulStoneShopDialog soulStoneShopDialog;
	List<CashItemInfoObject> cashItemInfoObjectList;
	DatabaseManager dbManager;
	
	public override void initializingAdder ()
	{
		dbManager = DatabaseManager.getRuntime ();
		soulStoneShopDialog = transform.parent.gameObject.GetComponent<SoulStoneShopDialog> ();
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
			SoulStoneShopDisplay display = items [i].GetComponent<SoulStoneShopDisplay>();
			if( i < cashItemInfoObjectList.Count ){
				display.setSoulStoneExchangeDisplay (cashItemInfoObjectList [i]);
				showAnItem( items[i] );
			}
			else {
				hideAnItem( items[i] );
			}
		}
		content.width = scrollField.width;
		// The content height is forced to the field height only when there are six or fewer rows.
		// Otherwise it is left unchanged.
		if (items.Count <= 6) {
			content.height = scrollField.height;
		}
	}
	
	protected override void createNewElement (int i)
	{
		Transform newTransform = GameObject.Instantiate (soulStoneDisplayPrefab) as Transform;
		items.Add (newTransform);
		SoulStoneShopDisplay soulStoneShopDisplay = newTransform.GetComponent<SoulStoneShopDisplay> ();
		soulStoneShopDisplay.initialize (soulStoneShopDialog.buttonDelegate);
		content.addChild (soulStoneShopDisplay);
		Vector3 pos = new Vector3 (0f, 0f, -0.1f);
		//display 3 number in a line
		int lineNumber = (items.Count - 1) % 3;
		pos.x = 0.75f + 1.5f * lineNumber;
		lineNumber = (items.Count - 1) / 3;
		pos.y = -1.1f - 1.91f * lineNumber;
		newTransform.localPosition = pos;
	}
}
