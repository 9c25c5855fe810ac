using System;
using System.Collections;
using LitJson;

/*
extension function of DatabaseManager
Usage: answer a friend invitation mail (mail.message = the inviter's show id)

StartCoroutine( databaseManager.agreeFriend(inviterShowId, true, (bool isFriend) => ...) ) ;
isFriend is false when either side's friend list is full
*/
public static class DBCagreeFriendExt
{
	[APItype(InformServerWithACK=true)]
	public static IEnumerator agreeFriend(this DatabaseManager dbm, int friendShowId, bool agree, Action<bool> isFriend)
	{
		DBCagreeFriend agreeFriendCommand = new DBCagreeFriend(dbm, friendShowId, agree);
		dbm.commandQueue.push(agreeFriendCommand);

		while (agreeFriendCommand.executing != DBCommandBase.Status.completed)
			yield return null;

		isFriend(agreeFriendCommand.result.isSuccess && agreeFriendCommand.result.data.Bool("isFriend"));
	}
}

public class DBCagreeFriend : DBCommandBase
{
	public DBCagreeFriend(DatabaseManager dbm, int friendShowId, bool agree) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/agreeFriend";
		apiDebugCode = "FAGF";
		data["friendId"] = friendShowId;
		data["agree"] = agree;
	}
}
