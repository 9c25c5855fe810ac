/*
 * Buys a photo skin for a house. The extension queues the command and yields each frame until it
 * completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCbuyHousePhotoExt
{
	public static IEnumerator buyHousePhoto(this DatabaseManager dbm, House house, int skinID, int resourceType, int cost)
	{
		DBCbuyHousePhoto buyHousePhoto = new DBCbuyHousePhoto(dbm,
												house,
												skinID,
												resourceType,
												cost);
		dbm.commandQueue.push(buyHousePhoto);

		while (buyHousePhoto.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCbuyHousePhoto : DBCommandBase
{
	public DBCbuyHousePhoto(DatabaseManager dbm, House house, int skinID, int resourceType, int cost)
	: base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/buyHousePhoto";
		apiDebugCode = "TBHP";

		data["house"] = new JsonData();
		data["house"]["id"] = house.id;
		// The skin being bought is sent as "photoID", not the house's current photoID. The house
		// itself supplies only its id.
		data["house"]["photoID"] = skinID;
		data["resourceType"] = resourceType;
	}
}
