using System.Collections;

[APItype.InformServerWithoutACK]
public static class DBCdinoFeedingExt
{
	public static IEnumerator dinoFeeding(this DatabaseManager dbm, int dinoID, int resourceType, int cost)
	{
		DBCdinoFeeding dinoFeedingCommand = new DBCdinoFeeding(dbm, dinoID, resourceType, cost);
		dbm.commandQueue.push(dinoFeedingCommand);

		yield return null;
	}
}

/// <summary> feeds a hungry dino (coins, resourceType 1, or soul gems, 2): it starts healing; the caller applies it to tribeInfo </summary>
public class DBCdinoFeeding : DBCommandBase
{
	public DBCdinoFeeding(DatabaseManager dbm, int dinoID, int resourceType, int cost) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/dinoFeeding";
		apiDebugCode = "DAFD";

		data["dinoId"] = dinoID;
		data["resourceType"] = resourceType;
		data["cost"] = cost;
	}
}
