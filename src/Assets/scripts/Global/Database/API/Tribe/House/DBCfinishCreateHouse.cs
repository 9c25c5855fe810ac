/*
 * Tells the server a house has finished building, sending only its id under "house". The extension
 * queues the command and returns after one frame without waiting for it to run, so callers get no
 * result back.
 */
using UnityEngine;
using System.Collections;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCfinishCreateHouseExt
{
	public static IEnumerator finishCreateHosue(this DatabaseManager dbm, House house)
	{
		DBCfinishCreateHosue finishCreateHosue = new DBCfinishCreateHosue(dbm, house);
		dbm.commandQueue.push(finishCreateHosue);
		
		yield return null;
	}
}

public class DBCfinishCreateHosue : DBCommandBase
{
	public DBCfinishCreateHosue(DatabaseManager dbm, House house) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/finishCreateHouse";
		apiDebugCode = "TFCH";

		data["house"] = new JsonData();
		data["house"]["id"] = house.id;
	}
}
