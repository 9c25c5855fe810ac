/*
 * Requests the gift list and, on success, passes the response's giftList to the mailbox to parse.
 * The extension waits frame by frame until the command is completed, and on failure the mailbox is
 * left untouched.
 */
using UnityEngine;
using System.Collections;

[APItype.RequestingData]
public static class DBCreadGiftExt
{
	public static IEnumerator readGift(this DatabaseManager dbm, Mailbox mailbox)
	{
		DBCreadGift readGift = new DBCreadGift(dbm, mailbox);
		dbm.commandQueue.push(readGift);
		
		while (readGift.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

public class DBCreadGift : DBCommandBase {
	private Mailbox mailbox;
	public DBCreadGift(DatabaseManager dbm, Mailbox mailbox) : base(dbm)
	{
		priority = 100;
		targetAPI = "MessageAction/readGift";
		apiDebugCode = "MRDG";

		this.mailbox = mailbox;
	}
	
	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine (send ());

		if(result.isSuccess)
		{
			mailbox.parseGift(result.data["giftList"]);
		}
		executing = Status.completed;
	}
}
