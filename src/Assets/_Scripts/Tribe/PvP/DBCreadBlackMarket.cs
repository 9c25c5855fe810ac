/*
 * Loads the black-market listing into dbm.lasetMarketResetTime and dbm.marketGoods. With
 * forceRefresh it calls the reset API instead of the read API, and both responses are handled the
 * same way. The extension waits until the command is completed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.RequestingData]
public static class DBCreadBlackMarketExt
{
	public static IEnumerator readMarketData(this DatabaseManager dbm, bool forceRefresh = false)
	{
		DBCreadBlackMarket readMarketData = new DBCreadBlackMarket(dbm, forceRefresh);
		dbm.commandQueue.push(readMarketData);
		
		while (readMarketData.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

public class DBCreadBlackMarket : DBCommandBase {
	public DBCreadBlackMarket(DatabaseManager dbm, bool forceRefresh) : base(dbm)
	{
		priority = 100;
		if(forceRefresh)
		{
			targetAPI = "TribalAction/resetBlackMarket";
		}
		else
		{
			targetAPI = "TribalAction/readBlackMarket";
		}
		apiDebugCode = "TRBM";
	}
	
	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine (send ());

		if(result.isSuccess)
		{
			// A missing resetTime is stored as -1.
			dbm.lasetMarketResetTime = JsonToValue.Long(result.data["blackMarket"], "resetTime", -1);
			// Goods are cleared only on success, so a failed call keeps the previous list, which
			// is then refilled in the server's order.
			dbm.marketGoods.Clear();
			for(int i=0; i<result.data["blackMarket"]["itemIdList"].Count; i++)
			{
				dbm.marketGoods.Add(new MarketItemInfoObject(result.data["blackMarket"]["itemIdList"][i]));
			}
		}
		executing = Status.completed;
	}
}
