/*
 * Builds the vertical mission list inside the dialog's scroll field. updateInfo filters the
 * mission center's missions by the owning dialog's sortingOption and grows a pool of
 * MissionDisplay rows to match. It then binds each visible row to a mission, hides surplus rows
 * and sizes the content area. Rows are never destroyed, so the pool only grows across refreshes.
 * initializingAdder must run before updateInfo because it looks up the dialog and the hint label.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionScrollAdder : UIScrollFieldAdder {
	private DatabaseManager dbManager;
	private MissionCenter missionCenter;
	private MissionDialog missionDialog;
	private TextMeshEx hint;
	public Transform missionDisplayPrefab;
	/// <summary>
	/// Filtered missions for the current tab, rebuilt from scratch on each refresh.
	/// </summary>
	private List<MissionDynamicInfoObject> missionList = new List<MissionDynamicInfoObject>();
	/// <summary>
	/// Row pool. Entry i is positioned for slot i.
	/// </summary>
	private List<Transform> items = new List<Transform>();

	public void initializingAdder(MissionCenter missionCenter) {
		dbManager = DatabaseManager.getRuntime();
		this.missionCenter = missionCenter;
		missionDialog = transform.parent.GetComponent<MissionDialog>();
		hint = transform.Find("Content/Hint").GetComponent<TextMeshEx>();
		// old start
		base.initializingAdder();
	}

	// override
	public override void updateScrollFieldElements() {
	}

	public override void updateInfo() {
		// new
		dbManager.inspectResetTime();
		// update missionList
		getMissionList();
		// create new items
		if (items.Count < missionList.Count) {
			for (int i = items.Count; i < missionList.Count; i++) {
				createNewElement(i);
			}
		}
		// update items
		for (int i = 0; i < items.Count; i++) {
			MissionDisplay missionDisplay = items[i].GetComponent<MissionDisplay>();
			if (i < missionList.Count) {
				missionDisplay.setMissionDisplay(missionList[i]);
				showAnItem(items[i]);
			}
			else {
				hideAnItem(items[i]);
			}
		}
		// format
		content.transform.localPosition = new Vector3(0f, 0f, 0f);
		content.width = scrollField.width;
		// Two or fewer rows fit the field, so the content takes the field height. Otherwise take
		// three rows of height 100, top and bottom padding of 10 each and margins of 5 each: 20 +
		// 300 + 30 = 350, raised to the field height if smaller.
		if (missionList.Count <= 2) {
			content.height = scrollField.height;
		}
		else {
			content.height = padding.y + padding.w;
			content.height += items[0].GetComponent<UIComponent>().height * missionList.Count;
			content.height += (margin.y + margin.w) * missionList.Count;
			if (content.height < scrollField.height) {
				content.height = scrollField.height;
			}
		}
	}
	private void getMissionList() {
		missionList.Clear();
		// Any option other than 0 or 1 leaves the list empty and the hint text unchanged.
		switch (missionDialog.sortingOption) {
			case 0:
				foreach (MissionDynamicInfoObject missionInfoObject in missionCenter.missions) {
					if(MissionCenter.isDailyMission(missionInfoObject)) {
						missionList.Add(missionInfoObject);
					}
				}
				if (missionList.Count > 0) {
					hint.setText(string.Empty);
				}
				else {
					hint.setText(dbManager.localeString("dialogs", "mission", "noDialyMissionNotification"));
				}
				break;
			case 1:
				// ignore primary mission
				foreach (MissionDynamicInfoObject missionInfoObject in missionCenter.missions) {
					// The ordinary tab keeps group IDs up to 16 except 10 and 11, groups 51 to 56,
					// and task 1013 unless its group is 10 or 11.
					if(missionInfoObject.groupID <= 16 || missionInfoObject.taskID == 1013 || (missionInfoObject.groupID >= 51 && missionInfoObject.groupID <= 56)) {
						if(missionInfoObject.groupID != 10 && missionInfoObject.groupID != 11) {
							missionList.Add(missionInfoObject);
						}	
					}
				}
				if (missionList.Count > 0) {
					hint.setText(string.Empty);
				}
				else {
					hint.setText(dbManager.localeString("dialogs", "mission", "noOrdinaryMissionNotification"));
				}
				break;
		}
	}
	// override
	protected override void createNewElement(int i) {
		Transform item = Instantiate(missionDisplayPrefab) as Transform;
		item.GetComponent<MissionDisplay>().initialize(missionDialog);
		items.Add(item);
		content.addChild(item.GetComponent<UIIcon>());
		Vector3 temp = new Vector3(4.2f, 0.0f, -0.1f);
		float height = item.GetComponent<UIComponent>().height;
		// The first row sits below the top padding and margin, centred on its height. Each later
		// row is placed one row height plus both margins below the previous one, so rows must be
		// created in index order.
		if (i == 0) {
			temp.y = 0f - (padding.y + margin.y + height / 2f);
		}
		else {
			temp.y = items[i - 1].localPosition.y;
			temp.y -= height + margin.w + margin.y;
		}
		item.localPosition = temp;
	}
}
