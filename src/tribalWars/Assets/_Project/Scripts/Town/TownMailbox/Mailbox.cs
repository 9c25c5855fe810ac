/*
 * Keeps the player's mail in memory, split into a dictionary of ordinary mails keyed by ID, a list
 * of defence reports and a list of gifts, and mirrors the dictionary to a local file. initialize
 * loads that file; fetchMail then runs the database manager's message and gift reads and rewrites
 * the file if the dictionary grew. Deleting or receiving mail starts a server request as a
 * coroutine and updates the local copy at once, without waiting for the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class Mailbox : MonoBehaviour
{
	public const string			mailArchiveFilename = "mail.dat";
	private		DatabaseManager dbManager;
	public enum MailType
	{
		gmGift				= 1,
		gmMessage,
		pvpGiveup,
		defenceReport,
		addFriend,
		friendAttack,
		requestClover,
		giveClover,
		returnClover,
		helpEvent,
		/// <summary>
		/// Implicit values count up from gmGift = 1, so defenceReport is 4 and helpEvent is 10;
		/// other is pinned at 11.
		/// </summary>
		other				= 11,
	}
	
	public bool							newMailArrives;
	public Dictionary<int, Mail>		mails			= new Dictionary<int, Mail>();
	public List<Gift>					gifts			= new List<Gift>();
	public List<Mail>					defenceReports	= new List<Mail>();
	public int							mailsUpperLimit	= 100;
	
	public void initialize(DatabaseManager dbManager)
	{
		this.dbManager = dbManager;
		readArchive();
	}
	
	public IEnumerator fetchMail()
	{
		// mails.Count covers only the dictionary, so new defence reports or gifts never set
		// newMailArrives, and mails replaced by ID do not raise the count.
		int mailCnt = mails.Count;
		yield return StartCoroutine(dbManager.readMessage(this));
		yield return StartCoroutine(dbManager.readGift(this));
		if (mailCnt < mails.Count)
		{
			newMailArrives = true;
			updateArchive();
		}
	}
	
	public void deleteMail(int mailID)
	{
		int[] list = new int[1];
		list[0] = mailID;
		StartCoroutine(dbManager.delMessage(list));
		mails.Remove(mailID);
		updateArchive();
	}

	public void clearDefenceReport()
	{
		if (defenceReports.Count <= 0) return;
		
		int[] list = new int[defenceReports.Count];
		for (int i = 0; i < defenceReports.Count; ++i)
		{
			list[i] = defenceReports[i].id;
		}
		
		StartCoroutine(dbManager.delMessage(list));
		// Defence reports are never written to the archive, so clearing them needs no file update.
		defenceReports.Clear();
	}
	
	public void receiveGift(int mailID)
	{
		// Gifts are matched by the message they came with; their own id is what the server claim
		// below receives.
		Gift tmpGift = gifts.Find(x => x.messageID == mailID);
		// With no matching gift the mail stays in place and nothing is claimed.
		if (tmpGift == null) return;
		
		foreach (ItemInfoObject gift in tmpGift.item)
			gift.addToTribe(dbManager.tribeInfo);
		
		StartCoroutine(dbManager.receiveGift(tmpGift.id));
		deleteMail(mailID);
	}

	public void parseGift(JsonData data)
	{
		// Replaces the whole gift list on each call, while parseMail merges into what it already
		// holds.
		gifts.Clear();
		for (int i = 0; i < data.Count; ++i)
		{
			Gift tmpGift = new Gift(data[i]);
			gifts.Add(tmpGift);
		}
	}
	
	public void parseMail(string rawData)
	{
		JsonData data	= JsonMapper.ToObject(rawData);
		parseMail(data);
	}
	
	public void parseMail(JsonData data)
	{
		for (int i = 0; i < data.Count; ++i)
		{
			Mail tmpMail	= new Mail(data[i]);
			
			// Defence reports stay out of the dictionary and therefore out of the archive file.
			if (tmpMail.type == (int)MailType.defenceReport)
			{
				defenceReports.RemoveAll(x => x.id == tmpMail.id);	// read again before it was shown
				defenceReports.Add(tmpMail);
			}
			else if (mails.ContainsKey(tmpMail.id))
				mails[tmpMail.id] = tmpMail;
			else
				mails.Add(tmpMail.id, tmpMail);
		}
	}

	public void delMailFromArchive(JsonData delList)
	{
		// Expects a "delId" integer array; IDs not in the dictionary are ignored by Remove.
		int[] idList = JsonToValue.IntArray(delList, "delId");
		
		for (int i = 0; i < idList.Length; ++i)
		{
			mails.Remove(idList[i]);
		}
		
		updateArchive();
	}
	
	public void readArchive()
	{
		string archive = dbManager.readFromFile(Mailbox.mailArchiveFilename);
		// A null or empty result leaves the mailbox as it is.
		if (string.IsNullOrEmpty(archive))	return;
		
		parseMail(archive);
	}
	
	public void updateArchive()
	{
		JsonData archive = new JsonData();
		// Only ordinary mails are saved; gifts and defence reports exist only in memory.
		foreach (Mail m in mails.Values)
		{
			archive.Add(m.ToObject());
		}
		
		string rawData = JsonMapper.ToJson(archive);
		dbManager.writeToFile(Mailbox.mailArchiveFilename, rawData);
	}
}
