/*
 * Ends a discovery by its id and returns the gifts the server grants. The extension queues the
 * command and polls each frame until it completes, then hands the parsed items to the callback.
 */
using UnityEngine;
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCendDiscoverExt
{
	public static IEnumerator endExplore(this DatabaseManager dbm, int productionCode, System.Action<ItemInfoObject[]> resultItem)
	{
		DBCendDiscover endExplore = new DBCendDiscover(dbm, productionCode);
		dbm.commandQueue.push(endExplore);

		while (endExplore.executing != DBCommandBase.Status.completed)
			yield return null;

		resultItem(endExplore.resultItem);
	}
}

public class DBCendDiscover : DBCommandBase
{
	public ItemInfoObject[] resultItem;

	public DBCendDiscover(DatabaseManager dbm,int productionCode) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/endDiscover";
		apiDebugCode = "TEDC";

		data["discoverId"] = productionCode;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;

		yield return dbm.StartCoroutine(send());

		if (result.isSuccess) {
			if (result.data.Contains("gifts")) {
				// Each "gifts" entry becomes one item, with -1 for a missing type or amount; e.g.
				// [{"type":3,"amount":10}] yields one item (3, 10). If the request fails or has no
				// "gifts", resultItem stays null and the callback receives null.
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
