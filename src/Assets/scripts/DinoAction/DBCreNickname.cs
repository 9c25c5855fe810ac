/*
 * Queues a nickname change for one dino and returns after a single frame, without waiting for the
 * command to run, so the caller gets no server answer back.
 */
using System.Collections;

[APItype.InformServerWithoutACK]
public static class DBCreNicknameExt
{
	public static IEnumerator reNickname(this DatabaseManager dbm, int dinoID, string nickname)
	{
		DBCreNickname reNicknameCommand = new DBCreNickname(dbm, dinoID, nickname);
		dbm.commandQueue.push(reNicknameCommand);

		yield return null;
	}
}

/// <summary> a dino's new nickname; the caller applies it to tribeInfo </summary>
public class DBCreNickname : DBCommandBase
{
	public DBCreNickname(DatabaseManager dbm, int dinoID, string nickname) : base(dbm)
	{
		priority = 100;
		targetAPI = "DinoAction/reNickname";
		apiDebugCode = "DARN";

		data["dinoId"] = dinoID;
		data["nickname"] = nickname;
	}
}
