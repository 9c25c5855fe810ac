using UnityEngine;
using System.Collections;
using LitJson;

// the totem skin (a dino of the dino book) the caller has put in tribeInfo.photoID_Totem
[APItype.InformServerWithoutACK]
public static class DBCupTotemExt
{
	public static IEnumerator upTotem(this DatabaseManager dbm)
	{
		DBCupTotem upTotem = new DBCupTotem(dbm);
		dbm.commandQueue.push(upTotem);

		yield return null;
	}
}

public class DBCupTotem : DBCommandBase
{
	public DBCupTotem(DatabaseManager dbm) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/upTotem";
		apiDebugCode = "TUTM";

		data["totem"] = dbm.tribeInfo.photoID_Totem;
	}
}
