/*
 * Hosts the blessing list. initialize sets up the scroll adder. purchaseBlessing buys on the
 * server and then mirrors the purchase in the local tribe data. gotoShop forwards to the parent
 * TotemEditDialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PurchaseBlessingPage : UIIcon 
{
	private DatabaseManager dbManager;

	private TotemEditDialog totemEditDialog;
	private PurchaseBlessingScrollAdder purchaseBlessingScrollAdder;
	
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();

		totemEditDialog = transform.parent.GetComponent<TotemEditDialog>();
		purchaseBlessingScrollAdder = transform.Find("ScrollField").GetComponent<PurchaseBlessingScrollAdder>();
		
		purchaseBlessingScrollAdder.initializingAdder();
		
		hide();
	}
	
	public IEnumerator purchaseBlessing(DatabaseManager.BlessingID type)
	{
		// The connecting splash stays up until the server call below has finished.
		SystemDialog.showConnectingSplash(0.1f);
		
		yield return StartCoroutine(DBCbuyBlessingExt.buyBlessing(dbManager, (int)type));
		
		SystemDialog.hideConnectingSplash();
		
		BlessingStaticInfoObject data = dbManager.blessingSettings[type];
		
		// The new blessing ends data.time milliseconds after the current time.
		long endTime = DatabaseManager.now + data.time;
		BlessingDynamicInfoObject newBlessing = new BlessingDynamicInfoObject(type, endTime);
		if(data.type == DatabaseManager.BlessingEffect.houseProfit)
			GameObject.Find("Managers").GetComponent<SLGHouseManager>().updateProfitSpeed();
		
		dbManager.tribeInfo.soulGem -= data.cost;
		// All blessings with the same effect type are removed before the add, so that type is left
		// with only the new entry.
		dbManager.tribeInfo.blessings.RemoveAll(x=>dbManager.blessingSettings[x.id].type == data.type);
		dbManager.tribeInfo.blessings.Add(newBlessing);
		
		// The spent cost is passed on to the shop's store-event update.
		yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, data.cost));
	}
	
	public void gotoShop()
	{
		totemEditDialog.gotoShop();
	}
}
