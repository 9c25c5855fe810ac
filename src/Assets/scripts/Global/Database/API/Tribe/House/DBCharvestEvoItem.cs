/*
 * Collects a finished evolution item, sending profitType as "evoItemId". The extension queues the
 * command and yields each frame until it completes, so callers can wait on it, but it returns no
 * result.
 */
using UnityEngine;
using System.Collections;

[APItype.InformServerWithACK]
public static class DBCharvestEvoItemExt
{
	public static IEnumerator harvestEvoItem(this DatabaseManager dbm, int profitType)
	{
		DBCharvestEvoItem harvestEvoItem = new DBCharvestEvoItem(dbm, profitType);
		dbm.commandQueue.push(harvestEvoItem);

		while (harvestEvoItem.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCharvestEvoItem : DBCommandBase
{
	public DBCharvestEvoItem(DatabaseManager dbm, int profitType) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/harvestEvoItem";
		apiDebugCode = "THEI";

		data["evoItemId"] = profitType;
	}
}
