/*
 * Static facade that creates each system dialog lazily from a Resources prefab on first use and
 * reuses that single instance afterwards. Each dialog coroutine shows the shared camera filter,
 * opens the dialog, and then either polls the dialog's result every frame until it leaves -1 or
 * waits for the dialog's own open coroutine. It then passes any result to the callback and hides
 * the filter. Callers must run these through StartCoroutine. Because one filter is shared by all
 * dialogs and the connecting splash, any hide call removes it for all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SystemDialog : MonoBehaviour {
	/// <summary>
	/// Each slot holds at most one instance. Unity's overloaded == treats a destroyed object as
	/// null, so a destroyed dialog is recreated on next use.
	/// </summary>
	private static YesNoDialog yesNoDialogTransform;
	private static ConfirmDialog confirmDialogTransform;
	private static InputDialog inputDialogTransform;
	private static ConfirmSpendSoulgemDialog confirmSpendSoulgemDialogTransform;
	private static TribeLevelUpDialog tribalLevelUpDialogTransform;

	private static ConnectingSplash connectingTransform;

	/// <summary>
	/// No setup is needed here; every dialog and the filter are created on demand.
	/// </summary>
	public void initialize() {
	}

	#region CameraFilter
	private static CameraFilter cameraFilter = null;

	/// <summary>
	/// The default z comes from CameraFilter; callers can pass a different z to layer the filter
	/// differently.
	/// </summary>
	public static void showCameraFilter(float zOverride = CameraFilter.defaultZ) {
		if (cameraFilter == null) {
			createCameraFilter();
		}
		cameraFilter.show(zOverride);
	}

	/// <summary>
	/// Creates the filter if needed so that hiding never dereferences null.
	/// </summary>
	public static void hideCameraFilter() {
		if (cameraFilter == null) {
			createCameraFilter();
		}
		cameraFilter.hide();
	}

	private static void createCameraFilter() {
		cameraFilter = ((GameObject)Instantiate(Resources.Load("Camera/CameraFilter"))).GetComponent<CameraFilter>();
		cameraFilter.initialize();
	}
	#endregion

	#region yesNoDialog
	public static IEnumerator yesNoDialog(string text, Action<int> result, string yesBtnText = "", string noBtnText = "") {
		if (yesNoDialogTransform == null) {
			createYesNoDialog();
		}

		// An empty label falls back to a hard-coded string, which is replaced by localized text
		// when a Database object exists.
		if (String.IsNullOrEmpty(yesBtnText) == true) {
			yesBtnText = "確認";

			GameObject db = GameObject.Find("Database");

			if (db != null) {
				yesBtnText = db.GetComponent<DatabaseManager>().localeString("dialogs", "confirm");
			}
		}

		if (String.IsNullOrEmpty(noBtnText) == true) {
			noBtnText = "取消";

			GameObject db = GameObject.Find("Database");

			if (db != null) {
				noBtnText = db.GetComponent<DatabaseManager>().localeString("dialogs", "cancel");
			}
		}

		showCameraFilter();
		yesNoDialogTransform.show(text, yesBtnText, noBtnText);

		// YesNoDialog.show resets result to -1 beforehand, so this loop waits for this showing
		// rather than a previous one.
		while (yesNoDialogTransform.result == -1) {
			yield return null;
		}

		// The callback runs before the filter is hidden.
		result(yesNoDialogTransform.result);

		hideCameraFilter();
	}

	private static void createYesNoDialog() {
		yesNoDialogTransform = ((GameObject)Instantiate(Resources.Load("UI/SystemDialog/YesNoDialog"))).GetComponent<YesNoDialog>();
		yesNoDialogTransform.initialize();
	}
	#endregion

	#region confirmDialog
	/// <summary>
	/// Takes no callback; callers detect completion by the coroutine ending.
	/// </summary>
	public static IEnumerator confirmDialog(string text, string btnText = "") {
		if (confirmDialogTransform == null) {
			createConfirmDialog();
		}

		if (String.IsNullOrEmpty(btnText) == true) {
			btnText = "確認";

			GameObject db = GameObject.Find("Database");

			if (db != null) {
				btnText = db.GetComponent<DatabaseManager>().localeString("dialogs", "confirm");
			}
		}

		showCameraFilter();
		confirmDialogTransform.show(text, btnText);

		while (confirmDialogTransform.result == -1) {
			yield return null;
		}

		hideCameraFilter();
	}

	private static void createConfirmDialog() {
		confirmDialogTransform = ((GameObject)Instantiate(Resources.Load("UI/SystemDialog/ConfirmDialog"))).GetComponent<ConfirmDialog>();
		confirmDialogTransform.initialize();
	}
	#endregion

	#region inputDialog
	public static IEnumerator inputDialog(string desc, string defaultText, TouchScreenKeyboardType keyBoardType, int maxLength, Action<string> result) {
		if (inputDialogTransform == null) {
			createInputDialog();
		}

		showCameraFilter();
		inputDialogTransform.show(desc, defaultText, keyBoardType, maxLength);

		// Only the text is passed back, so a cancel looks like the user returning the default text
		// unchanged.
		while (inputDialogTransform.result == -1) {
			yield return null;
		}

		result(inputDialogTransform.content);

		hideCameraFilter();
	}

	private static void createInputDialog() {
		inputDialogTransform = ((GameObject)Instantiate(Resources.Load("UI/SystemDialog/InputDialog"))).GetComponent<InputDialog>();
		inputDialogTransform.initialize();
	}
	#endregion

	#region confirmSpendSoulgemDialog
	public static IEnumerator confirmSpendSoulgemDialog(string text, int soulgemCost, Action<int> res) {
		if (confirmSpendSoulgemDialogTransform == null) {
			createConfirmSpendSoulgemDialog();
		}

		showCameraFilter();
		// Waits on the dialog's own open coroutine, started on the dialog object, which reports
		// its result through res.
		yield return confirmSpendSoulgemDialogTransform.StartCoroutine(confirmSpendSoulgemDialogTransform.open(text, soulgemCost, res));

		hideCameraFilter();
	}

	private static void createConfirmSpendSoulgemDialog() {
		confirmSpendSoulgemDialogTransform = ((GameObject)Instantiate(Resources.Load("UI/SystemDialog/ConfirmSpendSoulgemDialog"))).GetComponent<ConfirmSpendSoulgemDialog>();
		confirmSpendSoulgemDialogTransform.initialize();
	}
	#endregion

	#region tribalLevelUpDialog
	public static IEnumerator tribalLevelUpDialog() {
		if (tribalLevelUpDialogTransform == null) {
			createTribalLevelUpDialog();
		}

		showCameraFilter();
		yield return tribalLevelUpDialogTransform.StartCoroutine(tribalLevelUpDialogTransform.open());

		hideCameraFilter();
	}

	private static void createTribalLevelUpDialog() {
		tribalLevelUpDialogTransform = ((GameObject)Instantiate(Resources.Load("UI/SystemDialog/TribeLevelUpDialog"))).GetComponent<TribeLevelUpDialog>();
		tribalLevelUpDialogTransform.initialize();
	}
	#endregion

	#region ConnectingSplash
	/// <summary>
	/// The default delay of 0.1 seconds means brief connections never show the spinner or filter,
	/// only the input blocker.
	/// </summary>
	public static void showConnectingSplash(float delay = 0.1f) {
		if (connectingTransform == null) {
			createConnectingSplash();
		}
		connectingTransform.show(delay);
	}

	public static void hideConnectingSplash() {
		// Requires an earlier showConnectingSplash, because this method does not create the
		// splash.
		connectingTransform.hide();
	}

	private static void createConnectingSplash() {
		connectingTransform = ((GameObject)Instantiate(Resources.Load("UI/SystemDialog/ConnectingSplash"))).GetComponent<ConnectingSplash>();
		connectingTransform.initialize();
	}
	#endregion
}
