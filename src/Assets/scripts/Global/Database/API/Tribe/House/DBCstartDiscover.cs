/*
 * Starts a discovery in a house, sending the discovery id (productionCode), the house id and the
 * resource type. The extension queues the command and yields each frame until it completes. The
 * same "discoverId" key is sent by the end and speed-up discovery commands.
 */
using UnityEngine;
using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCstartDiscoverExt
{
	public static IEnumerator startExplore(this DatabaseManager dbm, int houseID, int productionCode, int resourceType)
	{
		DBCstartDiscover startExplore = new DBCstartDiscover(dbm, houseID, productionCode, resourceType);
		dbm.commandQueue.push(startExplore);

		while (startExplore.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCstartDiscover : DBCommandBase
{
	public DBCstartDiscover(DatabaseManager dbm, int houseID, int productionCode, int resourceType) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/startDiscover";
		apiDebugCode = "TSDV";

		data["discoverId"] = productionCode;
		data["houseId"] = houseID;
		data["resourceType"] = resourceType;
	}
}
