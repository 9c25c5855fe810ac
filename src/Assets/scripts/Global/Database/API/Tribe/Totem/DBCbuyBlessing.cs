/*
 * Buys one blessing by id and waits, frame by frame, until the command completes. The caller gets
 * no result back from this coroutine.
 */
using UnityEngine;
using System.Collections;
using LitJson;

// a blessing for soul gems; it replaces the blessing of the same effect
[APItype.InformServerWithACK]
public static class DBCbuyBlessingExt
{
	public static IEnumerator buyBlessing(this DatabaseManager dbm, int blessingID)
	{
		DBCbuyBlessing buyBlessing = new DBCbuyBlessing(dbm, blessingID);
		dbm.commandQueue.push(buyBlessing);

		while (buyBlessing.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCbuyBlessing : DBCommandBase
{
	public DBCbuyBlessing(DatabaseManager dbm, int blessingID) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/buyBlessing";
		apiDebugCode = "TBBL";

		data["blessingId"] = blessingID;
	}
}
