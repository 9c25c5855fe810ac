/*
 * Initializes the camera, restores the system sleep timeout and shows a localized confirmation
 * dialog. It returns to the Title scene once the dialog coroutine finishes.
 */
using UnityEngine;
using System.Collections;

public class LogoutScreen : MonoBehaviour 
{
	void Start () 
	{
		GameObject.Find("CameraPivot").GetComponent<CameraControl>().initialize();
		StartCoroutine(update());
	}
	
	IEnumerator update()
	{
		DatabaseManager dbManager = DatabaseManager.getRuntime();
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString(new object[]{"dialogs", "logoutSreen", "notification"}), dbManager.localeString(new object[]{"dialogs", "logoutSreen", "backTovilliage"})));
		
		Application.LoadLevel("Title");
	}
}
