/*
 * Renders one mission row inside the mission scroll list: title, description, up to two reward
 * items, and either a progress bar or a claim button. setMissionDisplay stores the dynamic mission
 * record and refreshes the view from the static settings keyed by its taskID. Pressing the claim
 * button hands the record back to the owning MissionDialog through getReward. initialize must run
 * first, because updateInfo and the button handler use the references it stores. hide clears every
 * child widget, so a reused row shows nothing stale.
 */
using UnityEngine;

public class MissionDisplay : UIIcon {
	private DatabaseManager dbManager;
	private MissionCenter missionCenter;
	private MissionDialog missionDialog;
	/// <summary>
	/// Static settings for the current mission, reloaded on every updateInfo.
	/// </summary>
	private MissionStaticInfoObject data;

	public TextMeshEx missionName;
	public TextMeshEx missionIndex;
	public TextMeshEx rewardTittle;
	public UIIcon missionIcon_01;
	public UIIcon missionIcon_02;
	public UIIcon missionIcon_03;
	public UIButton actionBtn;
	public UILabel actionBtnLabel;
	public UIIcon missionProgress;
	public TextMeshEx missionProgreesLabel;
	public HealthBar missionProgressBar;
	public ItemDisplay itemDisplay_01;
	public ItemDisplay itemDisplay_02;

	/// <summary>
	/// Stays null until setMissionDisplay is called. While it is null, updateInfo and the action
	/// handler do nothing.
	/// </summary>
	private MissionDynamicInfoObject missionInfo;

	public void initialize(MissionDialog missionDialog) {
		dbManager = DatabaseManager.getRuntime();
		missionCenter = dbManager.missionCenter;
		this.missionDialog = missionDialog;
		// localization
		actionBtnLabel.transform.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mission", "reward"));
		rewardTittle.setText(dbManager.localeString("dialogs", "ranking", "reward"));
		// var
		itemDisplay_01.initialize(true);
		itemDisplay_02.initialize(true);
		missionProgressBar.initialize(1);
		actionBtn.GetComponent<UIEventListener>().OnTapDelegateList += onActionBtnPress;
		actionBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += onActionBtnPress;
		hide();
	}
	private void updateInfo() {
		if (missionInfo == null) {
			return;
		}
		data = missionCenter.settings[missionInfo.taskID];
		missionName.setText(dbManager.localeString("Missions", missionInfo.taskID, "title"));
		missionIndex.setText(dbManager.localeString("Missions", missionInfo.taskID, "text"));
		// Only the first two rewards are shown. A mission with three rewards still displays two,
		// and one with none hides both slots.
		if (data.rewards.Count > 0) {
			itemDisplay_01.setItem(data.rewards[0]);
			itemDisplay_01.show();
		}
		else {
			itemDisplay_01.hide();
		}
		if (data.rewards.Count > 1) {
			itemDisplay_02.setItem(data.rewards[1]);
			itemDisplay_02.show();
		}
		else {
			itemDisplay_02.hide();
		}
		// Finished missions show icon 3 and the claim button. Unfinished ones show icon 2 with the
		// progress bar. Icon state 1 is never chosen here.
		if (missionInfo.finished) {
			actionBtn.enabled = true;
			actionBtnLabel.color = new Color(1, 1, 1, 1);
			missionIconShow(3);
		}
		else {
			actionBtn.enabled = false;
			missionIconShow(2);
		}
	}
	public void setMissionDisplay(MissionDynamicInfoObject missionDynamicInfoObject) {
		missionInfo = missionDynamicInfoObject;
		updateInfo();
	}
	// UI
	private void missionIconShow(int i) {
		// After a call with 1, 2 or 3, exactly one of the three icons is visible. Any other value
		// leaves every widget as it was.
		if (i == 1) {
			missionIcon_01.show();
			missionIcon_02.hide();
			missionIcon_03.hide();
			actionBtn.hide();
			showMissionProgreessBar();
		}
		else if (i == 2) {
			missionIcon_01.hide();
			missionIcon_02.show();
			missionIcon_03.hide();
			actionBtn.hide();
			showMissionProgreessBar();
		}
		else if (i == 3) {
			missionIcon_01.hide();
			missionIcon_02.hide();
			missionIcon_03.show();
			actionBtn.show();
			missionProgress.hide();
			missionProgressBar.hide();
		}
	}
	// IO
	public void onActionBtnPress(GameObject go) {
		if (missionInfo == null) {
			return;
		}
		missionDialog.getReward(missionInfo);
	}
	private void showMissionProgreessBar() {
		// The label text and bar fill both come from the mission center, so progress is computed
		// there rather than in this row.
		MissionProgress missionProgress = missionCenter.getMissionProgress(missionInfo);
		missionProgreesLabel.text = missionProgress.progressLabel;
		missionProgressBar.setHPimmed(missionProgress.progressBar);
		missionProgressBar.show();
		this.missionProgress.show();
	}
	// UI
	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
		// set cutoff children
		missionIcon_01.setCutoff(_cutoff, _cutoffArea);
		missionIcon_02.setCutoff(_cutoff, _cutoffArea);
		missionIcon_03.setCutoff(_cutoff, _cutoffArea);
		itemDisplay_01.setCutoff(_cutoff, _cutoffArea);
		itemDisplay_02.setCutoff(_cutoff, _cutoffArea);
		actionBtn.setCutoff(_cutoff, _cutoffArea);
		missionProgress.setCutoff(_cutoff, _cutoffArea);
		missionProgressBar.setCutoff(_cutoff, _cutoffArea);
		base.setCutoff(_cutoff, _cutoffArea);
	}
	public override void show() {
		updateInfo();
		base.show();
	}
	public override void hide() {
		missionIcon_01.hide();
		missionIcon_02.hide();
		missionIcon_03.hide();
		itemDisplay_01.hide();
		itemDisplay_02.hide();
		actionBtn.hide();
		missionProgress.hide();
		missionProgressBar.hide();
		base.hide();
	}
}
