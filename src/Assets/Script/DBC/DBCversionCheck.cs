/*
 * Sends the client version and a platform code, then reports through two callbacks whether the
 * version was accepted and which update link to offer. On acceptance it also stores the game and
 * chat server addresses in GlobalSettings. The callbacks run only after the command completes.
 */
using UnityEngine;
using System.Collections;

public static class DBCversionCheckExt
{
	public static IEnumerator versionCheck(this DatabaseManager dbm, string version, System.Action<bool> versionResult, System.Action<string> updateLink)
	{
		DBCversionCheck versionCheck = new DBCversionCheck(dbm, version);
		dbm.commandQueue.push(versionCheck);
		
		while (versionCheck.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
		// On success updateLink is never assigned, so the second callback receives null.
		versionResult(versionCheck.versionResult);
		updateLink (versionCheck.updateLink);
	}
}

public class DBCversionCheck : DBCommandBase {

	public bool versionResult;
	public string updateLink;

	public DBCversionCheck(DatabaseManager dbm, string version) : base(dbm)
	{
		priority = 0;
		targetAPI = string.Empty;

		int platform;
		// Android sends 1, iOS sends 2, and any other platform, such as the editor, also sends 1.
		if(Application.platform == RuntimePlatform.Android)
		{
			platform = 1;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			platform = 2;
		}
		else
		{
			platform = 1;
		}

		data ["ver"] = version;
		data ["platform"] = platform;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine (send ());

		versionResult = result.isSuccess;
		if(!result.isSuccess)
		{
			updateLink = string.Empty;
			if(result.data != null)
			{
				// The link is always read from the android field, whatever the platform.
				updateLink = (string)result.data["android"];
			}
		}
		else
		{
			GlobalSettings.server = (string) result.data["server"];
			// A true isReview sets EvreVioHandler's serverId to "999".
			if((bool)result.data["isReview"])
			{
				EvreVioHandler.Instance.serverId = "999";
			}
			if(result.data.Contains("chat"))
			{
				// Missing chat fields fall back to an empty server and a port of -1.
				GlobalSettings.chatServer = LitJson.JsonToValue.String(result.data["chat"], "server", string.Empty);
				Debug.LogFormat("chatServer:{0}", GlobalSettings.chatServer);
				GlobalSettings.chatPort = LitJson.JsonToValue.Int(result.data["chat"], "port", -1);
			}
		}
		executing = Status.completed;
	}

}
