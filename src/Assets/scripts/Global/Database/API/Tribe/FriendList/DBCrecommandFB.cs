using System;
using System.Collections;
using LitJson;

/*
extension function of DatabaseManager
Usage: claim the rewards of the Facebook invite page (its reward numbers); they come by mail

StartCoroutine( databaseManager.recommandFB(rewardNos, (bool rewarded) => ...) ) ;
rewarded is false when every reward was taken already
*/
public static class DBCrecommandFBExt
{
	[APItype(InformServerWithACK=true)]
	public static IEnumerator recommandFB(this DatabaseManager dbm, int[] rewardNos, Action<bool> rewarded)
	{
		DBCrecommandFB recommandFBCommand = new DBCrecommandFB(dbm, rewardNos);
		dbm.commandQueue.push(recommandFBCommand);

		while (recommandFBCommand.executing != DBCommandBase.Status.completed)
			yield return null;

		rewarded(recommandFBCommand.result.isSuccess && recommandFBCommand.result.data.Bool("reward"));
	}
}

public class DBCrecommandFB : DBCommandBase
{
	public DBCrecommandFB(DatabaseManager dbm, int[] rewardNos) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/recommandFB";
		apiDebugCode = "FRFB";
		data["rewards"] = new JsonData();
		for (int i = 0; i < rewardNos.Length; i++)
			data["rewards"].Add(rewardNos[i]);
	}
}
