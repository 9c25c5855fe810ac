using System.Collections;

[APItype.InformServerWithoutACK]
public static class DBCreleaseDinoExt
{
	public static IEnumerator releaseDino(this DatabaseManager dbm, int dinoID)
	{
		DBCreleaseDino releaseDinoCommand = new DBCreleaseDino(dbm, dinoID);
		dbm.commandQueue.push(releaseDinoCommand);

		yield return null;
	}
}

/// <summary> releases (removes) a dino, out of its zoo if it lives in one; the caller applies it to tribeInfo </summary>
public class DBCreleaseDino : DBCommandBase
{
	public DBCreleaseDino(DatabaseManager dbm, int dinoID) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/releaseDino";
		apiDebugCode = "DARL";

		data["dinoId"] = dinoID;
	}
}
