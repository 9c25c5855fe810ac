/*
 * Runs a mailbox dialog with an inbox page and an outbox page, switched by two buttons and a back
 * button. initialize looks up the child controls, sets their localized labels and attaches tap and
 * press-end handlers, then hides the dialog, so it must run before open or show. open picks the
 * starting page from a friend ID, and show rebuilds that page through updateInfo. currentPage is
 * the state that updateInfo, backBtnDown and onPressMassiveOptBtn all read. Tapping the NPC shows
 * a gossip line in a speech bubble, which Update hides when its countdown runs out.
 */
using UnityEngine;

public class MailboxDialog : UIDialog {
	DatabaseManager dbManager;
	HouseDialogs houseDialogs;
	
	TextMeshEx title;
	
	UIButton inboxBtn, outboxBtn;
	UIButton massiveOptBtn;
	
	MailScrollAdder mailScrollAdder;
	
	public Transform npc;
	
	public UIIcon npcSpeechBubble;
	TextMeshEx npcSpeechContext;
	/// <summary>
	/// Seconds left before the speech bubble hides. It starts at -1 so that Update does nothing
	/// until npcSpeaks sets a positive value.
	/// </summary>
	float timer = -1;
	
	/// <summary>
	/// Running index passed to getGossipingGroup. Each NPC tap moves it forward by 1 or 2.
	/// </summary>
	int counter = 0;
	
	enum MailboxPages {
		inbox,
		outbox
	};
	MailboxPages currentPage;
	
	public InboxPage inboxPage;
	public OutboxPage outboxPage;
	
	/// <summary>
	/// Stores the ID given to readGMmessage. It is assigned before the read-mail dialog is turned
	/// on.
	/// </summary>
	public	int mailID;
	
	/// <summary>
	/// Each control gets the same handler on both its tap list and its press-end list. hide at the
	/// end needs npc and both pages, so those lookups must come before it.
	/// </summary>
	public override void initialize () {
		dbManager = DatabaseManager.getRuntime();
		houseDialogs = transform.parent.GetComponent<HouseDialogs>();
		
		title = transform.Find("Title").GetComponent<TextMeshEx>();
		transform.Find("Name").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mail", "name"));
		
		inboxBtn = transform.Find("Inbox").GetComponent<UIButton>();
		outboxBtn = transform.Find("Outbox").GetComponent<UIButton>();
		inboxBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mail", "inbox"));
		outboxBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mail", "outbox"));
		transform.Find("Illustration/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "illustration"));
		
		massiveOptBtn = transform.Find("MassiveOperation").GetComponent<UIButton>();
		
		npc = transform.Find("John");
		GameObject.Find("Database").GetComponent<NPCatlasManager>().applyCutoffSkin("John", npc.GetComponent<SkeletonAnimation>());
		
		npcSpeechBubble = transform.Find("CharacterSpeechBubble").GetComponent<UIIcon>();
		npcSpeechContext = npcSpeechBubble.transform.Find("Text").GetComponent<TextMeshEx>();
		
		inboxPage = transform.Find("InboxPage").GetComponent<InboxPage>();
		inboxPage.initialize();
		outboxPage = transform.Find("OutboxPage").GetComponent<OutboxPage>();
		outboxPage.initialize();
		
		
		UIEventListener listener;
		
		listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += houseDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += houseDialogs.exit.turnOn;
		
		listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += backBtnDown;
		listener.OnPressEndDelegateList += backBtnDown;
		
		listener = npc.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += npcTapped;
		listener.OnPressEndDelegateList += npcTapped;
		
		listener = inboxBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showInboxPage;
		listener.OnPressEndDelegateList += showInboxPage;
		
		listener = outboxBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += showOutboxPage;
		listener.OnPressEndDelegateList += showOutboxPage;
		
		listener = massiveOptBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onPressMassiveOptBtn;
		listener.OnPressEndDelegateList += onPressMassiveOptBtn;
		
		listener = transform.Find("Illustration").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += houseDialogs.illustrate.turnOn;
		listener.OnPressEndDelegateList += houseDialogs.illustrate.turnOn;
		
		hide();
	}
	
	void Update() {
		// The countdown runs only while the dialog is visible, so a hidden dialog pauses it. After
		// the timer drops to zero or below it stays there, so the bubble is hidden only once.
		if(!isHiding() && timer > 0) {
			timer -= Time.deltaTime;
			if(timer <= 0) {
				npcSpeechBubble.hide();
			}
		}
	}
	
	/// <summary>
	/// Null or empty text hides the bubble at once and leaves the timer unchanged. Any other text
	/// shows the bubble for the given number of seconds, 2.5 by default.
	/// </summary>
	public void npcSpeaks(string text, float timer = 2.5f) {
		if(string.IsNullOrEmpty(text)) {
			npcSpeechBubble.hide();
		} else {
			npcSpeechContext.setText(text);
			npcSpeechBubble.show();
			this.timer = timer;
		}
	}
	
	/// <summary>
	/// The outbox selection is cleared on every open. A positive friend ID opens the outbox with
	/// that friend already in selectedFriends, and zero or a negative ID opens the inbox. show then
	/// reaches outboxPage.show, whose applySelection marks that friend's display as selected.
	/// </summary>
	public void open(bool animated, long selectedFriendID) {	
		outboxPage.selectedFriends.Clear();
		if (selectedFriendID >0) {
			currentPage = MailboxPages.outbox;
			outboxPage.selectedFriends.Add(selectedFriendID);
		}
		else {
			currentPage = MailboxPages.inbox;
		}
		
		// tutorial
		if(!dbManager.mailboxTutorialShow && dbManager.missionCenter.isTutorialFinished()) {
			houseDialogs.illustrate.turnOn();
			dbManager.mailboxTutorialShow = true;
			dbManager.updateMemberData();
		}
		show();
		
		if (animated) {		
			this.gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}

	}
	
	/// <summary>
	/// Calls the page handler for currentPage again and passes this gameObject as the sender.
	/// Neither handler reads its argument.
	/// </summary>
	void updateInfo() {
		switch(currentPage) {
			case MailboxPages.inbox:
				showInboxPage(gameObject);
				break;
			case MailboxPages.outbox:
				showOutboxPage(gameObject);
				break;
		}
	}
	
	public void npcTapped(GameObject go) {
		// Random.Range with int arguments leaves out its upper bound, so this adds 1 or 2. For
		// example, counter 0 becomes 1 or 2. Only the first string of the returned group is
		// spoken.
		counter += Random.Range(1, 3);
		string[] groupData = dbManager.getGossipingGroup("AIhint(MailboxDialog)", counter);
		
		npcSpeaks(groupData[0]);
	}
	
	public void showInboxPage(GameObject go) {
		currentPage = MailboxPages.inbox;
		title.setText(dbManager.localeString("dialogs", "mail", "inbox"));
		
		// The button for the page now on screen is disabled and greyed out, and the other one is
		// enabled. The bulk-action label changes to match the page.
		enableLabeledButton(outboxBtn);
		disableLabeledButton(inboxBtn);
		
		massiveOptBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mail", "receiveAll"));
		inboxPage.show();
		outboxPage.hide();
	}

	public void showOutboxPage(GameObject go) {
		currentPage = MailboxPages.outbox;
		title.setText(dbManager.localeString("dialogs", "mail", "outbox"));
		
		disableLabeledButton(outboxBtn);
		enableLabeledButton(inboxBtn);
		
		massiveOptBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mail", "sendAll"));
		inboxPage.hide();
		outboxPage.show();
	}
	
	
	/// <summary>
	/// The label's color is set through its TextMesh, while its text is set through TextMeshEx on
	/// the same object.
	/// </summary>
	void disableLabeledButton (UIButton btn) {
		btn.enabled = false;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.5f,0.5f,0.5f);
	}
	
	void enableLabeledButton (UIButton btn) {
		btn.enabled = true;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1,1,1);
	}

	public void close() {
		hide();
	}

	/// <summary>
	/// The NPC's renderer and collider are turned back on before the page is rebuilt, and base.show
	/// runs last.
	/// </summary>
	public override void show() {
		npc.GetComponent<Renderer>().enabled = true;
		npc.GetComponent<BoxCollider2D>().enabled = true;
		
		updateInfo();
		base.show();
	}
	
	/// <summary>
	/// Hiding turns off the NPC's collider as well as its renderer, so it cannot be tapped while
	/// the dialog is hidden. Both pages are hidden too.
	/// </summary>
	public override void hide() {
		npc.GetComponent<Renderer>().enabled = false;
		npc.GetComponent<BoxCollider2D>().enabled = false;
		npcSpeechBubble.hide();
		
		inboxPage.hide();
		outboxPage.hide();
		base.hide();
	}
	
	/// <summary>
	/// From the inbox, back leaves through the house back dialog. From the outbox, it returns to
	/// the inbox.
	/// </summary>
	public void backBtnDown(GameObject go) {
		if (currentPage == MailboxPages.inbox) {
			houseDialogs.back.turnOn();
		}	
		else {
			showInboxPage(go);
		}
	}

	public void readGMmessage(int mailID) {
		this.mailID = mailID;
		houseDialogs.readMail.turnOn();

	}
	
	/// <summary>
	/// Sends the bulk button's press to whichever page is current. That page decides what the press
	/// does.
	/// </summary>
	public void onPressMassiveOptBtn(GameObject go) {
		switch(currentPage) {
			case MailboxPages.inbox:
				inboxPage.onPressMassiveOpt();
				break;
			case MailboxPages.outbox:
				outboxPage.onPressMassiveOpt();
				break;
		}
	}

}
