/*
 * Outbox page where the player picks friends from a scrolling recipient list and, in one action,
 * either gifts clovers or asks for them. Two buttons switch the mode, and each switch calls
 * updateInfo, which resets the select-all state and applies selectedFriends to the displays again.
 * The select button marks or clears every shown display. Each display's selectChange event keeps
 * currentSelectedNum and the select button's label in step. onPressMassiveOpt, called by the
 * mailbox dialog, reads the selection back from the displays, starts the send coroutines, and then
 * clears everything.
 */
using UnityEngine;
using System.Collections.Generic;


public class OutboxPage : UIIcon {
	DatabaseManager dbManager;
	
	UIButton requestBtn, giftBtn;
	public UIButton selectBtn;
	
	RecipientScrollAdder recipientScrollAdder;
	
	public enum OutboxMode {
		giftClover,
		request
	}
	
	public enum SelectMode {
		allSelect,
		allDeselect
	};
	
	public TextMeshEx hint, selectHint;
	public OutboxMode currentMode;
	public SelectMode currentSelectMode;
	/// <summary>
	/// Number of list items already subscribed to selectedNum. It grows with the item list so that
	/// each item is subscribed only once.
	/// </summary>
	int totalItemsNum;
	
	/// <summary>
	/// Number of displays that hold data, copied from totalData after each applySelection.
	/// Select-all works on only this many items, counted from index 0.
	/// </summary>
	int totalShowDisplay; 
	public int currentSelectedNum;
	
	/// <summary>
	/// Holds showId values. MailboxDialog.open puts a pre-selected friend here, and getSelection
	/// rebuilds the list from the displays.
	/// </summary>
	public List<long> selectedFriends = new List<long>();
	
	public void initialize () {
		dbManager = DatabaseManager.getRuntime();
		requestBtn = transform.Find("RequestBtn").GetComponent<UIButton>();
		requestBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mail", "requestClover"));
		giftBtn = transform.Find("GiftBtn").GetComponent<UIButton>();
		giftBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mail", "giftClover"));
		hint = transform.Find("Hint").GetComponent<TextMeshEx>();
		
		selectBtn = transform.Find("SelectButton").GetComponent<UIButton>();
		selectHint = transform.Find("SelectButton/Label").GetComponent<TextMeshEx>();
		
		recipientScrollAdder = transform.Find("ScrollField").GetComponent<RecipientScrollAdder>();
		recipientScrollAdder.initializingAdder();
		
		UIEventListener listener;
		listener = requestBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onPressRequestBtn;
		listener.OnPressEndDelegateList += onPressRequestBtn;
		
		listener = giftBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onPressGiftCloverBtn;
		listener.OnPressEndDelegateList += onPressGiftCloverBtn;
		
		listener = selectBtn.GetComponent<UIEventListener>();
		listener.OnTapDelegateList += selectAllFriendsBtn;
		listener.OnPressEndDelegateList += selectAllFriendsBtn;
	}
	
	/// <summary>
	/// The button for the active mode is disabled and tinted, so pressing it again does nothing.
	/// The selection count is set back to zero before applySelection runs.
	/// </summary>
	void updateInfo() {
		switch(currentMode) {
			case OutboxMode.giftClover:
				enableLabeledButton(requestBtn);
				disableLabeledButton(giftBtn);
				break;
			case OutboxMode.request:
				disableLabeledButton(requestBtn);
				enableLabeledButton(giftBtn);
				break;
		}
		
		currentSelectMode = SelectMode.allSelect;
		selectHint.setText(dbManager.localeString("dialogs", "mail", "selectAll"));
		currentSelectedNum = 0;
		applySelection();
	}

	/// <summary>
	/// The page always opens in gift mode.
	/// </summary>
	public override void show() {
		currentMode = OutboxMode.giftClover;
		updateInfo();
		base.show();
	}
	
	void disableLabeledButton (UIButton btn) {
		btn.enabled = false;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.56f,1,0.71f);
	}
	
	void enableLabeledButton (UIButton btn) {
		btn.enabled = true;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1,1,1);
	}
	
	public void onPressRequestBtn(GameObject go) {
		currentMode = OutboxMode.request;
		updateInfo();
	}
	
	public void onPressGiftCloverBtn(GameObject go) {
		currentMode = OutboxMode.giftClover;
		updateInfo();
	}
	
	/// <summary>
	/// The selection is read again from the displays first, so when nothing is selected nothing is
	/// sent. In gift mode the daily mission advances by the number of recipients; for example, 3
	/// friends add 3. The coroutines run on this component.
	/// </summary>
	public void onPressMassiveOpt() {
		getSelection();
		if(selectedFriends.Count > 0) {
			switch(currentMode) {
				case OutboxMode.giftClover:
					dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderSendClover, selectedFriends.Count);
					StartCoroutine(dbManager.giveClover(selectedFriends.ToArray()));
					StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "mail", "cloverSended")));
					dbManager.socialHub.updateSendCloverTime(selectedFriends.ToArray());
					break;
				case OutboxMode.request:
					StartCoroutine(dbManager.askClover(selectedFriends.ToArray()));
					StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "mail", "cloverInviteSended")));
					dbManager.socialHub.updateAskCloverTime(selectedFriends.ToArray());
					break;
			}
			
			// After sending, the select button goes back to select-all and the list is cleared.
			// applySelection then unmarks every display.
			currentSelectMode = SelectMode.allSelect;
			selectHint.setText(dbManager.localeString("dialogs", "mail", "selectAll"));
			currentSelectedNum = 0;
			
			selectedFriends.Clear();
			applySelection();
		}
	}
	
	/// <summary>
	/// An item counts only if its local z is negative, it is not hiding, and it is marked as
	/// selected. applySelection uses the same z test.
	/// </summary>
	void getSelection() {
		selectedFriends.Clear();
		foreach(Transform item in recipientScrollAdder.items) {
			if(item.localPosition.z < 0) {
				RecipientDisplay display = item.GetComponent<RecipientDisplay>();
				if(!display.isHiding() && display.selected) {
					selectedFriends.Add(display.data.showId);
				}
			}
		}
	}
		
	/// <summary>
	/// Each display's selected flag is set from whether its showId is in selectedFriends. The check
	/// icon is hidden in every case. The scroll adder is refreshed before items are counted, so
	/// items it creates are subscribed too.
	/// </summary>
	void applySelection() {
		foreach(Transform item in recipientScrollAdder.items) {
			Vector3 pos = item.localPosition;
			if(pos.z < 0) {
				RecipientDisplay display = item.GetComponent<RecipientDisplay>();
				display.selected = selectedFriends.FindIndex(x => x == display.data.showId) >= 0;
				display.checkIcon.hide();
			}
		}
		
		recipientScrollAdder.updateInfo();

		if(totalItemsNum != recipientScrollAdder.items.Count) // 以前沒有數過就數數看
			updateTotalItemsNum();

		totalShowDisplay = recipientScrollAdder.totalData;
	}
	
	/// <summary>
	/// Works on items by index from 0 up to totalShowDisplay, without the z test. For example, with
	/// 5 shown, items 0 to 4 are marked, the count becomes 5, and the label changes to
	/// deselect-all.
	/// </summary>
	void selectAllFriendsBtn(GameObject go) {
		switch(currentSelectMode) {
			case SelectMode.allSelect:
				for(int i=0;i<totalShowDisplay;i++) {
					RecipientDisplay display = recipientScrollAdder.items[i].GetComponent<RecipientDisplay>();
					display.selected = true;
					display.checkIcon.show();
				}
				selectHint.setText(dbManager.localeString("dialogs", "mail", "deselectAll"));
				currentSelectMode = SelectMode.allDeselect;
				currentSelectedNum = totalShowDisplay;
				break;
			case SelectMode.allDeselect:
				for(int i=0;i<totalShowDisplay;i++) {
					RecipientDisplay display = recipientScrollAdder.items[i].GetComponent<RecipientDisplay>();
					display.selected = false;
					display.checkIcon.hide();
				}
				selectHint.setText(dbManager.localeString("dialogs", "mail", "selectAll"));
				currentSelectMode = SelectMode.allSelect;
				currentSelectedNum = 0;
				break;
		}
	}
	
	/// <summary>
	/// The loop starts at the old count, so only new items get subscribed. For example, if the list
	/// grows from 4 to 6 items, only items 4 and 5 get the handler.
	/// </summary>
	void updateTotalItemsNum() {
		for(int i=totalItemsNum; i < recipientScrollAdder.items.Count; i++) { // 以前數過幾個就數幾個
			RecipientDisplay display = recipientScrollAdder.items[i].GetComponent<RecipientDisplay>();
			display.selectChange += selectedNum;
		}
		totalItemsNum = recipientScrollAdder.items.Count;
	}
	
	/// <summary>
	/// Adds the change that a display reports. The label shows deselect-all only when the count
	/// equals totalShowDisplay. For example, with 5 shown and 4 selected, adding 1 gives 5 and
	/// switches to deselect mode.
	/// </summary>
	void selectedNum(int num) {
		currentSelectedNum += num;
		if(currentSelectedNum != totalShowDisplay) {
			selectHint.setText(dbManager.localeString("dialogs", "mail", "selectAll"));
			currentSelectMode = SelectMode.allSelect;
		}
		else if(currentSelectedNum == totalShowDisplay) {
			selectHint.setText(dbManager.localeString("dialogs", "mail", "deselectAll"));
			currentSelectMode = SelectMode.allDeselect;
		}
	}
}
