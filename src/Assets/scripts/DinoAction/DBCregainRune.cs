using System.Collections;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCregainRuneExt
{
	public static IEnumerator regainRune(this DatabaseManager dbm, int dinoID, int[] runeID)
	{
		DBCregainRune regainRuneCommand = new DBCregainRune(dbm, dinoID, runeID);
		dbm.commandQueue.push(regainRuneCommand);

		while (regainRuneCommand.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

/// <summary> the dino's rune slots after a rune was taken off back to the backpack, for a soul gem; the caller applies it to tribeInfo </summary>
public class DBCregainRune : DBCommandBase
{
	public DBCregainRune(DatabaseManager dbm, int dinoID, int[] runeID) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/regainRune";
		apiDebugCode = "DARR";

		data["dinoId"] = dinoID;
		data["runeID"] = new JsonData();
		foreach (int id in runeID) data["runeID"].Add(id);
	}
}
