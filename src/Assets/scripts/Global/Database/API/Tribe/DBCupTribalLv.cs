using UnityEngine;
using System.Collections;
using LitJson;

// the tribe has reached the exp of the next level (the caller raises tribalLevel itself)
[APItype.InformServerWithACK]
public static class DBCupTribalLvExt
{
	public static IEnumerator upTribalLv(this DatabaseManager dbm)
	{
		DBCupTribalLv upTribalLv = new DBCupTribalLv(dbm);
		dbm.commandQueue.push(upTribalLv);

		while (upTribalLv.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCupTribalLv : DBCommandBase
{
	public DBCupTribalLv(DatabaseManager dbm) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/upTribalLv";
		apiDebugCode = "TUTL";
	}
}
