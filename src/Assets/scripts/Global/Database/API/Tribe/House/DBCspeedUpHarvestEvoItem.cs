/*
 * Pays soul gems to finish an evolution item early, sending profitType as "evoItemId" plus the gem
 * amount. The extension queues the command and yields each frame until it completes, but the
 * caller gets no result back.
 */
using UnityEngine;
using System.Collections;

[APItype.InformServerWithACK]
public static class DBCspeedUpHarvestEvoItemExt
{
	public static IEnumerator speedUpHarvestEvoItem(this DatabaseManager dbm, int profitType, int soulGem)
	{
		DBCspeedUpHarvestEvoItem speedUpHarvestEvoItem = new DBCspeedUpHarvestEvoItem(dbm, profitType, soulGem);
		dbm.commandQueue.push(speedUpHarvestEvoItem);

		while (speedUpHarvestEvoItem.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCspeedUpHarvestEvoItem : DBCommandBase
{
	public DBCspeedUpHarvestEvoItem(DatabaseManager dbm, int profitType, int soulGem) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/speedUpHarvestEvoItem";
		apiDebugCode = "SHEI";

		data["evoItemId"] = profitType;
		data["soulGem"] = soulGem;
	}
}
