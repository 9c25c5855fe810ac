using System.Collections;

[APItype.InformServerWithoutACK]
public static class DBClockExt
{
	public static IEnumerator lockDino(this DatabaseManager dbm, int dinoID, bool isLocked)
	{
		DBClock lockDinoCommand = new DBClock(dbm, dinoID, isLocked);
		dbm.commandQueue.push(lockDinoCommand);

		yield return null;
	}
}

/// <summary> locks or unlocks a dino (a locked dino is not offered as a tribute and can't be released); the caller applies it to tribeInfo </summary>
public class DBClock : DBCommandBase
{
	public DBClock(DatabaseManager dbm, int dinoID, bool isLocked) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/lockDino";
		apiDebugCode = "DALK";

		data["dinoId"] = dinoID;
		data["isLocked"] = isLocked;
	}
}
