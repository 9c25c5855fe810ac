using System.Collections;

[APItype.InformServerWithoutACK]
public static class DBCdinoSetDinoZooExt
{
	public static IEnumerator dinoSetDinoZoo(this DatabaseManager dbm, int dinoZooID, int dinoID)
	{
		DBCdinoSetDinoZoo dinoSetDinoZooCommand = new DBCdinoSetDinoZoo(dbm, dinoZooID, dinoID);
		dbm.commandQueue.push(dinoSetDinoZooCommand);

		yield return null;
	}
}

/// <summary> puts a dino in a zoo (dinoID -1: moves the zoo's dino out); the caller applies it to tribeInfo </summary>
public class DBCdinoSetDinoZoo : DBCommandBase
{
	public DBCdinoSetDinoZoo(DatabaseManager dbm, int dinoZooID, int dinoID) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/dinoSetDinoZoo";
		apiDebugCode = "DASZ";

		data["dinoZooId"] = dinoZooID;
		data["dinoId"] = dinoID;
	}
}
