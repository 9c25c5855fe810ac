/*
 * Shows one mailbox message and reports the player's choice to a callback as an integer code.
 * initialize caches the child components, wires both buttons and starts hidden. open loads the
 * mail and any gift with the same message ID, fills the view through updateInfo, then polls until
 * a button handler replaces the -1 pending value. The mail type sets the text, the scroll
 * contents, the button labels and the code each button produces.
 */
using UnityEngine;
using System;
using System.Collections;

public class ReadMailDialog : UIDialog
{
	DatabaseManager dbManager;
	Mailbox mailbox;

	ReadMailScrollAdder readMailScrollAdder;
	TextMeshEx title;
	TextMeshEx senderName;
	UILabel sendTimeLabel;
	TextMeshEx message;
	UIButton confirmBtn;
	TextMeshEx confirmLabel;
	UIButton cancelBtn;
	TextMeshEx cancelLabel;

	/// <summary>
	/// Holds -1 while open is waiting; the button handlers set 0, 1 or 2 depending on the mail
	/// type.
	/// </summary>
	int result;

	Mail mail;
	Gift gift;

	public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		mailbox = dbManager.mailbox;

		readMailScrollAdder = transform.Find("ScrollField").GetComponent<ReadMailScrollAdder>();
		readMailScrollAdder.initializingAdder();

		title = transform.Find("Title").GetComponent<TextMeshEx>();
		senderName = transform.Find("SenderName").GetComponent<TextMeshEx>();
		sendTimeLabel = transform.Find("SendTimeLabel").GetComponent<UILabel>();
		message = transform.Find("ScrollField/Content/Text").GetComponent<TextMeshEx>();
		confirmBtn = transform.Find("Confirm").GetComponent<UIButton>();
		confirmLabel = transform.Find("Confirm/Label").GetComponent<TextMeshEx>();
		cancelBtn = transform.Find("Cancel").GetComponent<UIButton>();
		cancelLabel = transform.Find("Cancel/Label").GetComponent<TextMeshEx>();

		UIEventListener listener = confirmBtn.GetComponent<UIEventListener>();
		// Each button reacts to both a tap and the end of a press, and either event runs the same
		// handler.
		listener.OnTapDelegateList += confirmBtnPressed;
		listener.OnPressEndDelegateList += confirmBtnPressed;
		listener = cancelBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += cancelBtnPressed;
		listener.OnPressEndDelegateList += cancelBtnPressed;

		hide();
	}

	public IEnumerator open( int mailID, Action<int> res )
	{
		// mailID is used both as the index into mails and as the messageID a gift must match; gift
		// stays null when no gift matches.
		mail = mailbox.mails[ mailID ];
		gift = mailbox.gifts.Find( x => x.messageID == mailID );

		// Reset before showing, so a code left over from the previous mail cannot end the wait at
		// once.
		result = -1;

		updateInfo();

		show();

		while( result == -1 )
			yield return null;

		res(result);
	}

	public void updateInfo()
	{

		// createTime is read as milliseconds since the Unix epoch in UTC. For example, 86,400,000
		// becomes one day of ticks and the label reads 1970/01/02.
		System.DateTime unixRef = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		System.DateTime sendTime = unixRef + new System.TimeSpan(mail.createTime * System.TimeSpan.TicksPerMillisecond);

		senderName.setText( mail.senderName );
		sendTimeLabel.text 
			= sendTime.Year + "/" 
			+ sendTime.Month.ToString("00") + "/"
			+ sendTime.Day.ToString("00");

		switch( (Mailbox.MailType)mail.type )
		{
		case Mailbox.MailType.gmGift:
			title.setText( mail.title );
			message.setText( mail.message );
			// The height of the rendered message goes to the scroll adder, so the gift icons are
			// placed below the text.
			float mailSize = message.renderer.bounds.size.y;
			readMailScrollAdder.getGiftList( this.gift.item, mailSize );
			cancelLabel.setText( dbManager.localeString("dialogs", "cancel") );
			confirmLabel.setText( dbManager.localeString("dialogs", "readMail", "accept") );
			break;
		case Mailbox.MailType.gmMessage:
			title.setText( mail.title );
			message.setText( mail.message );
			mailSize = message.renderer.bounds.size.y;
			ItemInfoObject[] items = new ItemInfoObject[0];
			readMailScrollAdder.getGiftList( items , mailSize);
			cancelLabel.setText( dbManager.localeString("dialogs", "readMail", "delete") );
			confirmLabel.setText( dbManager.localeString("dialogs", "confirm") );
			break;
		case Mailbox.MailType.helpEvent:
			// For help events the message field holds a number. It is cast to a tribal event type
			// whose name selects the localized text, and the sender name fills the format slot.
			int helpType = Convert.ToInt32( mail.message );
			title.setText( dbManager.localeString("dialogs", "mail", "helpEventTitle") );
			message.setText( string.Format( dbManager.localeString("dialogs", "mail", "helpEvent", ((DatabaseManager.TribalEventType)helpType).ToString()), mail.senderName) );
			mailSize = message.renderer.bounds.size.y;
			ItemInfoObject[] gift = {
				new ItemInfoObject( 4, 50 )
			};
			readMailScrollAdder.getGiftList( gift , mailSize);
			cancelLabel.setText( dbManager.localeString("dialogs", "cancel") );
			confirmLabel.setText( dbManager.localeString("dialogs", "readMail", "accept") );
			break;
		}
	}

	public void confirmBtnPressed( GameObject go )
	{
		// Confirm gives 1 for gifts and help events and 0 for plain messages, while cancel gives 0
		// and 2 respectively, so callers must read the code together with the mail type.
		switch( (Mailbox.MailType)mail.type )
		{
		case Mailbox.MailType.gmGift:
		case Mailbox.MailType.helpEvent:
			result = 1;
			break;
		case Mailbox.MailType.gmMessage:
			result = 0;
			break;
		}
		
		hide();
	}

	public void cancelBtnPressed( GameObject go )
	{
		switch( (Mailbox.MailType)mail.type )
		{
		case Mailbox.MailType.gmGift:
		case Mailbox.MailType.helpEvent:
			result = 0;
			break;
		case Mailbox.MailType.gmMessage:
			result = 2;
			break;
		}
		
		hide();
	}
}
