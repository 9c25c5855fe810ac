/*
 * Draws one dino cell in the list dialog's scroll area: its icon, in-zoo and lock badges, and a
 * property label chosen by the dialog's current sort. initialize keeps a reference to the dialog's
 * selectedDino list, and Update checks it every frame to show or hide the chosen frame. A tap on
 * the cell toggles the pick through the dialog's selectDino, and the info button passes the dino
 * to showDinoInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class DinoListDisplay : UIIcon {
	private DatabaseManager dbManager;
	private TribalManager tribalManager;
	private DinoListDialog dinoListDialog;

	private SpriteRenderer dinoIcon;
	private UIIcon dinoInZooIcon;
	private UILabel propertyLabel;
	private UIButton dinoInfoBtn;
	private UIIcon dinoChooseFrame;
	private UIIcon starIcon;
	private UIIcon lockIcon;

	private DinoDynamicInfoObject dinoInfo;
	/// <summary>
	/// Same list object as the dialog's selectedDino; open refills it with Clear and AddRange, so
	/// this reference stays current.
	/// </summary>
	private List<int> selectedDino;
	
	public void initialize(DinoListDialog dinoListDialog, TribalManager tribalManager) {
		dbManager = DatabaseManager.getRuntime();
		this.tribalManager = tribalManager;
		this.dinoListDialog = dinoListDialog;
		selectedDino = dinoListDialog.selectedDino;
		
		dinoIcon = GetComponent<SpriteRenderer>();
		dinoInZooIcon = transform.Find("DinoInZooIcon").GetComponent<UIIcon>();
		propertyLabel = transform.Find("PropertyLabel").GetComponent<UILabel>();
		dinoInfoBtn = transform.Find("DinoInfoButton").GetComponent<UIButton>();
		dinoChooseFrame = transform.Find("DinoChooseFrame").GetComponent<UIIcon>();
		starIcon = transform.Find("Star").GetComponent<UIIcon>();
		lockIcon = transform.Find("Lock").GetComponent<UIIcon>();

		UIEventListener eventListener = GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += this.pressed;
		eventListener.OnPressEndDelegateList += this.pressed;

		eventListener = dinoInfoBtn.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += this.infoButtonPressed;
		eventListener.OnPressEndDelegateList += this.infoButtonPressed;
		
		hide();
	}
	
	/// <summary>
	/// Must run before the cell is shown, because Update and updateInfo both read dinoInfo.
	/// </summary>
	public void setDino(DinoDynamicInfoObject dinoInfo) {
		this.dinoInfo = dinoInfo;
		updateInfo();
	}

	private void Update() {
		if (!isHiding()) {
			if (selectedDino.FindIndex(x => dinoInfo.id == x) >= 0) {
				dinoChooseFrame.show();
			}
			else {
				dinoChooseFrame.hide();
			}
		}
	}
	
	public void updateInfo() {
		dinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dinoInfo.staticDataID.ToString("000"));
		
		if (dinoInfo.dinoZooID >= 0) {
			dinoInZooIcon.show();
		}
		else {
			dinoInZooIcon.hide();
		}

		if (dinoInfo.isLocked) {
			lockIcon.show();
		}
		else {
			lockIcon.hide();
		}

		// The label matches the active sort. Option 2 shows the star icon with the star level, and
		// option 3 shows no text.
		switch (dinoListDialog.sortingOption) {
			case 0:
			starIcon.hide();
			propertyLabel.text = "NO." + dinoInfo.staticDataID.ToString("000");
			break;
			
			case 1:
			starIcon.hide();
			propertyLabel.text = "LV:" + dinoInfo.level;
			break;
			
			case 2:
			starIcon.show();
			propertyLabel.text = dbManager.dinoSettings[dinoInfo.staticDataID].starLevel.ToString();
			break;
			
			case 3:
			starIcon.hide();
			propertyLabel.text = string.Empty;
			break;
			
			case 4:
			starIcon.hide();
			propertyLabel.text = "<color=#dc0019ff>HP:" + Dino.getMaxHP(dinoInfo,
				dbManager.dinoSettings[dinoInfo.staticDataID], dbManager) + "</color>";
			break;
			
			case 5:
			starIcon.hide();
			propertyLabel.text = "<color=#ffc600ff>DPS:" + Dino.getAtk(dinoInfo,
				dbManager.dinoSettings[dinoInfo.staticDataID], dbManager, tribalManager.tribe) + "</color>";
			break;
		}
	}

	/// <summary>
	/// The child badges get the same cutoff as the cell, so they are clipped together with it.
	/// </summary>
	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
		dinoInZooIcon.setCutoff(_cutoff, _cutoffArea);
		dinoChooseFrame.setCutoff(_cutoff, _cutoffArea);
		starIcon.setCutoff(_cutoff, _cutoffArea);
		lockIcon.setCutoff(_cutoff, _cutoffArea);
		base.setCutoff(_cutoff, _cutoffArea);
	}

	public override void show() {
		base.show();
	}
	
	/// <summary>
	/// The badges are hidden explicitly along with the cell.
	/// </summary>
	public override void hide() {
		dinoInZooIcon.hide();
		dinoChooseFrame.hide();
		starIcon.hide();
		lockIcon.hide();
		base.hide();
	}
	
	public void infoButtonPressed(GameObject go) {
		dinoListDialog.showDinoInfo(dinoInfo);
	}
	
	public void pressed(GameObject go) {
		dinoListDialog.selectDino(dinoInfo);
	}
}
