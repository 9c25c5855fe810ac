/*
 * Loads the recommended players and waits until they are in. execute sends the request and gives
 * the answer's data to the social hub only when the request succeeds, so a failed read leaves the
 * old list in place.
 */
using System.Collections;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.readRecommend() ) ;
*/
public static class DBCreadRecommendExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator readRecommend(this DatabaseManager dbm)
	{
		DBCreadRecommend readRecommendCommand = new DBCreadRecommend(dbm);
		dbm.commandQueue.push(readRecommendCommand);

		while (readRecommendCommand.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

/// <summary>
/// players recommended as friends -> socialHub.recommendList
/// </summary>
public class DBCreadRecommend : DBCommandBase
{
	public DBCreadRecommend(DatabaseManager dbm) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/readRecommend";
		apiDebugCode = "FRRC";
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());

		if (result.isSuccess)
			dbm.socialHub.setFriendListRecommendList(result.data);

		// This is reached whatever the result, which ends the caller's wait loop.
		executing = Status.completed;
	}
}
