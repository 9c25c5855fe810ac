/*
 * Pays soul gems to finish a house build early, sending the house id nested under "house" and the
 * gem amount at top level. The extension queues the command and yields each frame until it
 * completes, but it returns no result.
 */
using UnityEngine;
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCspeedUpCreateHouseExt
{
	public static IEnumerator speedUpCreateHouse(this DatabaseManager dbm, House house, int soulGem)
	{
		DBCspeedUpCreateHouse speedUpCreateHouse = new DBCspeedUpCreateHouse(dbm, house, soulGem);
		dbm.commandQueue.push(speedUpCreateHouse);

		while (speedUpCreateHouse.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCspeedUpCreateHouse : DBCommandBase
{
	public DBCspeedUpCreateHouse(DatabaseManager dbm, House house, int soulGem) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/speedUpCreateHouse";
		apiDebugCode = "TSCH";

		data["house"] = new JsonData();
		data["house"]["id"] = house.id;
		data["soulGem"] = soulGem;
	}
}
