using UnityEngine;
using System.Collections;
using LitJson;

// the ghost fires that attackers left in the village are collected (exp and summon points)
[APItype.InformServerWithoutACK]
public static class DBCreceiveGhostFiresExt
{
	public static IEnumerator receiveGhostFires(this DatabaseManager dbm)
	{
		DBCreceiveGhostFires receiveGhostFires = new DBCreceiveGhostFires(dbm);
		dbm.commandQueue.push(receiveGhostFires);

		yield return null;
	}
}

public class DBCreceiveGhostFires : DBCommandBase
{
	public DBCreceiveGhostFires(DatabaseManager dbm) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/receiveGhostFires";
		apiDebugCode = "TRGF";
	}
}
