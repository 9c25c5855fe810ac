/*
 * Drives the inbox page of the mailbox dialog: initialize wires the refresh button and hands the
 * dialog and mailbox to the scroll list, show and updateInfo rebuild that list, and coroutines
 * either collect mails in bulk or refetch them from the server behind a connecting splash. A
 * countdown in Update keeps the refresh button disabled for refreshDelay seconds after each press.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InboxPage : UIIcon
{
	/// <summary>
	/// Seconds the refresh button stays disabled after a press.
	/// </summary>
	private const float refreshDelay = 10f;
	private DatabaseManager dbManager;
	private Mailbox mailbox;
	private MailboxDialog mailboxDialog;

	private UIButton refreshBtn;

	private MailScrollAdder mailScrollAdder;
	public TextMeshEx hint;
	public TextMeshEx mailNum;

	/// <summary>
	/// Counts down only while the page is visible; once it reaches zero or below, Update re-enables
	/// the button on every frame.
	/// </summary>
	private float refreshTimer;


	public void initialize ()
	{
		dbManager = DatabaseManager.getRuntime ();
		mailbox = dbManager.mailbox;
		mailboxDialog = transform.parent.GetComponent<MailboxDialog> ();

		refreshBtn = transform.Find ("RefreshButton").GetComponent<UIButton> ();
		refreshBtn.transform.Find ("Label").GetComponent<TextMeshEx> ().setText (
			dbManager.localeString ("dialogs", "friendList", "refresh"));

		mailScrollAdder = transform.Find ("ScrollField").GetComponent<MailScrollAdder> ();
		mailScrollAdder.initializingAdder (mailboxDialog, mailbox);

		hint = transform.Find ("Hint").GetComponent<TextMeshEx> ();
		mailNum = transform.Find ("MailNumber/Label").GetComponent<TextMeshEx> ();

		UIEventListener ueReship = refreshBtn.GetComponent<UIEventListener> ();
		// Both tap and press-end events call onRefresh.
		ueReship.OnTapDelegateList += onRefresh;
		ueReship.OnPressEndDelegateList += onRefresh;
	}

	void Update ()
	{
		if (!isHiding ())
		{
			if (refreshTimer > 0)
			{
				refreshTimer -= Time.deltaTime;
			}
			else
			{
				refreshBtn.enabled = true;
				refreshBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (1f, 1f, 1f, 1f);
			}
		}
	}

	public void updateInfo ()
	{
		mailScrollAdder.updateInfo ();
	}

	public override void show ()
	{
		// Zeroing the timer lets the next Update re-enable the button as soon as the page opens.
		refreshTimer = 0;
		mailbox.newMailArrives = false;

		updateInfo ();
		base.show ();
	}

	public void onPressMassiveOpt ()
	{	
		StartCoroutine (reciveAllAnim ());
	}

	private IEnumerator reciveAllAnim ()
	{
		// Ids are gathered first and deleted afterwards, so the mail collection is not changed
		// while it is being enumerated.
		List<int> clist = new List<int> ();
		foreach (var i in mailbox.mails)
		{
			if (i.Value.type == 8 || i.Value.type == 9)
			{
				clist.Add (i.Value.id);
			} 
		}
		if (clist.Count > 0)
		{
			SystemDialog.showConnectingSplash (0.1f);
			yield return StartCoroutine (dbManager.convertClover (clist.ToArray (), true));
			SystemDialog.hideConnectingSplash ();

			yield return StartCoroutine (SystemDialog.confirmDialog (dbManager.localeString ("dialogs", "mail", "allCloverReceiveAndPayback"), string.Empty));

			// The local count rises by the number of mails handled, e.g. three such mails add
			// three clover.
			dbManager.tribeInfo.clover += clist.Count;
			foreach (int i in clist)
			{
				mailbox.deleteMail (i);
			}
		}

		clist.Clear ();
		foreach (var i in mailbox.mails)
		{
			if (i.Value.type == 10)
			{
				clist.Add (i.Value.id);
			}
		}
		if (clist.Count > 0)
		{
			// Each such mail gives 50 points, so four mails add 200.
			dbManager.tribeInfo.friendlyPoint += clist.Count * 50;
			foreach (int i in clist)
			{
				mailbox.deleteMail (i);
			}
			// Mails are removed locally before the server delete finishes, because this coroutine
			// does not wait for it.
			StartCoroutine (dbManager.delMessage (clist.ToArray ()));
		}

		updateInfo ();
	}

	public void onRefresh (GameObject go)
	{
		refreshTimer = refreshDelay;
		refreshBtn.enabled = false;
		refreshBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (.5f, .5f, .5f, 1f);

		StartCoroutine (refreshAnim ());
	}

	private IEnumerator refreshAnim ()
	{
		SystemDialog.showConnectingSplash (.1f);
		yield return StartCoroutine (mailbox.fetchMail ());
		updateInfo ();
		SystemDialog.hideConnectingSplash ();
	}
}
