/*
 * Presents the mission dialog with two tabs, daily and ordinary, and hands list building to the
 * MissionScrollAdder under "ScrollField". That adder reads sortingOption back from this dialog to
 * choose which missions to list. initialize stores references and wires the listeners, so it must
 * run before open, show or getReward. Claiming a reward first runs the mission center's completion
 * coroutine, then drops the mission from the shared missions list and rebuilds the scroll content.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionDialog : UIDialog {
	private DatabaseManager dbManager;
	private MissionCenter missionCenter;
	private MenuDialogs menuDialogs;
	private MissionScrollAdder missionScrollAdder;

	public int sortingOption;
	public UIButton[] sortingBtn;

	/// <summary>
	/// Label keys for the tab buttons, indexed by button position. sortingBtn must not have more
	/// entries than this array, or the localization loop throws.
	/// </summary>
	private string[] btnName = new string[] { "dialyMission", "ordinaryMission" };

	public override void initialize() {
		dbManager = DatabaseManager.getRuntime();
		missionCenter = dbManager.missionCenter;
		menuDialogs = transform.parent.GetComponent<MenuDialogs>();
		missionScrollAdder = transform.Find("ScrollField").GetComponent<MissionScrollAdder>();
		missionScrollAdder.initializingAdder(missionCenter);
		// localization
		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mission", "name"));
		UIEventListener tapCancelBtn = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		tapCancelBtn.OnTapDelegateList += menuDialogs.exit.turnOn;
		tapCancelBtn.OnPressEndDelegateList += menuDialogs.exit.turnOn;
		tapCancelBtn = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		tapCancelBtn.OnTapDelegateList += menuDialogs.back.turnOn;
		tapCancelBtn.OnPressEndDelegateList += menuDialogs.back.turnOn;
		// Each tab is hooked to both tap and press-end, so either gesture selects it.
		for (int a = 0; a < sortingBtn.Length; a++) {
			sortingBtn[a].transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mission", btnName[a]));
			UIEventListener tapButton = sortingBtn[a].transform.GetComponent<UIEventListener>();
			tapButton.OnTapDelegateList += sortingOptionBtnPressed;
			tapButton.OnPressEndDelegateList += sortingOptionBtnPressed;
		}
		// Selecting tab 0 here also runs updateInfo once while the dialog is still hidden.
		changeSortingOptionTo(0);
		hide();
	}
	private void updateInfo() {
		missionScrollAdder.updateInfo();
	}
	public void open(bool animated) {
		// Opens on the ordinary tab only when no daily mission exists. For example, a list holding
		// one daily mission among ten opens on tab 0.
		bool noDaily = true;
		foreach (MissionDynamicInfoObject missionInfoObject in missionCenter.missions) {
			if (MissionCenter.isDailyMission(missionInfoObject)) {
				noDaily = false;
				break;
			}
		}
		if (noDaily) {
			sortingOption = 1;
		}
		else {
			sortingOption = 0;
		}
		changeSortingOptionTo(sortingOption);
		show();
		if (animated) {
			BouncyEffect be = gameObject.AddComponent<BouncyEffect>();
			be.begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}
	public void close() {
		hide();
	}
	public void getReward(MissionDynamicInfoObject missionInfoObject) {
		StartCoroutine(getRewardAnim(missionInfoObject));
	}
	private IEnumerator getRewardAnim(MissionDynamicInfoObject missionInfoObject) {
		// Claiming a daily mission also advances the "finish all daily" mission group by one
		// before the claim itself completes.
		if(MissionCenter.isDailyMission(missionInfoObject)) {
			dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderFinishAllDailyMission, 1);
		}
		// Removal and refresh wait for the completion coroutine, so the claimed entry stays listed
		// until it finishes.
		yield return StartCoroutine(missionCenter.completeMission(missionInfoObject));
		missionCenter.missions.Remove(missionInfoObject);
		updateInfo();
	}
	public override void show() {
		updateInfo();
		base.show();
	}
	// IO
	public void sortingOptionBtnPressed(GameObject go) {
		// The tab index is taken from the pressed button's id, so each button's id must match its
		// position in sortingBtn.
		changeSortingOptionTo(go.GetComponent<UIButton>().id);
	}
	// USE
	private void changeSortingOptionTo(int option) {
		sortingOption = option;
		for (int i = 0; i < sortingBtn.Length; i++) {
			// The active tab is disabled and its label tinted so it cannot be pressed again. All
			// other tabs are re-enabled with white labels.
			if (i == sortingOption) {
				disableLabeledButton(sortingBtn[i]);
			}
			else {
				enableLabeledButton(sortingBtn[i]);
			}
		}
		updateInfo();
	}
	private void disableLabeledButton(UIButton btn) {
		btn.enabled = false;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.56f, 1, 0.71f);
	}
	private void enableLabeledButton(UIButton btn) {
		btn.enabled = true;
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1, 1, 1);
	}
}
