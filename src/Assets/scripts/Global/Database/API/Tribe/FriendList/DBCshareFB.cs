/*
 * Asks the server to record a share and reports the outcome. The extension queues the command and
 * polls each frame until execute marks it completed, then calls the callback with the copied
 * success flag, so the callback must not be null.
 */
using UnityEngine;
using System.Collections;

[APItype.InformServerWithACK]
public static class DBshareFBExt
{
	public static IEnumerator shareFB(this DatabaseManager dbm, System.Action<bool> isSuccessed)
	{
		DBCshareFB shareFB = new DBCshareFB(dbm);
		dbm.commandQueue.push(shareFB);
		while (shareFB.executing != DBCommandBase.Status.completed)
			yield return null;

		isSuccessed(shareFB.isSuccess);
	}
}

public class DBCshareFB : DBCommandBase
{
	public bool isSuccess;

	public DBCshareFB(DatabaseManager dbm) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/shareFB";
		apiDebugCode = "SRFB";
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;

		yield return dbm.StartCoroutine(send());
		isSuccess = result.isSuccess;

		executing = Status.completed;
	}
}
