/*
 * Builds and fills the inbox's scrolling list of MailDisplay rows. updateInfo filters the mailbox
 * into mailList and grows the pool of rows to the capped count; the pool never shrinks. It assigns
 * mails to the first rows and hides the rest, then sizes the scroll content and writes the
 * shown/limit counter on the InboxPage.
 */
using UnityEngine;
using System.Collections.Generic;

public class MailScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;
	private Mailbox mailbox;
	private MailboxDialog mailboxDialog;
	private InboxPage inboxPage;

	public Transform mailDisplayPrefab;

	private List<Mail> mailList = new List<Mail> ();
	private List<Transform> items = new List<Transform> ();
	private int mailLimit;
	private int showMailNum;


	public void initializingAdder (MailboxDialog mailboxDialog, Mailbox mailbox)
	{
		dbManager = GameObject.Find ("Database").GetComponent<DatabaseManager> ();
		this.mailboxDialog = mailboxDialog;
		this.mailbox = mailbox;
		inboxPage = transform.parent.GetComponent<InboxPage> ();
		// Rows beyond this cap are never shown.
		mailLimit = dbManager.mailbox.mailsUpperLimit;

		base.initializingAdder ();
	}

	public override void updateScrollFieldElements ()
	{
		// do nothing
	}

	public override void updateInfo ()
	{ 
		getMailList ();
		// The smaller of the cap and the mail count, e.g. 30 mails with a cap of 25 shows 25.
		showMailNum = (mailLimit < mailList.Count) ? mailLimit : mailList.Count;
		if (items.Count < showMailNum)
		{
			for (int i = items.Count; i < showMailNum; i++)
			{
				createNewElement (i);
			}
		}
		// mails 內容
		for (int i = 0; i < items.Count; i++)
		{
			if (i < showMailNum)
			{
				items [i].GetComponent<MailDisplay> ().setMail (mailList [i]);
				showAnItem (items [i]);
			} else
				hideAnItem (items [i]);
		}

		content.width = scrollField.width;
		// Up to four rows use the field's own height; beyond that, the content height adds
		// padding, each row's height and margins, and 0.5.
		if (showMailNum <= 4)
		{
			content.height = scrollField.height;
		} else
		{
			content.height = padding.y + padding.w;
			content.height += items [0].GetComponent<UIComponent> ().height * showMailNum; // height
			content.height += (margin.y + margin.w) * showMailNum + 0.5f; //margin part
		}

		// The count is colored once the filtered list reaches the cap.
		inboxPage.mailNum.text = (mailList.Count >= mailLimit ?
			"<color=#bb0016ff>" + showMailNum.ToString () + "</color>" : showMailNum.ToString ()) +
				"/" + mailLimit.ToString ();
	}

	private void getMailList ()
	{
		mailList.Clear ();
		foreach (Mail m in mailbox.mails.Values)
		{
			// Type 1 mails are listed only if a gift with items exists for them; types 3 and 4 are
			// never listed.
			if (m.type == 1)
			{
				Gift g = mailbox.gifts.Find (x => x.messageID == m.id);
				if (g != null && g.item.Length > 0)
				{
					mailList.Add (m);
				}
			} else if (m.type != 3 && m.type != 4)
			{
				mailList.Add (m);
			}
		}

		if (mailList.Count > 0)
		{
			inboxPage.hint.setText (string.Empty);
		} else
		{
			inboxPage.hint.setText (dbManager.localeString ("dialogs", "mail", "noMailRemind"));
		}
	}

	protected override void createNewElement (int i)
	{
		Transform transform = Instantiate (mailDisplayPrefab) as Transform;
		transform.GetComponent<MailDisplay> ().initialize (mailboxDialog, mailbox);

		items.Add (transform);
		content.addChild (transform.GetComponent<UIIcon> ());

		// 設置位置
		Vector3 newItemPos = new Vector3 (3.42f, 0, -0.1f);
		float height = transform.GetComponent<UIComponent> ().height;
		if (i == 0)
		{
			// The first row's centre sits below the top padding and margin; each later row goes
			// one row height plus margins below the previous one, e.g. height 1 with margins of
			// 0.1 gives steps of 1.2.
			newItemPos.y = -(padding.y + margin.y) - height / 2;
		} else
		{
			newItemPos.y = items [i - 1].localPosition.y;
			newItemPos.y -= height + margin.w + margin.y;
		}
		transform.localPosition = newItemPos;
	}
}
