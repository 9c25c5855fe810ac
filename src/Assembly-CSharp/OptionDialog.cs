/*
 * Options dialog that toggles sound effects and music, opens the account rename flow and handles
 * logout. open takes a copy of the current game settings, and the switches then write straight
 * into dbManager.gameSettings. close asks the database manager to update member data when the copy
 * and the current settings compare unequal. Logout confirms through a yes/no dialog, closes the
 * dialog and starts the server logout without waiting on it. It then fades the camera out and
 * loads the "Loading" scene with "Title" as the load name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptionDialog : UIDialog {
	private DatabaseManager dbManager;
	private MenuDialogs menuDialogs;
	private UISwitch sfxSwitch;
	private UISwitch bgmSwitch;
	/// <summary>
	/// Snapshot taken on open and read only by close.
	/// </summary>
	private SettingsInfoObject backup;

	public override void initialize() {
		dbManager = DatabaseManager.getRuntime();
		menuDialogs = transform.parent.GetComponent<MenuDialogs>();
		sfxSwitch = transform.Find("SFXswitch").GetComponent<UISwitch>();
		bgmSwitch = transform.Find("BGMswitch").GetComponent<UISwitch>();
		// localization
		transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "options"));
		transform.Find("Personal/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "setting", "personalInfo"));
		transform.Find("LogOut/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "logout"));
		//
		UIEventListener tapCancelBtn = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		tapCancelBtn.OnTapDelegateList += menuDialogs.exit.turnOn;
		tapCancelBtn.OnPressEndDelegateList += menuDialogs.exit.turnOn;
		tapCancelBtn = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		tapCancelBtn.OnTapDelegateList += menuDialogs.back.turnOn;
		tapCancelBtn.OnPressEndDelegateList += menuDialogs.back.turnOn;
		// Switch handlers read the value back from the switch, so the switch must have changed its
		// state before these listeners run.
		UIEventListener tapButton = sfxSwitch.GetComponent<UIEventListener>();
		tapButton.OnTapDelegateList += toggleSFXswitch;
		tapButton.OnPressEndDelegateList += toggleSFXswitch;
		tapButton = bgmSwitch.GetComponent<UIEventListener>();
		tapButton.OnTapDelegateList += toggleBGMswitch;
		tapButton.OnPressEndDelegateList += toggleBGMswitch;
		tapButton = transform.Find("Personal").GetComponent<UIEventListener>();
		tapButton.OnTapDelegateList += rename;
		tapButton.OnPressEndDelegateList += rename;
		tapButton = transform.Find("LogOut").GetComponent<UIEventListener>();
		tapButton.OnTapDelegateList += logOut;
		tapButton.OnPressEndDelegateList += logOut;
		hide();
	}
	public void open(bool animated) {
		// The copy is taken before show, so it holds the settings as they were when the dialog
		// opened.
		backup = new SettingsInfoObject(dbManager.gameSettings);
		show();
		if (animated) {
			BouncyEffect be = gameObject.AddComponent<BouncyEffect>();
			be.begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}
	public void close() {
		if(backup != dbManager.gameSettings) {
			dbManager.updateMemberData();
		}
		hide();
	}
	private void updateInfo() {
		// show refreshes the switches from the stored settings, so reopening reflects any change
		// made elsewhere.
		sfxSwitch.setValue(dbManager.gameSettings.sfx);
		bgmSwitch.setValue(dbManager.gameSettings.bgm);
	}
	public override void show() {
		updateInfo();
		base.show();
	}

	public void toggleSFXswitch(GameObject go) {
		dbManager.gameSettings.sfx = sfxSwitch.getValue();
	}
	public void toggleBGMswitch(GameObject go) {
		dbManager.gameSettings.bgm = bgmSwitch.getValue();
	}
	public void rename(GameObject go) {
		StartCoroutine(renameRoutine());
	}
	private IEnumerator renameRoutine() {
		yield return StartCoroutine(menuDialogs.accountResetDialogFlowControl(dbManager.username, dbManager.countryName));
	}
	public void logOut(GameObject go) {
		StartCoroutine(logOutRoutine());
	}
	private IEnumerator logOutRoutine() {
		// Stays -1 if the callback never runs, which is handled the same as any answer other than
		// 1.
		int dialogResult = -1;
		yield return StartCoroutine(SystemDialog.yesNoDialog(dbManager.localeString("dialogs", "logout", "confirm"), delegate(int r) { dialogResult = r; }, string.Empty, string.Empty));
		if (dialogResult == 1) {
			// close runs first, so pending settings changes are submitted before logging out.
			close();
			// The logout coroutine runs alongside the fade rather than being awaited. Only the
			// fade is waited on before the scene change.
			StartCoroutine(dbManager.logout());
			yield return StartCoroutine(CameraControl.getRuntime().fadeOut());
			EvreVioHandler.Instance.logout();
			// Set before the scene load so the value is in place when the "Loading" scene starts.
			LoadingScreen.loadName = "Title";
			Application.LoadLevel("Loading");
		}
	}
}
