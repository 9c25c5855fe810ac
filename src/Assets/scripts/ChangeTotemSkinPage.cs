/*
 * Page of a totem edit dialog for choosing a totem skin, initialized while its parent holds a
 * TotemEditDialog. Choosing a skin stores it on the tribe info, refreshes the avatar, the dialog
 * and the list, and then runs the DBCupTotemExt.upTotem coroutine.
 */
using UnityEngine;

public class ChangeTotemSkinPage : UIIcon {

	DatabaseManager dbManager;
	TotemEditDialog totemEditDlg;

	SelectTotemScrollAdder selectTotemScrollAdder;

	public void initialize() {
		dbManager = DatabaseManager.getRuntime();
		totemEditDlg = transform.parent.GetComponent<TotemEditDialog>();

		transform.Find("Desc").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "totem", "changeSkin", "desc"));

		selectTotemScrollAdder = transform.Find("ScrollField").GetComponent<SelectTotemScrollAdder>();
		selectTotemScrollAdder.initializingAdder(this);
		hide();
	}

	void updateInfo() {
		selectTotemScrollAdder.updateInfo();
	}

	public void setSelected(int selected) {
		// The tribe info is changed first, so the following refreshes read the new skin.
		dbManager.tribeInfo.photoID_Totem = selected;
		totemEditDlg.totem.updateAvatar();
		totemEditDlg.updateInfo();
		selectTotemScrollAdder.updateInfo();
		StartCoroutine(DBCupTotemExt.upTotem(dbManager));
	}

	public override void show() {
		updateInfo();
		base.show();
	}
}
