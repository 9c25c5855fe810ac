/*
 * Friend list from which a PvP target is picked. The `FriendListScrollAdder` is given this dialog,
 * and a chosen friend comes back through `onSelect`. Friends at or above
 * `pvpNewbieProtectionLevelLimit` have their showId stored in `resultFriendID`, and the parent's
 * revenge step is triggered. Lower-level friends get only a confirm message. `open` clears the
 * previous choice to -1.
 */
using UnityEngine;
using System.Collections;

public class PvPSelectFriendDialog : UIDialog {

	private DatabaseManager dbManager;
	private PvPDialogs pvpDialogs;
	
	private FriendListScrollAdder listScrollAdder;

	/// <summary>
	/// -1 means no friend chosen; read by whatever handles the revenge step.
	/// </summary>
	public int resultFriendID = -1;

    public override void initialize()
	{
		dbManager = DatabaseManager.getRuntime ();
		pvpDialogs = transform.parent.GetComponent<PvPDialogs> ();
		listScrollAdder = transform.Find ("ScrollField").GetComponent<FriendListScrollAdder> ();
		// The adder is given null as its first argument and this dialog as its second.
		listScrollAdder.initializingAdder (null, this);

		transform.Find ("Title").GetComponent<TextMeshEx> ().setText (dbManager.localeString ("dialogs", "PVP", "selectFriend"));

		// initialize listeners
		UIEventListener eventListener;
        eventListener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += pvpDialogs.exit.turnOn;
        eventListener.OnPressEndDelegateList += pvpDialogs.exit.turnOn;

        eventListener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += pvpDialogs.back.turnOn;
        eventListener.OnPressEndDelegateList += pvpDialogs.back.turnOn;

		hide ();
	}

	public void open(bool animated)	{
		resultFriendID = -1;
		show ();

		if (animated) {
			this.gameObject.AddComponent<BouncyEffect> ().begin (0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play (this.gameObject, "SE_Fuse", 0.5f);
		}
	}

	void updateInfo()
	{
		listScrollAdder.updateInfo ();
	}

	public void close()	{
		hide ();
	}

    public void onSelect(FriendInfoObject data)
	{
		// The limit itself is allowed: with a limit of 10, level 10 passes and level 9 gets the
		// message.
		if (data.tribalLevel >= dbManager.pvpNewbieProtectionLevelLimit)
		{
			resultFriendID = data.showId;
			pvpDialogs.revenge.turnOn();
		}
		else
		{
			IEnumerator confirm = SystemDialog.confirmDialog(dbManager.localeString("dialogs", "yourFriendIsNewbie"), string.Empty);
			StartCoroutine(confirm);
		}
	}

    /// <summary>
    /// Refreshes the friend list before the dialog becomes visible.
    /// </summary>
    public override void show()
	{
		updateInfo ();
		base.show ();
	}
}
