/*
 * Sends a friend lookup by numeric id and, on success, passes the returned "friend" entry to the
 * social hub's search result. A successful reply without that entry clears the hub's previous
 * results and shows a not-found dialog that includes the id.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class DBCsearchFriend : DBCommandBase
{
	private int friendId;

	public DBCsearchFriend(DatabaseManager dbm, int friendId) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/searchFriend";
		apiDebugCode = "FSCF";

		this.friendId = friendId;
		data["friendId"] = friendId;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;

		yield return dbm.StartCoroutine(send());

		if (result.isSuccess) {
			if (result.data.Contains("friend"))
				dbm.socialHub.setFriendListSearchResult(result.data["friend"]);
			else {
				dbm.socialHub.searchResult.Clear();
				yield return dbm.StartCoroutine(SystemDialog.confirmDialog(
					string.Format(
						dbm.localeString("dialogs", "friendList", "friendNotFound"), friendId), string.Empty
				));
			}
		}

		executing = Status.completed;
	}
}
