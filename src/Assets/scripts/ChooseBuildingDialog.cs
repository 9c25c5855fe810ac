/*
 * Dialog listing buildable house types through child ChooseBuildingDisplay entries. initialize
 * wires each display and routes the cancel and back buttons to the parent HouseDialogs triggers.
 * open resets the choice and shows the dialog. A display's selectOne then records the chosen type
 * with its availability code and turns on the buy trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseBuildingDialog : UIDialog {

	HouseDialogs houseDialogs;

	public DatabaseManager.HouseType result;
	public int availableType;

	public List<ChooseBuildingDisplay> displays = new List<ChooseBuildingDisplay> ();

	public override void initialize() {
		houseDialogs = transform.parent.GetComponent<HouseDialogs>();
		foreach(ChooseBuildingDisplay display in displays) {
			display.initialize();
		}
		transform.Find("Title").GetComponent<TextMeshEx>().setText(GameObject.Find("Database").GetComponent<DatabaseManager>().localeString("dialogs", "tribe", "build"));
		var listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += houseDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += houseDialogs.exit.turnOn;
		listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += houseDialogs.back.turnOn;
		listener.OnPressEndDelegateList += houseDialogs.back.turnOn;
		hide();
	}

	public void open(bool animated) {
		// Each opening starts from space, so an earlier choice is not carried over.
		result = DatabaseManager.HouseType.space;
		show();
		if (animated) {
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}
	
	public void close() {
		hide();
	}

	public void selectOne(DatabaseManager.HouseType type, int available) {
		result = type;
		// Stores one of the ChooseBuildingDisplay status codes next to the chosen type.
		availableType = available;
		houseDialogs.buy.turnOn();
	}
}
