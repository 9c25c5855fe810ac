using System.Collections;

[APItype.InformServerWithACK]
public static class DBCaddDinoLimitExt
{
	public static IEnumerator addDinoLimit(this DatabaseManager dbm)
	{
		DBCaddDinoLimit addDinoLimitCommand = new DBCaddDinoLimit(dbm);
		dbm.commandQueue.push(addDinoLimitCommand);

		while (addDinoLimitCommand.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

/// <summary> buys dino space: dinoLimit + dinoSpaceGrowthAmount for dinoSpaceCost soul gems; the caller applies it to tribeInfo </summary>
public class DBCaddDinoLimit : DBCommandBase
{
	public DBCaddDinoLimit(DatabaseManager dbm) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/addDinoLimit";
		apiDebugCode = "TADL";
	}
}
