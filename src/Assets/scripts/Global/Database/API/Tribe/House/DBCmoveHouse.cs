/*
 * Sends the position of every house in the tribe info to the server. The extension queues the
 * command and returns after one frame without waiting for it to run.
 */
using UnityEngine;
using System.Collections;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCmoveHouseExt
{
	public static IEnumerator moveHouse(this DatabaseManager dbm)
	{
		DBCmoveHouse moveHouse = new DBCmoveHouse(dbm);
		dbm.commandQueue.push(moveHouse);
		
		yield return null;
	}
}

public class DBCmoveHouse : DBCommandBase
{
	private class HousePositionPair
	{
		public int id;
		public int positionID;

		public HousePositionPair(int id, int positionID)
		{
			this.id = id;
			this.positionID = positionID;
		}

		public JsonData ToJson()
		{
			JsonData json = new JsonData();
			json["id"] = id;
			json["positionID"] = positionID;

			return json;
		}
	}

	public DBCmoveHouse(DatabaseManager dbm)
	: base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/moveHouse";
		apiDebugCode = "TMVH";

		// Positions are read here, when the command is built, so houses moved after queuing but
		// before sending keep their old positions in the request. Each house becomes {"id",
		// "positionID"}.
		data["houseList"] = new JsonData();
		foreach (HouseDynamicInfoObject house in dbm.tribeInfo.houses)
			data["houseList"].Add(new HousePositionPair(house.id, house.positionID).ToJson());
	}
}
