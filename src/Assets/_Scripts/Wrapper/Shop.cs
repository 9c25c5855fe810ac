/*
 * Holds the cash shop item list and the store promotion events, and works out which promotion
 * rewards a purchase earns. Static event definitions are keyed by id in storeEventData, and
 * per-player progress lives in storeEvents. updateStoreEvent pairs each event with its definition,
 * asks checkStoreEvent for the reward tiers reached, and removes events that are finished.
 * updateStoreEventWithUI then shows a dialog for each reward and adds its gifts to the tribe.
 */
using UnityEngine;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using LitJson;

public class Shop : MonoBehaviour
{
	// File name of cached store data
	public const string storeEventDataFilename = "storeEvent.dat";
	
	private DatabaseManager dbManager;
	
	public List<CashItemInfoObject> storeItemList = new List<CashItemInfoObject>();
	
	public Dictionary<int, StoreEventStaticInfoObject> storeEventData = new Dictionary<int, StoreEventStaticInfoObject>();
	public List<StoreEventDynamicInfoObejct> storeEvents = new List<StoreEventDynamicInfoObejct>();
	
	public void initialize(DatabaseManager dbManager) { this.dbManager = dbManager; }
	
	public void parseCashItemList(JsonData json)
	{
		storeItemList.Clear();
		if (json.Contains("itemList"))
			for (int i = 0; i < json["itemList"].Count; ++i)
				storeItemList.Add(new CashItemInfoObject(json["itemList"][i]));
	}

	#region Promotion events
	public void parseStoreEventData(string rawData)
	{
		storeEventData.Clear();
		
		JsonData jdata = JsonMapper.ToObject(rawData);
		for (int i = 0; i < jdata.Count; ++i)
		{
			var data = new StoreEventStaticInfoObject(jdata[i]);
			// Dictionary.Add throws on a repeated event id.
			storeEventData.Add(data.id, data);
		}
	}
	
	public IEnumerator updateStoreEventWithUI(bool isBuyingSoulgems, int consumed)
	{
		Pair<StoreEventStaticInfoObject, int>[] result = updateStoreEvent(isBuyingSoulgems, consumed);
		if (result.Length <= 0) yield break;
		
		for (int i = 0; i < result.Length; ++i)
		{
			yield return StartCoroutine(WindowManager.getRuntime().storeDialogs.storePromotionRewardInfoDialog.open(result[i].first, result[i].second, true));
			// Each reward is added to the tribe after its dialog coroutine finishes, one reward at
			// a time.
			foreach (var gift in result[i].first.gifts[result[i].second]) gift.addToTribe(dbManager.tribeInfo);
		}
	}
	
	public Pair<StoreEventStaticInfoObject, int>[] updateStoreEvent(bool isBuyingSoulgems, int consumed)
	{
		List<Pair<StoreEventStaticInfoObject, int>> res = new List<Pair<StoreEventStaticInfoObject, int>>();
		List<StoreEventDynamicInfoObejct> removes = new List<StoreEventDynamicInfoObejct>();
		
		foreach (StoreEventDynamicInfoObejct e in storeEvents)
		{
			// Every dynamic event needs a static entry with the same id; if none exists, the
			// indexer throws KeyNotFoundException.
			StoreEventStaticInfoObject data = storeEventData[e.id];
			int[] indexes = checkStoreEvent(e, data, isBuyingSoulgems, consumed);
			if (indexes != null && indexes.Length > 0)
			{
				for (int i = 0; i < indexes.Length; ++i)
				{
					res.Add(new Pair<StoreEventStaticInfoObject, int>(data, indexes[i]));
					StartCoroutine(data.fetchBannerImageToSprite());
				}
				if (!data.repeat) 
				{
					// Accumulating types stay active until the amount, already updated by
					// checkCoudictions, is strictly greater than the last threshold. Other
					// non-repeating types are dropped after their first reward.
					if (data.type == 1 || data.type == 4) { 	// also check amount due to coudictions
						if (e.amount > data.condictions[data.condictions.Length-1])
							removes.Add(e);
					}
					else
						removes.Add(e);
				}
			}
		}

		foreach (StoreEventDynamicInfoObejct r in removes)
		{
			storeEvents.Remove(r);
		}
		
		return res.ToArray();
	}
	
	private int[] checkStoreEvent(StoreEventDynamicInfoObejct e, StoreEventStaticInfoObject data, bool isBuyingSoulgems, int consumed)
	{
		// Out of date
		if (data.startTime > DatabaseManager.now || data.endTime < DatabaseManager.now)
			return new int[0];
		
		// Single-tier types always reward tier 0.
		int[] res = new int[]{ 0 };
		if (isBuyingSoulgems)
		{
			if (data.type == 1) 	// Accumulating
			{
				return checkCoudictions(e, data, consumed);
			}
			else if (data.type == 2) 	// Starting
			{
				// Fires only when this purchase amount equals the first condition exactly.
				if (consumed == data.condictions[0]) 
					return res;
			}
			else if (data.type == 3) 	// Threshold
			{
				if (consumed >= data.condictions[0])
					return res;
			}
		}
		else if (data.type == 4)
		{
			return checkCoudictions(e, data, consumed);
		}

		return new int[0];
	}

	private int[] checkCoudictions(StoreEventDynamicInfoObejct e, StoreEventStaticInfoObject data, int consumed)
	{
		List<int> res = new List<int>();
		int idx = 0;
		// Returns each threshold crossed by this purchase. For example, with thresholds
		// [100,300,500], an amount of 50 and 300 consumed, the total is 350, so tiers 0 and 1 are
		// returned and the amount becomes 350.
		while (data.condictions.Length > idx && e.amount + consumed >= data.condictions[idx])
		{
			if (e.amount < data.condictions[idx] && e.amount + consumed >= data.condictions[idx])
				res.Add(idx);
			
			idx ++;
			// For repeating events, passing the last threshold starts a new cycle with the
			// leftover. For example, with thresholds [100,200], an amount of 150 and 100 consumed,
			// tier 1 is returned, then the leftover 50 becomes the new amount.
			if (data.repeat && idx == data.condictions.Length) 
			{
				idx = 0;
				consumed = e.amount + consumed - data.condictions[data.condictions.Length-1];
				e.amount = 0;
			}
		}
		e.amount += consumed;

		return res.ToArray();
	}
	#endregion
}
