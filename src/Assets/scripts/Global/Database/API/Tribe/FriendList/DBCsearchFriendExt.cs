/*
 * Queues a player search by show id and waits, one frame at a time, until the command reports
 * completed. The coroutine itself hands nothing back to the caller.
 */
using System.Collections;

/*
extension function of DatabaseManager
Usage:

StartCoroutine( databaseManager.searchFriend(showId) ) ;
*/
public static class DBCsearchFriendExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator searchFriend(this DatabaseManager dbm, int friendId)
	{
		DBCsearchFriend searchFriendCommand = new DBCsearchFriend(dbm, friendId);
		dbm.commandQueue.push(searchFriendCommand);

		while (searchFriendCommand.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}
