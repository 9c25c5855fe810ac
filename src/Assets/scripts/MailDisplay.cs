/*
 * Renders one inbox mail as a row and carries out its buttons. setMail stores the mail and looks
 * up its gift, and updateInfo uses the mail type to choose the sender icon, date, title, item
 * preview and button layout. Confirm and cancel dispatch on the same type to coroutines that call
 * DatabaseManager, show dialogs, delete the mail from the Mailbox and ask the InboxPage to rebuild
 * its list. initialize must run first, because every other member uses the references it resolves.
 */
using UnityEngine;
using System;
using System.Collections;

public class MailDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private MailboxDialog mailboxDlg;
	private InboxPage inboxPage;
	private Mailbox mailbox;

	private SpriteRenderer senderIcon;
	private TextMeshEx senderName;
	private UILabel sendTimeLabel;

	private TextMeshEx title;
	private UIIcon giftIcon;
	private UIButton confirmBtn;
	private TextMeshEx confirmLabel;
	private UIButton cancelBtn;
	private TextMeshEx cancelLabel;

	private ItemDisplay itemDisplay;

	private Mailbox.MailType type;
	private Mail mail;
	private Gift gift;

	/// <summary>
	/// Set by the agreeFriend callback; when it is true after accepting, the friend is treated as
	/// added.
	/// </summary>
	private bool upperLimitSituation;

	public void initialize (MailboxDialog mailboxDlg, Mailbox mailbox)
	{
		dbManager = DatabaseManager.getRuntime ();
		this.mailboxDlg = mailboxDlg;		
		this.inboxPage = mailboxDlg.inboxPage;
		this.mailbox = mailbox;

		//dialog 导入
		senderIcon = transform.Find ("SenderIcon").GetComponent<SpriteRenderer> ();
		senderName = transform.Find ("SenderName").GetComponent<TextMeshEx> ();
		sendTimeLabel = transform.Find ("SendTimeLabel").GetComponent<UILabel> ();
		title = transform.Find ("Title").GetComponent<TextMeshEx> ();
		giftIcon = transform.Find ("GiftIcon").GetComponent<UIIcon> ();
		confirmBtn = transform.Find ("Confirm").GetComponent<UIButton> ();
		confirmLabel = transform.Find ("Confirm/Label").GetComponent<TextMeshEx> ();
		cancelBtn = transform.Find ("Cancel").GetComponent<UIButton> ();
		cancelLabel = transform.Find ("Cancel/Label").GetComponent<TextMeshEx> ();

		itemDisplay = transform.Find ("ItemDisplay").GetComponent<ItemDisplay> ();
		itemDisplay.initialize (false);

		// 按钮事件
		UIEventListener ue = confirmBtn.GetComponent<UIEventListener> ();
		ue.OnTapDelegateList += confirmBtnPressed;
		ue.OnPressEndDelegateList += confirmBtnPressed;

		ue = cancelBtn.GetComponent<UIEventListener> ();
		ue.OnTapDelegateList += cancelBtnPressed;
		ue.OnPressEndDelegateList += cancelBtnPressed;

		// New rows start hidden until the scroll list shows them.
		hide ();
	}

	public void setMail (Mail mail)
	{
		this.mail = mail;
		// Null when no gift carries this mail's id; only the gmGift layout reads it.
		gift = mailbox.gifts.Find (x => x.messageID == mail.id);
		type = (Mailbox.MailType)mail.type;
		updateInfo ();
	}

	public void updateInfo ()
	{
		// Nothing can be drawn before setMail has been called.
		if (mail == null)
			return;

		// TimeSpan counts 100-nanosecond ticks, so multiplying by 10000 treats createTime as
		// milliseconds since 1970; for example, 86400000 lands one day later.
		DateTime sendTime = DatabaseManager.Jan1st1970 + new TimeSpan (mail.createTime * 10000);
		senderName.setText (mail.senderName);
		// Web icons are fetched asynchronously and shown at 0.35 scale; otherwise a totem sprite
		// is loaded by a three-digit number, e.g. totem 7 loads TotemTop_007.
		if (mail.senderIconURL.Contains ("https://"))
		{
			senderIcon.transform.localScale = new Vector3 (.35f, .35f, 1f);
			StartCoroutine (dbManager.socialHub.getFBimage (mail.senderIconURL, delegate(Sprite x)
				{
					senderIcon.sprite = x;
				}));
		} else
		{
			senderIcon.transform.localScale = new Vector3 (1f, 1f, 1f);
			senderIcon.sprite = Resources.Load<Sprite> ("Totem/Textures/TotemTop_" + mail.senderTotem.ToString ("000"));
		}

		// Month and day are zero-padded to two digits, e.g. month 3 and day 7 print as 03 and 07.
		sendTimeLabel.text = sendTime.Year + "/" + sendTime.Month.ToString ("00") + "/" + sendTime.Day.ToString ("00");

		switch (type)
		{
			case Mailbox.MailType.gmGift:
				title.setText (mail.title);
				cancelBtn.hide ();
				giftIcon.hide ();

				// itemDisplay
				itemDisplay.setItem (gift.item [0]);
				itemDisplay.show ();
				// Single-button layouts put confirm at x 2.15; the invite and clover-request
				// layouts move it to 1.6 to make room for cancel.
				confirmBtn.transform.localPosition = new Vector3 (2.15f, -0.12f, -0.1f);
				confirmLabel.setText (dbManager.localeString ("dialogs", "mail", "view"));
				break;

			case Mailbox.MailType.gmMessage:
				title.setText (mail.title);
				cancelBtn.hide ();
				giftIcon.show ();

				// itemDisplay
				itemDisplay.hide ();
				confirmBtn.transform.localPosition = new Vector3 (2.15f, -0.12f, -0.1f);
				confirmLabel.setText (dbManager.localeString ("dialogs", "mail", "view"));
				break;

			case Mailbox.MailType.pvpGiveup:
			case Mailbox.MailType.defenceReport:
				// These types are not displayed as rows.
				hide ();
				break;

			case Mailbox.MailType.addFriend:
				title.setText (dbManager.localeString ("dialogs", "mail", "friendInvite"));
				giftIcon.show ();

				itemDisplay.hide ();
				if (cancelBtn.isHiding ())
					cancelBtn.show ();
				confirmBtn.transform.localPosition = new Vector3 (1.6f, -0.12f, -0.1f);
				cancelLabel.setText (dbManager.localeString ("dialogs", "mail", "denied"));
				confirmLabel.setText (dbManager.localeString ("dialogs", "mail", "accept"));


				break;
			case Mailbox.MailType.requestClover:
				title.setText (dbManager.localeString ("dialogs", "mail", "giveMeClover"));
				giftIcon.show ();

				itemDisplay.hide ();
				if (cancelBtn.isHiding ())
					cancelBtn.show ();
				confirmBtn.transform.localPosition = new Vector3 (1.6f, -0.12f, -0.1f);
				cancelLabel.setText (dbManager.localeString ("dialogs", "mail", "notOK"));
				confirmLabel.setText (dbManager.localeString ("dialogs", "mail", "OK"));
				break;

			case Mailbox.MailType.giveClover:
			case Mailbox.MailType.returnClover:
				title.setText (dbManager.localeString ("dialogs", "mail", "sendClover"));
				cancelBtn.hide ();
				giftIcon.hide ();

				// Clover mails always preview a single clover, and helpEvent previews 50 coins,
				// whatever the mail carries.
				ItemInfoObject itemInfoClover = new ItemInfoObject ((int)DatabaseManager.ItemType.clover, 1);
				itemDisplay.setItem (itemInfoClover);
				itemDisplay.show ();
				confirmBtn.transform.localPosition = new Vector3 (2.15f, -0.12f, -0.1f);
				confirmLabel.setText (dbManager.localeString ("dialogs", "mail", "accept"));
				break;

			case Mailbox.MailType.helpEvent:
				title.setText (dbManager.localeString ("dialogs", "mail", "helpEventTitle"));
				cancelBtn.hide ();
				giftIcon.hide ();

				ItemInfoObject itemInfoCoin = new ItemInfoObject ((int)DatabaseManager.ItemType.coin, 50);
				itemDisplay.setItem (itemInfoCoin);
				itemDisplay.show ();
				confirmBtn.transform.localPosition = new Vector3 (2.15f, -0.12f, -0.1f);
				confirmLabel.setText (dbManager.localeString ("dialogs", "mail", "view"));
				break;
		}
	}

	public override void setCutoff (bool _cutoff, Vector4 _cutoffArea)
	{
		// The cutoff goes to the child icons that are shown and hidden on their own, then to the
		// base.
		cancelBtn.setCutoff (_cutoff, _cutoffArea);
		giftIcon.setCutoff (_cutoff, _cutoffArea);
		itemDisplay.setCutoff (_cutoff, _cutoffArea);

		base.setCutoff (_cutoff, _cutoffArea);
	}

	public override void show ()
	{
		updateInfo ();
		base.show ();
	}

	public override void hide ()
	{
		cancelBtn.hide ();
		giftIcon.hide ();
		itemDisplay.hide ();
		base.hide ();
		// Clearing the sprite drops the previous sender's image; show calls updateInfo, which sets
		// it again.
		senderIcon.sprite = null;
	}

	public void confirmBtnPressed (GameObject go)
	{
		switch (type)
		{
			case Mailbox.MailType.gmGift:
			case Mailbox.MailType.gmMessage:
			case Mailbox.MailType.helpEvent:
				// These types open the message through the dialog rather than acting here.
				mailboxDlg.readGMmessage (mail.id);
				break;

			case Mailbox.MailType.addFriend:
				StartCoroutine (addFriendAnim ());
				break;
			case Mailbox.MailType.requestClover:
				StartCoroutine (sendCloverAnim ());
				break;

			case Mailbox.MailType.giveClover:
				StartCoroutine (getCloverAnim ());
				break;
			case Mailbox.MailType.returnClover:
				StartCoroutine (getReturnedCloverAnim ());
				break;
			// Other types, such as the hidden report types, do nothing.
			default:
				break;
		}
	}

	private IEnumerator addFriendAnim ()
	{
		// At the friend limit only a notice appears, and the mail stays in the inbox.
		if (dbManager.socialHub.gameFriendsNum >= dbManager.socialHub.gameFriendsUpperLimit)
		{
			StartCoroutine (SystemDialog.confirmDialog (
				dbManager.localeString ("dialogs", "mail", "gotFriendLimit"),
				string.Empty));
		} else
		{
			SystemDialog.showConnectingSplash (.1f);
			// mail.message holds the inviter's id as text; Convert.ToInt32 throws if it is not
			// numeric.
			yield return StartCoroutine (
				dbManager.agreeFriend (Convert.ToInt32 (mail.message), true,
					(r => upperLimitSituation = r)));
			SystemDialog.hideConnectingSplash ();
			// True means the friend was added, so the friend list is reloaded, missions are
			// updated and the mail is deleted; false shows that the inviter is at their own limit,
			// and the mail is kept.
			if (upperLimitSituation)
			{
				StartCoroutine (dbManager.readFriendList ());
				StartCoroutine (SystemDialog.confirmDialog (
					string.Format (
						dbManager.localeString ("dialogs", "mail", "friendAdded"), 
						mail.senderName), 
					string.Empty));

				dbManager.missionCenter.updateMissionProgress ();
				mailbox.deleteMail (mail.id);
				inboxPage.updateInfo ();
			} else
			{
				// 對方的好友額度已滿，沒辦法這個加為好友（在接受遊戲好友時）
				yield return dbManager.StartCoroutine (SystemDialog.confirmDialog (
					dbManager.localeString ("dialogs", "mail", "inviterGotFriendLimit"),
					string.Empty));

				inboxPage.updateInfo ();
			}

		}
	}

	private IEnumerator sendCloverAnim ()
	{
		// giveClover takes an array, so the single recipient is wrapped in one.
		long[] friendID = new long[1];
		friendID [0] = mail.senderShowID;
		
		SystemDialog.showConnectingSplash (.1f);
		yield return StartCoroutine (dbManager.giveClover (friendID));
		SystemDialog.hideConnectingSplash ();
		yield return StartCoroutine (SystemDialog.confirmDialog (
			dbManager.localeString ("dialogs", "mail", "cloverSended"),
			string.Empty));

		mailbox.deleteMail (mail.id);
		inboxPage.updateInfo ();
	}

	private IEnumerator getCloverAnim ()
	{
		int result = -1;

		yield return StartCoroutine (SystemDialog.yesNoDialog (
			mail.senderName + dbManager.localeString ("dialogs", "mail", "confirmPaybackClover"),
			r => result = r,
			dbManager.localeString ("dialogs", "mail", "OK"),
			dbManager.localeString ("dialogs", "mail", "notOK")));

		// Only a result of 1 sends a payback; any other answer still accepts the clover.
		if (result == 1)
		{
			yield return StartCoroutine (SystemDialog.confirmDialog (
				dbManager.localeString ("dialogs", "mail", "paybackCloverSended"),
				string.Empty));
		}

		SystemDialog.showConnectingSplash (.1f);
		StartCoroutine (dbManager.convertClover (mail.id, result == 1));
		SystemDialog.hideConnectingSplash ();

		// Either way the local clover count rises by one and the mail is removed.
		dbManager.tribeInfo.clover++;
		mailbox.deleteMail (mail.id);
		inboxPage.updateInfo ();
	}

	private IEnumerator getReturnedCloverAnim ()
	{
		SystemDialog.showConnectingSplash (.1f);
		// The payback argument is false here, and no payback choice is shown for this type.
		yield return StartCoroutine (dbManager.convertClover (mail.id, false));
		SystemDialog.hideConnectingSplash ();

		yield return StartCoroutine (SystemDialog.confirmDialog (string.Format (
			dbManager.localeString ("dialogs", "mail", "receiveClover"),
			mail.senderName), string.Empty));

		dbManager.tribeInfo.clover++;
		mailbox.deleteMail (mail.id);
		inboxPage.updateInfo ();
	}

	public void cancelBtnPressed (GameObject go)
	{
		switch (type)
		{
			case Mailbox.MailType.addFriend:
				StartCoroutine (refuseFriendAnim ());
				break;
			case Mailbox.MailType.requestClover:
				// Declining a clover request removes the mail locally only; no server call is made
				// here.
				mailbox.deleteMail (mail.id);
				inboxPage.updateInfo ();
				break;

			default:
				break;
		}
	}

	private IEnumerator refuseFriendAnim ()
	{
		int res = -1;
		yield return StartCoroutine (SystemDialog.yesNoDialog (
			dbManager.localeString ("dialogs", "mail", "confirmDeleteInvite"),
			r => res = r, string.Empty, string.Empty));

		// The invite is refused on the server only after the player confirms; any other answer
		// leaves the mail in place.
		if (res == 1)
		{
			SystemDialog.showConnectingSplash (.1f);
			yield return StartCoroutine (
				dbManager.agreeFriend (Convert.ToInt32 (mail.message), false,
					(r => upperLimitSituation = r)));
			SystemDialog.hideConnectingSplash ();

			dbManager.missionCenter.updateMissionProgress ();
			mailbox.deleteMail (mail.id);
			inboxPage.updateInfo ();
		}
	}
}
