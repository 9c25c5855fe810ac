/*
 * Shows the friend list page: a scroll list filled by FriendListScrollAdder and a floating action
 * bubble with practice and delete buttons. A row's list action calls onAction, which stores the
 * chosen friend in target and places the bubble beside that row. The bubble's buttons hide it and
 * turn on the matching MenuDialogs entry. Touching the scroll field or hiding the page closes the
 * bubble.
 */
using UnityEngine;

public class FriendListPage : UIIcon {
	private DatabaseManager dbManager;
	private MenuDialogs menuDialogs;

	private UIIcon actionBubble;
	private FriendListScrollAdder listScrollAdder;

	public FriendInfoObject target;

	public void initialize() {
		dbManager = DatabaseManager.getRuntime();
		
		// Reads menuDialogs from the parent FriendDialog, which assigns it before initializing its
		// pages.
		menuDialogs = transform.parent.GetComponent<FriendDialog>().menuDialogs;

		actionBubble = transform.Find("FriendListActions").GetComponent<UIIcon>();
		listScrollAdder = transform.Find("ScrollField").GetComponent<FriendListScrollAdder>();

		listScrollAdder.initializingAdder(this, null);

		//練習BTN
		Transform practiceBtn = actionBubble.transform.Find("Practice");
		practiceBtn.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "practice"));
		//刪除朋友BTN
		Transform delFriendBtn = actionBubble.transform.Find("DeleteFriend");
		delFriendBtn.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "deleteFriend"));
		//BTN
		UIEventListener tmpButton = practiceBtn.GetComponent<UIEventListener>();
		tmpButton.OnTapDelegateList += onPracticeBtnPressed;
		tmpButton.OnPressEndDelegateList += onPracticeBtnPressed;
		tmpButton = delFriendBtn.GetComponent<UIEventListener>();
		tmpButton.OnTapDelegateList += onDelFriendBtnPressed;
		tmpButton.OnPressEndDelegateList += onDelFriendBtnPressed;

		UIEventListener eventListener = actionBubble.GetComponent<UIEventListener>();
		// The bubble's own touch start goes to UIEventListener.blockTouchStartEvent, while a touch
		// start on the scroll field hides the bubble.
		eventListener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;

		eventListener = transform.Find("ScrollField").GetComponent<UIEventListener>();
		eventListener.OnTouchStartDelegateList += hideActionBubble;

		hide();
	}

	public void updateInfo() {
		listScrollAdder.updateInfo();
	}

	public void onAction(FriendDisplay active, FriendInfoObject target) {
		this.target = target;
		// Offset from the pressed row by (1.8, -0.06, -0.1) so the bubble sits to the row's right.
		actionBubble.transform.position = active.transform.position + new Vector3(1.8f, -0.06f, -0.1f);//BTN顯示位置
		actionBubble.show();
	}

	public void onPracticeBtnPressed(GameObject go) {
		actionBubble.hide();
		menuDialogs.practice.turnOn();
	}

	public void onDelFriendBtnPressed(GameObject go) {
		actionBubble.hide();
		menuDialogs.delFriend.turnOn();
	}

	public void hideActionBubble(GameObject go = null) {
		actionBubble.hide();
	}

	/// <summary>
	/// Reloads the list each time the page is shown.
	/// </summary>
	public override void show() {
		updateInfo();
		
		base.show();
	}

	public override void hide() {
		hideActionBubble();
		base.hide();
	}
}
