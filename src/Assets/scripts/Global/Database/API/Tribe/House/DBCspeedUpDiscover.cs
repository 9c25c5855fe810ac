/*
 * Pays soul gems to finish a discovery early and returns the gifts granted. The extension queues
 * the command and polls each frame until execute completes, then calls the callback with the
 * parsed items.
 */
using UnityEngine;
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCspeedUpDiscoverExt
{
	public static IEnumerator speedupExplore(this DatabaseManager dbm, int productionCode, int soulGem, System.Action<ItemInfoObject[]> resultItem)
	{
		DBCspeedUpDiscover speedupExplore = new DBCspeedUpDiscover(dbm, productionCode, soulGem);
		dbm.commandQueue.push(speedupExplore);

		while (speedupExplore.executing != DBCommandBase.Status.completed)
			yield return null;

		resultItem(speedupExplore.resultItem);
	}
}

public class DBCspeedUpDiscover : DBCommandBase
{
	public ItemInfoObject[] resultItem;

	public DBCspeedUpDiscover(DatabaseManager dbm, int productionCode, int soulGem) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/speedUpDiscover";
		apiDebugCode = "TSDV";

		data["discoverId"] = productionCode;
		data["soulGem"] = soulGem;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;

		yield return dbm.StartCoroutine(send());

		if (result.isSuccess) {
			if (result.data.Contains("gifts")) {
				// Each "gifts" entry becomes one item, with -1 for a missing type or amount, so
				// two entries give a two-item array. If the request fails or no "gifts" key is
				// present, resultItem stays null and the callback receives null.
				resultItem = new ItemInfoObject[result.data["gifts"].Count];

				for (int a = 0; a < resultItem.Length; ++a) {
					resultItem[a] = new ItemInfoObject(
														result.data["gifts"][a].Int("type", -1),
														result.data["gifts"][a].Int("amount", -1)
														);
				}
			}
		}

		executing = Status.completed;
	}
}
