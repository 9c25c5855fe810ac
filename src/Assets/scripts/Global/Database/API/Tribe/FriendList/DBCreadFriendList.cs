using UnityEngine;
using System.Collections;

[APItype.RequestingData]
public static class DBCreadFriendListExt
{
	public static IEnumerator readFriendList(this DatabaseManager dbm)
	{
		DBCreadFriendList readFriendList = new DBCreadFriendList(dbm);
		dbm.commandQueue.push(readFriendList);
		while (readFriendList.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

/// <summary>
/// my own friend info (show id, FB link) and my friends, into the social hub
/// </summary>
public class DBCreadFriendList : DBCommandBase
{
	public DBCreadFriendList(DatabaseManager dbm) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/readFriendList";
		apiDebugCode = "FRFL";
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;

		yield return dbm.StartCoroutine(send());
		if (result.isSuccess)
			dbm.socialHub.setMyFriendList(result.data);

		executing = Status.completed;
	}
}
