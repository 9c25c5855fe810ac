/*
 * Sells a house by sending its id under "house". The extension queues the command and yields each
 * frame until it completes, returning nothing to the caller.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public static class DBCsellHouseExt
{
	public static IEnumerator sellHouse(this DatabaseManager dbm, House house)
	{
		DBCsellHouse sellHouse = new DBCsellHouse(dbm, house);
		dbm.commandQueue.push(sellHouse);

		while (sellHouse.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCsellHouse : DBCommandBase
{
	public DBCsellHouse(DatabaseManager dbm, House house) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/sellHouse";
		apiDebugCode = "SLHS";

		data["house"] = new JsonData();
		data["house"]["id"] = house.id;
	}
}
