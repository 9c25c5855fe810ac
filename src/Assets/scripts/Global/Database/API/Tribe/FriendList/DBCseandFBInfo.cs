/*
 * Sends the player's profile and friends and waits for the command to complete. The constructor
 * builds the whole payload at once, turning each FBInfoObject into a small JSON object through
 * toJson.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.InformServerWithACK]
public static class DBCseandFBInfoExt
{
	public static IEnumerator seandFBInfo(this DatabaseManager dbm, FBInfoObject userFBInfo, List<FBInfoObject> fbFriends)
	{
		DBCseandFBInfo seandFBInfo = new DBCseandFBInfo(dbm, userFBInfo, fbFriends);
		dbm.commandQueue.push(seandFBInfo);
		while (seandFBInfo.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

/// <summary>
/// tell the server my FB profile and my FB friends (the list is copied now: callers clean it right after)
/// </summary>
public class DBCseandFBInfo : DBCommandBase
{
	public DBCseandFBInfo(DatabaseManager dbm, FBInfoObject userFBInfo, List<FBInfoObject> fbFriends) : base(dbm)
	{
		priority = 100;
		targetAPI = "FriendAction/seandFBInfo";
		apiDebugCode = "FSFB";

		// With no profile, the fbInfo key is left out and only the friend list is sent.
		if (userFBInfo != null)
			data["fbInfo"] = toJson(userFBInfo);
		// A parsed empty array, so an empty friend list still goes out as [].
		data["fbFriends"] = JsonMapper.ToObject("[]");
		// fbFriends must not be null, or this loop throws.
		foreach (FBInfoObject friend in fbFriends)
			data["fbFriends"].Add(toJson(friend));
	}

	static JsonData toJson(FBInfoObject info)
	{
		JsonData json = new JsonData();
		json["id"] = info.id;
		json["name"] = info.name;
		// photoURL goes out under the key img.
		json["img"] = info.photoURL;
		return json;
	}
}
