using System.Collections;

[APItype.InformServerWithoutACK]
public static class DBCgrowingDinoExt
{
	public static IEnumerator growingDino(this DatabaseManager dbm, int dinoID)
	{
		DBCgrowingDino growingDinoCommand = new DBCgrowingDino(dbm, dinoID);
		dbm.commandQueue.push(growingDinoCommand);

		yield return null;
	}
}

/// <summary> grows a dino at a full level 10, 20, ... past it with its growing item; the caller applies it to tribeInfo </summary>
public class DBCgrowingDino : DBCommandBase
{
	public DBCgrowingDino(DatabaseManager dbm, int dinoID) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/growingDino";
		apiDebugCode = "DAGR";

		data["dinoId"] = dinoID;
	}
}
