using System;
using System.Collections;
using LitJson;

/*
extension function of DatabaseManager
Usage: after the Facebook profile was sent (seandFBInfo), claim the link reward (it comes by mail)

StartCoroutine( databaseManager.linkFB((bool rewarded) => ...) ) ;
rewarded is false when the reward was taken already
*/
public static class DBClinkFBExt
{
	[APItype(InformServerWithACK=true)]
	public static IEnumerator linkFB(this DatabaseManager dbm, Action<bool> rewarded)
	{
		DBClinkFB linkFBCommand = new DBClinkFB(dbm);
		dbm.commandQueue.push(linkFBCommand);

		while (linkFBCommand.executing != DBCommandBase.Status.completed)
			yield return null;

		rewarded(linkFBCommand.result.isSuccess && linkFBCommand.result.data.Bool("reward"));
	}
}

public class DBClinkFB : DBCommandBase
{
	public DBClinkFB(DatabaseManager dbm) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/linkFB";
		apiDebugCode = "FLFB";
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());

		if (result.isSuccess && result.data.Bool("linked"))
			dbm.socialHub.setLinkFB();

		executing = Status.completed;
	}
}
