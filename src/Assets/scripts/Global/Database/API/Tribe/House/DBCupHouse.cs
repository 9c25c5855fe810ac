/*
 * Upgrades a house, sending its id and current photoID under "house" along with the resource type.
 * The extension queues the command and returns after one frame without waiting for it to be sent.
 */
using UnityEngine;
using LitJson;
using System.Collections;

[APItype.InformServerWithoutACK]
public static class DBCupHouseExt
{
	public static IEnumerator upHouse(this DatabaseManager dbm, House house, int resourceType)
	{
		DBCupHouse upHouse = new DBCupHouse(dbm, house, resourceType);
		dbm.commandQueue.push(upHouse);

		yield return null;
	}
}

public class DBCupHouse : DBCommandBase
{
	public DBCupHouse(DatabaseManager dbm, House house, int resourceType) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/upHouse";
		apiDebugCode = "TUPH";

		data["house"] = new JsonData();
		data["house"]["id"] = house.id;
		data["house"]["photoID"] = house.photoID;
		data["resourceType"] = resourceType;
	}
}
