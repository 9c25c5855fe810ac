using UnityEngine;
using System.Collections;
using LitJson;

// a tribal event is over (eventType = TribalEventType, 18 = a theater ad); friendID = the friend who asked for help
[APItype.InformServerWithoutACK]
public static class DBCendTribalEventExt
{
	public static IEnumerator endTribalEvent(this DatabaseManager dbm, int eventType, int friendID)
	{
		DBCendTribalEvent endTribalEvent = new DBCendTribalEvent(dbm, eventType, friendID);
		dbm.commandQueue.push(endTribalEvent);

		yield return null;
	}
}

public class DBCendTribalEvent : DBCommandBase
{
	public DBCendTribalEvent(DatabaseManager dbm, int eventType, int friendID) : base(dbm)
	{
		priority = 100;
		targetAPI = "TribalAction/endTribalEvent";
		apiDebugCode = "TETE";

		data["eventType"] = eventType;
		data["friendId"] = friendID;
	}
}
