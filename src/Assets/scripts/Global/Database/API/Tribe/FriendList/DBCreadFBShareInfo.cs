/*
 * Fetches the share counts and waits for them. execute sends the request and passes the answer to
 * the social hub only on success, so a failed read leaves the hub as it was.
 */
using UnityEngine;
using System.Collections;

[APItype.RequestingData]
public static class DBCreadFBShareInfoExt
{
	public static IEnumerator readFBShareInfo(this DatabaseManager dbm)
	{
		DBCreadFBShareInfo readFBShareInfo = new DBCreadFBShareInfo(dbm);
		dbm.commandQueue.push(readFBShareInfo);
		while (readFBShareInfo.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

/// <summary>
/// how often each FB share action was done (link_fb, ...), into the social hub
/// </summary>
public class DBCreadFBShareInfo : DBCommandBase
{
	public DBCreadFBShareInfo(DatabaseManager dbm) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/readFBShareInfo";
		apiDebugCode = "FRSI";
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;

		yield return dbm.StartCoroutine(send());
		if (result.isSuccess)
			dbm.socialHub.setFBShareInfo(result.data);

		// Completed is set on failure too, so the caller's wait loop always ends.
		executing = Status.completed;
	}
}
