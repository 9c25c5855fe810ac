using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBClevelingDinoExt
{
	public static IEnumerator levelingDino(this DatabaseManager dbm, int dinoID, int[] tributeDinoIDs, int resourceType)
	{
		DBClevelingDino levelingDinoCommand = new DBClevelingDino(dbm, dinoID, tributeDinoIDs, resourceType);
		dbm.commandQueue.push(levelingDinoCommand);

		while (levelingDinoCommand.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

/// <summary> levels a dino up with tribute dinos, paid in coins (resourceType 1) or soul gems (2); the caller applies it to tribeInfo </summary>
public class DBClevelingDino : DBCommandBase
{
	public DBClevelingDino(DatabaseManager dbm, int dinoID, int[] tributeDinoIDs, int resourceType) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/levelingDino";
		apiDebugCode = "DALV";

		data["dinoId"] = dinoID;
		data["tributeIds"] = new JsonData();
		foreach (int id in tributeDinoIDs) data["tributeIds"].Add(id);
		data["resourceType"] = resourceType;
	}
}
