/*
 * Tells the server that one blessing is gone, then returns after one frame without waiting for the
 * command.
 */
using UnityEngine;
using System.Collections;
using LitJson;

// a blessing whose time is up
[APItype.InformServerWithoutACK]
public static class DBCremoveBlessingExt
{
	public static IEnumerator removeBlessing(this DatabaseManager dbm, DatabaseManager.BlessingID blessingID)
	{
		DBCremoveBlessing removeBlessing = new DBCremoveBlessing(dbm, blessingID);
		dbm.commandQueue.push(removeBlessing);

		yield return null;
	}
}

public class DBCremoveBlessing : DBCommandBase
{
	public DBCremoveBlessing(DatabaseManager dbm, DatabaseManager.BlessingID blessingID) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/removeBlessing";
		apiDebugCode = "TRBL";

		// The enum goes out as its int value.
		data["blessingId"] = (int)blessingID;
	}
}
