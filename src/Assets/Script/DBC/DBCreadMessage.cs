/*
 * Sends the IDs of the mails already held, then lets the mailbox parse the returned messages. When
 * the response also has delId, the mailbox drops archived mails. The extension waits until the
 * command is completed.
 */
using UnityEngine;
using System.Collections;
using LitJson;

[APItype.RequestingData]
public static class DBCreadMessageExt
{
	public static IEnumerator readMessage(this DatabaseManager dbm, Mailbox mailbox)
	{
		DBCreadMessage readMessage = new DBCreadMessage(dbm, mailbox);
		dbm.commandQueue.push(readMessage);
		
		while (readMessage.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

public class DBCreadMessage : DBCommandBase {
	private Mailbox mailbox;

	public DBCreadMessage(DatabaseManager dbm, Mailbox mailbox) : base(dbm)
	{
		priority = 100;
		targetAPI = "MessageAction/readMessage";
		apiDebugCode = "MRDM";
		this.mailbox = mailbox;
		data ["haveId"] = new JsonData();

		// An empty mailbox sends [-1] instead of an empty list, so haveId always has at least one
		// element; mail keys 3 and 7 send [3, 7].
		if (mailbox.mails.Count == 0)
		{
			data ["haveId"].Add(-1);
		}
		else
		{
			foreach(int id in mailbox.mails.Keys)
			{
				data ["haveId"].Add(id);
			}
		}
	}
	
	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine (send ());

		if(result.isSuccess)
		{
			mailbox.parseMail(result.data["messageList"]);
			if(result.data.Contains("delId"))
			{
				// The whole response data is passed here, not just its delId field.
				mailbox.delMailFromArchive(result.data);
			}
		}
		executing = Status.completed;
	}
}
