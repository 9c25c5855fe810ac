using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChatDialog : UIDialog
{
    /// <summary>
    /// Seconds between reconnect attempts made from Update: 3 * 60 = 180. The timer counts down by
    /// Time.deltaTime.
    /// </summary>
    const float checkConnectionPeriod = 3 * 60;

    /// <summary>
    /// Database manager
    /// </summary>
    private DatabaseManager dbManager;

    /// <summary>
    /// chat room script
    /// </summary>
    private ChatRoom chatRoom;

    /// <summary>
    /// Menu dialogs
    /// </summary>
    private MenuDialogs menuDialogs;

    /// <summary>
    /// Channel label
    /// </summary>
    private TextMeshEx channelLabel;

    /// <summary>
    /// Input box
    /// </summary>
    private UIInputBox inputbox;

    /// <summary>
    /// Length
    /// </summary>
    private UILabel lengthLabel;

    /// <summary>
    /// Send button
    /// </summary>
    private UIButton sendBtn;

    /// <summary>
    /// Scroll adder
    /// </summary>
    private ChatScrollAdder chatScrollAdder;

    /// <summary>
    /// Channel option buttons
    /// </summary>
    public UIButton[] channelOptionBtns;

    /// <summary>
    /// The inputed.
    /// </summary>
    private bool inputed;

    /// <summary>
    /// Reconnection timer.
    /// </summary>
    /// <remarks>This prevents occurring several error when connection is failed</remarks>
    private float connectionTimer = 17;

    /// <summary>
    /// Intializes the dialog
    /// </summary>
    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime ();
        chatRoom = dbManager.chatRoom;
        menuDialogs = transform.parent.GetComponent<MenuDialogs> ();

        // initialize channel label
        channelLabel = transform.Find ("ChannelBtn/Label").GetComponent<TextMeshEx> ();

        // initialize send button
        sendBtn = transform.Find ("Confirm").GetComponent<UIButton> ();
        
        // initialize length label
        lengthLabel = transform.Find ("Length").GetComponent<UILabel> ();

        // initialize input box
        inputbox = transform.Find ("InputBox").GetComponent<UIInputBox>();
        inputbox.maxLength = 40;
        inputbox.keyBoardType = TouchScreenKeyboardType.Default;

        // initialize scroll adder
        chatScrollAdder = transform.Find ("ScrollField").GetComponent<ChatScrollAdder> ();
        chatScrollAdder.initializingAdder ();

        // initialize texts
        transform.Find ("Title").GetComponent<TextMeshEx> ().setText(dbManager.localeString ("dialogs", "chat", "title"));
        transform.Find ("ChannelLabel").GetComponent<TextMeshEx> ().setText(dbManager.localeString ("dialogs", "chat", "channelLabel"));
        channelOptionBtns[0].transform.Find ("Label").GetComponent<TextMeshEx> ().setText(dbManager.localeString ("dialogs", "chat", "normalTag"));
        sendBtn.transform.Find ("Label").GetComponent<TextMeshEx> ().setText(dbManager.localeString ("dialogs", "chat", "sendLabel"));

        // initialize cancel button
        UIEventListener eventListener1 = transform.Find ("ButtonCancel").GetComponent<UIEventListener> (); 
        eventListener1.OnTapDelegateList += menuDialogs.exit.turnOn;
        eventListener1.OnPressEndDelegateList += menuDialogs.exit.turnOn;

        // initialize back button
        UIEventListener eventListener2 = transform.Find ("ButtonBack").GetComponent<UIEventListener> (); 
        eventListener2.OnTapDelegateList += menuDialogs.back.turnOn;
        eventListener2.OnPressEndDelegateList += menuDialogs.back.turnOn;

        // initialize channel change button
        UIEventListener eventListener3 = transform.Find ("ChannelBtn").GetComponent<UIEventListener> (); 
        eventListener3.OnTapDelegateList += switchChannel;
        eventListener3.OnPressEndDelegateList += switchChannel;

        // initialize send button
        UIEventListener eventListener4 = transform.Find ("Confirm").GetComponent<UIEventListener> (); 
        eventListener4.OnTapDelegateList += onSendBtnPressed;
        eventListener4.OnPressEndDelegateList += onSendBtnPressed;

        // initialize input box
        UIEventListener eventListener5 = inputbox.GetComponent<UIEventListener> (); 
        // Inserted at index 0 rather than appended, so onStartInput runs before any handler
        // already in the list and the placeholder text is cleared first.
        eventListener5.OnTapDelegateList.Insert(0,onStartInput);
        eventListener5.OnPressEndDelegateList.Insert(0,onStartInput);

        // disable tag buttons
        for(int i = 0; i < channelOptionBtns.Length; i++) {
            // Tag buttons start disabled; nothing in this dialog enables them again.
            disableTagButton(channelOptionBtns[i]);
        }

        hide();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update() {
        if (chatRoom == null) {
            return;
        }

        // The connection check runs before the hidden check, so reconnects keep happening while
        // the dialog is hidden. Only the display updates below are skipped.
        connectionTimer -= Time.deltaTime;
        if (connectionTimer < 0) {
            chatRoom.connect(false);
            connectionTimer = checkConnectionPeriod;
        }

        if (isHiding ()) {
            return;
        }

        if (chatRoom.newMessageArrived.isOn()) {
            updateInfo();
        }

        enableSendBtn();
        // Counts bytes rather than characters against maxLength, e.g. "12/40".
        lengthLabel.text = UIInputBox.getByteLength(inputbox.content).ToString() + "/" + inputbox.maxLength.ToString();
    }

    /// <summary>
    /// Updates the information.
    /// </summary>
    private void updateInfo() {
        chatScrollAdder.setText(chatRoom.chatLog[chatRoom.currentChannel].text);
        // Substring(1) drops the leading "#" that switchChannelAnim puts on channel names, so
        // "#007" shows as "007". currentChannel must be non-empty or Substring throws.
        channelLabel.setText(chatRoom.currentChannel.Substring( 1));
    }

    /// <summary>
    /// Open
    /// </summary>
    public void open(bool animated) {
        // connect to chat
        chatRoom.connect (false);

        // initialize input box
        inputed = false;
        // The placeholder is stored as real content. inputed stays false until onStartInput clears
        // it, which keeps the send button disabled while the placeholder shows.
        inputbox.content = dbManager.localeString ("dialogs", "chat", "defaultInput");
        disableSendBtn ();

        show ();

        if (animated) {
            gameObject.AddComponent<BouncyEffect>().begin(0.4f,1.5f,1.5f,0.05f,-0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    /// <summary>
    /// Close
    /// </summary>
    public void close() {
        // Preferences are written back only when the channel changed, so closing without a switch
        // skips updateMemberData.
        if (dbManager.preferredChannelName != chatRoom.currentChannel) {
            dbManager.preferredChannelName = chatRoom.currentChannel;
            dbManager.updateMemberData();
        }
        hide ();
    }

    public override void show()
    {
        // Refreshes the log and channel label before base.show so the dialog never appears with
        // stale text.
        updateInfo();
        base.show();
    }

    /// <summary>
    /// Disables the tag button.
    /// </summary>
    void disableTagButton(UIButton btn) {
        btn.enabled = false;
        btn.transform.Find ("Label").GetComponent<TextMesh> ().color = new Color (0.56f, 1f, 0.71f);
    }

    /// <summary>
    /// Enables the tag button.
    /// </summary>
    void enableTagButton(UIButton btn) {
        btn.enabled = true;
        btn.transform.Find ("Label").GetComponent<TextMesh> ().color = new Color (1f, 1f, 1f);
    }

    /// <summary>
    /// Disables the send button.
    /// </summary>
    void disableSendBtn() {
        sendBtn.enabled = false;
        sendBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (0.5f, 0.5f, 0.5f, 1f);
    }

    /// <summary>
    /// Enables the send button.
    /// </summary>
    void enableSendBtn() {
        // Only enables a disabled button, and only after the user has started input and typed
        // something. It never disables it, so emptying the box leaves the button enabled;
        // onSendBtnPressed checks for empty content itself.
        if (!sendBtn.enabled && inputed && !string.IsNullOrEmpty(inputbox.content)) {
            sendBtn.enabled = true;
            sendBtn.transform.Find ("Label").GetComponent<UILabel> ().color = new Color (1f, 1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Switchs the channel event
    /// </summary>
    /// <param name="go">Go.</param>
    public void switchChannel(GameObject go) {
        StartCoroutine(switchChannelAnim());
    }

    /// <summary>
    /// Switchs the channel anim.
    /// </summary>
    /// <returns>The channel anim.</returns>
    IEnumerator switchChannelAnim() {
        string res = string.Empty;
        // Waits for the input dialog. The callback stores the reply in res; an empty reply leaves
        // the channel unchanged.
        yield return StartCoroutine(SystemDialog.inputDialog(dbManager.localeString("dialogs", "chat", "newChannel"), chatRoom.currentChannel.Substring(1), TouchScreenKeyboardType.NumbersAndPunctuation, 3,
                              delegate(string input) {
            res = input;
        }));

        int ch = 0;
        string newChannel = string.Empty;
        bool ok = !string.IsNullOrEmpty(res);
        if (ok) {
            // newChannel is built even when parsing fails, but ok is then false and it is never
            // used.
            ok = int.TryParse (res, out ch);
            // The number is normalised to at least three digits: "7" and "0007" both become
            // "#007", and 1234 stays "#1234".
            newChannel = "#" + ch.ToString ("000");
        }

        if (ok && newChannel != chatRoom.currentChannel) {
            // Channel change
            string oldChannel = chatRoom.currentChannel;
            // Joins the new channel first and leaves the old one only if the join succeeded, so a
            // failed join keeps the user in the old channel.
            bool joined = chatRoom.joinChannel(newChannel);

            if (joined) {
                chatRoom.leaveChannel(oldChannel);
                updateInfo();
            }
        }
    }

    /// <summary>
    /// Raises the send button pressed event.
    /// </summary>
    /// <param name="go">Go.</param>
    public void onSendBtnPressed(GameObject go) {
        string str = inputbox.content;
        if (string.IsNullOrEmpty (str)) {
            return;
        }

        chatRoom.sendMessage (str);
        // inputed stays true, so the next typed text re-enables the button through enableSendBtn
        // without reinserting the placeholder.
        inputbox.content = string.Empty;

        disableSendBtn ();

        // update chat scroll field
        updateInfo();
    }

    /// <summary>
    /// Raises the start input event.
    /// </summary>
    /// <param name="go">Go.</param>
    public void onStartInput(GameObject go) {
        // Acts only on the first tap after open: clears the placeholder and marks input as
        // started.
        if (!inputed) {
            inputed = true;
            inputbox.content = string.Empty;
            enableSendBtn ();
        }
    }
}
