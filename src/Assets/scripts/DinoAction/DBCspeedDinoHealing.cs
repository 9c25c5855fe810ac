using System.Collections;

[APItype.InformServerWithACK]
public static class DBCspeedDinoHealingExt
{
	public static IEnumerator speedDinoHealing(this DatabaseManager dbm, int dinoID, bool isClover)
	{
		DBCspeedDinoHealing speedDinoHealingCommand = new DBCspeedDinoHealing(dbm, dinoID, isClover);
		dbm.commandQueue.push(speedDinoHealingCommand);

		while (speedDinoHealingCommand.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

/// <summary> heals a feeding dino at once, paid in clovers or soul gems; the caller applies it to tribeInfo </summary>
public class DBCspeedDinoHealing : DBCommandBase
{
	public DBCspeedDinoHealing(DatabaseManager dbm, int dinoID, bool isClover) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/speedDinoHealing";
		apiDebugCode = "DASH";

		data["dinoId"] = dinoID;
		data["isClover"] = isClover;
	}
}
