/*
 * A mode picker for PvE, PvP or a friend match. Each screen button calls a named method on this
 * transform, and that method only writes a numeric code into result, which open resets to -1 and
 * the caller reads afterwards. The PvP count label is refreshed on every show, after open asks the
 * database to inspect its reset time. getDinoStatus is static and is also used by the PvE stage
 * summary flow.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatModeSelectDialog : UIDialog {
	private DatabaseManager dbManager;
	private UIScreenButton pvpBtn;
	private UIScreenButton pveBtn;
	private UIScreenButton friendBtn;
	private TextMeshEx pvpTimesLabel;
	private TextMeshEx noPVPTimesNotificationLabel;
	public int result;
	public override void initialize(){
    dbManager = DatabaseManager.getRuntime();
		pvpBtn = transform.Find("PVP_BG/PvPbutton").GetComponent<UIScreenButton>();
		// UIScreenButton is given this transform and a method name, so the three handler names
		// below must stay as they are.
		pvpBtn.target = transform;
		pvpBtn.methodName = "pvpBtnPressed";

		pveBtn = transform.Find("PVE_BG/PvEbutton").GetComponent<UIScreenButton>();
		pveBtn.target = transform;
		pveBtn.methodName = "pveBtnPressed";

		friendBtn = transform.Find("PVP_BG/FriendButton").GetComponent<UIScreenButton>();
		friendBtn.target = transform;
		friendBtn.methodName = "friendBtnPressed";
		pvpTimesLabel = transform.Find("PVP_BG/PVPTimes").GetComponent<TextMeshEx>();
		noPVPTimesNotificationLabel = transform.Find("PVP_BG/NoPVPTimesNotification").GetComponent<TextMeshEx>();
		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "combatModeSelect", "title"));
		transform.Find("PVE_BG/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "combatModeSelect", "pve"));
		transform.Find("PVP_BG/PvPLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "combatModeSelect", "pvp"));
		transform.Find("PVP_BG/FriendLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "combatModeSelect", "vsFriend"));
		var icon = transform.Find("PVP_BG/Gold_Small").GetComponent<UIIcon>();
		var label = transform.Find("PVP_BG/Coin").GetComponent<UILabel>();
		label.text = dbManager.pvpSearchOpponentCost.ToString();
		// Centers the cost icon and label as a pair at the x position of the matching button.
		UILabel.centerWithIcon(icon, label, new Vector3(pvpBtn.transform.position.x, icon.transform.position.y, icon.transform.position.z), 0.08f);
		icon = transform.Find("PVP_BG/FriendPoint_Small").GetComponent<UIIcon>();
		label = transform.Find("PVP_BG/FriendlyPoint").GetComponent<UILabel>();
		label.text = dbManager.pvpVsFriendCost.ToString();
		UILabel.centerWithIcon(icon, label, new Vector3(friendBtn.transform.position.x, icon.transform.position.y, icon.transform.position.z), 0.08f);
		var eventListener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += cancelBtnPressed;
		eventListener.OnPressEndDelegateList += cancelBtnPressed;
		eventListener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += cancelBtnPressed;
		eventListener.OnPressEndDelegateList += cancelBtnPressed;
		hide();
	}
	private void updateInfo(){
		var resetTimes = dbManager.tribeInfo.pvpTimes;
		// Remaining matches are 30 minus pvpTimes. With pvpTimes at 28 the label shows 2, and at
		// 30 or more the notification text is filled instead.
		pvpTimesLabel.setText(string.Format(dbManager.localeString("dialogs", "PVP", "pvpTimes"), 30-resetTimes));

		if(30-resetTimes > 0){
			noPVPTimesNotificationLabel.setText(string.Empty);
		}
		else{
			noPVPTimesNotificationLabel.setText(string.Format(dbManager.localeString("dialogs", "PVP", "noPVPTimesNotification"), 1, 1));
		}
	}

	public void open(bool animated){
		result = -1;
		dbManager.inspectResetTime();
		show();
    if(animated){
      gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
      SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
    }
	}
	public override void show(){
		pvpBtn.show();
		pveBtn.show();
		friendBtn.show();
		updateInfo();
		base.show();
	}
	public override void hide(){
		pvpBtn.hide();
		pveBtn.hide();
		friendBtn.hide();
		base.hide();
	}
	public void close(){
		hide();
	}
	public void pveBtnPressed(){
		result = 0;
	}
	public void pvpBtnPressed(){
		// Only status 1, meaning some available dino has full HP, is refined; codes 3 and 4 pass
		// through unchanged. The checks run in order: limit reached with no soul gem gives 7,
		// limit reached gives 8, short on coin and on its soul-gem cost gives 6, short on coin
		// only gives 5, and otherwise 9.
		result = getDinoStatus(dbManager);
		if(result == 1){
			if(dbManager.tribeInfo.pvpTimes >= 30 && dbManager.tribeInfo.soulGem < 1){
				result = 7;
			}
			else if(dbManager.tribeInfo.pvpTimes >= 30){
				result = 8;
			}
			else if(dbManager.tribeInfo.coin < dbManager.pvpSearchOpponentCost && dbManager.tribeInfo.soulGem < dbManager.getSoulgemCost(dbManager.pvpSearchOpponentCost)){
				result = 6;
			}
			else if(dbManager.tribeInfo.coin < dbManager.pvpSearchOpponentCost){
				result = 5;
			}
			else{
				result = 9;
			}
		}
	}
	public void friendBtnPressed(){
		// Follows the same limit checks as the PvP path, then friendly points decide: below
		// pvpVsFriendCost gives 11, otherwise 10.
		result = getDinoStatus(dbManager);
		if(result == 1){
			if(dbManager.tribeInfo.pvpTimes >= 30 && dbManager.tribeInfo.soulGem < 1){
				result = 7;
			}
			else if(dbManager.tribeInfo.pvpTimes >= 30){
				result = 8;
			}
			else if(dbManager.tribeInfo.friendlyPoint < dbManager.pvpVsFriendCost){
				result = 11;
			}
			else{
				result = 10;
			}
		}
	}
	public static int getDinoStatus(DatabaseManager dbManager){
		var availableDinos = new List<DinoDynamicInfoObject>();
		// A one-element array holds the enum's default value, and that single filter type decides
		// which dinos count as available.
		var filter = new DinoFilter(new DinoFilterType[1]);
		foreach(var dino in dbManager.tribeInfo.dinos){
			if(filter.test(dino)){
				availableDinos.Add(dino);
			}
		}
		// Returns 3 when no dino passes, 4 when some pass but none has full HP, and 1 otherwise.
		if(availableDinos.Count == 0){
			return 3;
		}
		filter = new DinoFilter(new DinoFilterType[]{DinoFilterType.fullHP});
		bool hasFullHPDino = false;
		foreach(var dino in availableDinos){
			if(filter.test(dino)){
				hasFullHPDino = true;
				break;
			}
		}
		if(!hasFullHPDino){
			return 4;
		}
		return 1;
	}
	public void cancelBtnPressed(GameObject go){
		// Both the cancel and back buttons set code 2.
		result = 2;
	}
}
