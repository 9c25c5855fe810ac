using System.Collections;
using LitJson;

[APItype.InformServerWithoutACK]
public static class DBCchangeRuneExt
{
	public static IEnumerator changeRune(this DatabaseManager dbm, int dinoID, int[] runeID)
	{
		DBCchangeRune changeRuneCommand = new DBCchangeRune(dbm, dinoID, runeID);
		dbm.commandQueue.push(changeRuneCommand);

		yield return null;
	}
}

/// <summary> the dino's rune slots after runes were put in from the backpack (a replaced rune is gone); the caller applies it to tribeInfo </summary>
public class DBCchangeRune : DBCommandBase
{
	public DBCchangeRune(DatabaseManager dbm, int dinoID, int[] runeID) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/changeRune";
		apiDebugCode = "DACR";

		data["dinoId"] = dinoID;
		data["runeID"] = new JsonData();
		foreach (int id in runeID) data["runeID"].Add(id);
	}
}
