/*
 * Backpack dialog with a row of filter buttons over an item grid. sortingOption holds the active
 * filter, which BackpackItemScrollAdder reads while building its list. Pressing a button stores
 * its id, disables that button with a green label and refreshes the grid. open resets the filter
 * to 0, and show then refreshes the list.
 */
using UnityEngine;

public class BackpackDialog : UIDialog {
	private DatabaseManager dbManager;
	private MenuDialogs menuDialogs;
	
	private BackpackItemScrollAdder backpackItemScrollAdder;
	
	public int sortingOption;
	/// <summary>
	/// Assigned from outside; entry i gets its label from btnNames[i], so the array can hold at
	/// most five buttons.
	/// </summary>
	public UIButton[] sortingOptionBtns;

	/// <summary>
	/// The label keys line up with the scroll adder's filter cases: 0 shows all items, and 1 to 4
	/// select type ranges.
	/// </summary>
	private string[] btnNames = new string[]{"all","evoItem","rune","growingItem", "dinoPieces"};
	
	public override void initialize() {
		this.dbManager = DatabaseManager.getRuntime();
		this.menuDialogs = this.transform.parent.GetComponent<MenuDialogs>();
		
		this.backpackItemScrollAdder = this.transform.Find("ScrollField").GetComponent<BackpackItemScrollAdder>();
		this.backpackItemScrollAdder.initializingAdder();
		
		this.transform.Find("Title").GetComponent<TextMeshEx>().setText(this.dbManager.localeString("dialogs", "mainMenu", "backPack"));
		
		UIEventListener temp = this.transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		temp.OnTapDelegateList += this.menuDialogs.exit.turnOn;
		temp.OnPressEndDelegateList += this.menuDialogs.exit.turnOn;
		temp = this.transform.Find("ButtonBack").GetComponent<UIEventListener>();
		temp.OnTapDelegateList += this.menuDialogs.back.turnOn;
		temp.OnPressEndDelegateList += this.menuDialogs.back.turnOn;
		
		for (int i=0; i<this.sortingOptionBtns.Length; i++) {
			this.sortingOptionBtns[i].transform.Find("Label").GetComponent<TextMeshEx>().setText(this.dbManager.localeString("dialogs", "backPack", btnNames[i]));
			temp = this.sortingOptionBtns[i].GetComponent<UIEventListener>();
			temp.OnTapDelegateList += sortingOptionBtnPressed;
			temp.OnPressEndDelegateList += sortingOptionBtnPressed;
		}
		
		// Starts with button 0's id, so sortingOption equals that id rather than always 0.
		this.sortingOptionBtnPressed(this.sortingOptionBtns[0].gameObject);
		
		this.hide();
	}
	
	private void updateInfo() {
		this.backpackItemScrollAdder.updateInfo();
	}
	
	public void open(bool animated) {
		// This only sets the option and button states; the list refresh happens in show through
		// updateInfo.
		this.sortingOptionStateChange(0);
		
		this.show();
		// animation effect. bouncy
		if (animated) { 
			this.gameObject.AddComponent<BouncyEffect>().begin();
			SFXspeaker.play(this.gameObject, "SE_Fuse", 0.5f);
		}
	}
		
	public void close() {
		this.hide();
	}
	
	public override void show() {
		this.updateInfo();
		base.show();
	}
	
	public void sortingOptionBtnPressed(GameObject go) {
		// The button's id becomes the option, and highlighting compares it to array indices, so
		// ids must equal positions.
		this.sortingOptionBtnPressed(go.GetComponent<UIButton>().id);
	}
	
	public void sortingOptionBtnPressed(int option) {
		this.sortingOptionStateChange (option);
		this.updateInfo();
	}
	
	private void disableLabeledButton(UIButton btn) {
		// The disabled, green-labelled button marks the current filter.
		btn.enabled = false;
		
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.56f, 1f, 0.71f);
	}
	
	private void enableLabeledButton(UIButton btn) {
		btn.enabled = true;
		
		btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1, 1, 1);
	}
	
	private void sortingOptionStateChange(int option) {
		this.sortingOption = option;
		for(int i = 0; i < this.sortingOptionBtns.Length; i++) {
			if (i == this.sortingOption) {
				this.disableLabeledButton(this.sortingOptionBtns[i]);
			}
			else {
				this.enableLabeledButton(this.sortingOptionBtns[i]);
			}
		}
	}
}
