using UnityEngine;
using System.Collections;
using LitJson;

// the zoo's building time is over
[APItype.InformServerWithoutACK]
public static class DBCfinishCreateDinoZooExt
{
	public static IEnumerator finishCreateDinoZoo(this DatabaseManager dbm, Zoo zoo)
	{
		DBCfinishCreateDinoZoo finishCreateDinoZoo = new DBCfinishCreateDinoZoo(dbm, zoo);
		dbm.commandQueue.push(finishCreateDinoZoo);

		yield return null;
	}
}

public class DBCfinishCreateDinoZoo : DBCommandBase
{
	Zoo zoo;

	public DBCfinishCreateDinoZoo(DatabaseManager dbm, Zoo zoo) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/finishCreateDinoZoo";
		apiDebugCode = "TFDZ";

		this.zoo = zoo;
	}

	public override IEnumerator execute()
	{
		// the id comes with the answer of createDinoZoo, which may still be on its way when this is queued
		data["dinoZoo"] = new JsonData();
		data["dinoZoo"]["id"] = zoo.id;
		yield return dbm.StartCoroutine(base.execute());
	}
}
