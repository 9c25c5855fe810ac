using System.Collections;

[APItype.InformServerWithACK]
public static class DBCevolutionDinoExt
{
	public static IEnumerator evolutionDino(this DatabaseManager dbm, int dinoID)
	{
		DBCevolutionDino evolutionDinoCommand = new DBCevolutionDino(dbm, dinoID);
		dbm.commandQueue.push(evolutionDinoCommand);

		while (evolutionDinoCommand.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

/// <summary> evolves a dino into its evoID with the relics of dinoEvoReq; the caller applies it to tribeInfo </summary>
public class DBCevolutionDino : DBCommandBase
{
	public DBCevolutionDino(DatabaseManager dbm, int dinoID) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/evolutionDino";
		apiDebugCode = "DAEV";

		data["dinoId"] = dinoID;
	}
}
