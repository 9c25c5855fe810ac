/*
 * Tells the server a house build has started, sending its id, type and profitStartTime under
 * "house" and the resource type at top level. The extension queues the command and returns after
 * one frame without waiting for it to run.
 */
using UnityEngine;
using System.Collections;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCstartCreateHouseExt
{
	public static IEnumerator startCreateHosue(this DatabaseManager dbm, House house, int resourceType)
	{
		DBCstartCreateHosue startCreateHosue = new DBCstartCreateHosue(dbm, house, resourceType);
		dbm.commandQueue.push(startCreateHosue);
		
		yield return null;
	}
}

public class DBCstartCreateHosue : DBCommandBase
{
	public DBCstartCreateHosue(DatabaseManager dbm, House house, int resourceType) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/startCreateHouse";
		apiDebugCode = "TSCH";

		data["house"] = new JsonData();
		data["house"]["id"] = house.id;
		data["house"]["type"] = house.type;
		data["house"]["profitStartTime"] = house.profitStartTime;
		data["resourceType"] = resourceType;
	}
}
