/*
 * Buys a new building lot and waits for the server. The constructor sends only the caller's
 * position and resource type. On success, execute writes the answer's id, type, level, position
 * and profit start time into the same HouseDynamicInfoObject the caller passed, so the caller can
 * read the new lot from its own object once the wait ends.
 */
using UnityEngine;
using System.Collections;
using LitJson;

// a new building lot at the edge of the village; the new lot's id and position are the server's
[APItype.RequestingData]
public static class DBCcreateSpaceExt
{
	public static IEnumerator createSpace(this DatabaseManager dbm, HouseDynamicInfoObject space, int resourceType)
	{
		DBCcreateSpace createSpace = new DBCcreateSpace(dbm, space, resourceType);
		dbm.commandQueue.push(createSpace);

		while (createSpace.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCcreateSpace : DBCommandBase
{
	/// <summary>
	/// Kept so that execute can write the server's answer into the caller's object.
	/// </summary>
	HouseDynamicInfoObject space;

	public DBCcreateSpace(DatabaseManager dbm, HouseDynamicInfoObject space, int resourceType) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/createSpace";
		apiDebugCode = "TCSP";

		this.space = space;
		data["house"] = new JsonData();
		data["house"]["positionID"] = space.positionID;
		data["resourceType"] = resourceType;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());

		// When the request fails, the space keeps all the values the caller set, including its old
		// id.
		if (result.isSuccess)
		{
			JsonData house = result.data["house"];
			space.id = house.Int("id", space.id);
			space.type = house.Int("type", space.type);
			space.level = house.Int("level", space.level);
			space.positionID = house.Int("positionID", space.positionID);
			space.profitStartTime = house.Long("profitStartTime", space.profitStartTime);
		}
		executing = Status.completed;
	}
}
