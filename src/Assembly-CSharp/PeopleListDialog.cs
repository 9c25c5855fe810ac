/*
 * Lists the tribe's people with four sort tabs and hands row creation to the PeopleListScrollAdder
 * under "ScrollField". That adder reads sortingOption back from this dialog. Rows call back into
 * the dialog to show a floating ability description or to request a jump to a person's house. A
 * house jump records activatedPeopleID and turns on the menu's goToHouse flag. initialize must run
 * first, since it wires the ability panel, the scroll adder and all button listeners.
 */
using UnityEngine;

public class PeopleListDialog : UIDialog {
	private DatabaseManager dbManager;
	private MenuDialogs menuDialogs;
	private AbilityInfo abilityInfo;
	private PeopleListScrollAdder peopleListScrollAdder;

	/// <summary>
	/// Set by onToHouseBtnPressed just before the goToHouse trigger, so the chosen person is
	/// recorded when that trigger fires.
	/// </summary>
	public int activatedPeopleID;
	public int sortingOption;
	public UIButton[] sortingOptionBtns;

	/// <summary>
	/// Label keys in tab order. The tab index doubles as the sort mode: 0 house order, 1 HP, 2 ATK,
	/// 3 ability.
	/// </summary>
	private string[] btnNames = new string[] { "house", "HP", "ATK", "ability" };

	public override void initialize() {
		dbManager = DatabaseManager.getRuntime();
		menuDialogs = transform.parent.GetComponent<MenuDialogs>();
		abilityInfo = transform.Find("AbilityInfo").GetComponent<AbilityInfo>();
		abilityInfo.initialize();
		peopleListScrollAdder = transform.Find("ScrollField").GetComponent<PeopleListScrollAdder>();
		peopleListScrollAdder.initializingAdder();
		//
		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "peopleList"));
		//
		UIEventListener tapCancelBtn = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		tapCancelBtn.OnTapDelegateList += menuDialogs.exit.turnOn;
		tapCancelBtn.OnPressEndDelegateList += menuDialogs.exit.turnOn;
		tapCancelBtn = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		tapCancelBtn.OnTapDelegateList += menuDialogs.back.turnOn;
		tapCancelBtn.OnPressEndDelegateList += menuDialogs.back.turnOn;
		for (int i = 0; i < sortingOptionBtns.Length; i++) {
			sortingOptionBtns[i].transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "peopleList", btnNames[i]));
			UIEventListener tapbtn = sortingOptionBtns[i].GetComponent<UIEventListener>();
			tapbtn.OnTapDelegateList += sortingOptionBtnPressed;
			tapbtn.OnPressEndDelegateList += sortingOptionBtnPressed;
			// Tab 0 starts selected, matching sortingOption's default of 0, but the list is not
			// refreshed until show.
			if (i == 0) {
				disableLabeledButton(sortingOptionBtns[i]);
			}
			else {
				enableLabeledButton(sortingOptionBtns[i]);
			}
		}
		hide();
	}
	private void updateInfo() {
		peopleListScrollAdder.updateInfo();
	}
	public void open(bool animated) {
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
	public override void show() {
		updateInfo();
		base.show();
	}
	public override void hide() {
		// Hiding the dialog also closes any ability description left open.
		hideAbilityInfo();
		base.hide();
	}

	public void sortingOptionBtnPressed(GameObject go) {
		// The button id is used as the tab index, so it must equal the button's position in
		// sortingOptionBtns.
		sortingOptionBtnPressed(go.GetComponent<UIButton>().id);
	}
	public void sortingOptionBtnPressed(int option) {
		sortingOption = option;
		for (int i = 0; i < sortingOptionBtns.Length; i++) {
			if (i == sortingOption) {
				disableLabeledButton(sortingOptionBtns[i]);
			}
			else {
				enableLabeledButton(sortingOptionBtns[i]);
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

	public void onToHouseBtnPressed(int peopleID) {
		activatedPeopleID = peopleID;
		menuDialogs.goToHouse.turnOn();
	}
	//	call by PeopleInHouseDisplay
	public void showAbilityInfo(AbilityInfoObject aio, Vector3 launchPosition) {
		string desc = dbManager.getAbilityDesc(aio.id);
		// The panel is raised 0.3 units above the launch point. For example, a launch at y = 1
		// places it at y = 1.3.
		abilityInfo.show(desc, launchPosition + Vector3.up * 0.3f);
	}
	public void hideAbilityInfo() {
		abilityInfo.hide();
	}
}
