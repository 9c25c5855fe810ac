/*
 * A scouting overlay that pins its Left, Right and Top groups to the window manager's screen
 * anchors and shows the localized stage title when opened. Its exit button turns on the parent
 * PvEDialogs back trigger, which the scouting coroutine there polls to end the view.
 */
using UnityEngine;

public class PvEScoutingDialog : UIIcon{
	private DatabaseManager dbManager;
	private PvEDialogs pveDialogs;
	private TextMeshEx nameLabel;
	private SpriteRenderer countryMark;
	private UIIcon levelIcon;
	private UILabel levelLabel;
	private UILabel summonPoint;
	private UILabel coin;

	public void initialize(WindowManager windowManager){
		dbManager = DatabaseManager.getRuntime();
		pveDialogs = transform.parent.GetComponent<PvEDialogs>();
		transform.Find("Left").transform.position = windowManager.topLeft.position + Vector3.back * 0.1f;
		transform.Find("Right").transform.position = windowManager.topRight.position + Vector3.back * 0.1f;
		transform.Find("Top").transform.position = windowManager.top.position + new Vector3(0f, -0.4f, 0f);
		nameLabel = transform.Find("Top/Name").GetComponent<TextMeshEx>();
		var eventListener = transform.Find("Left/ExitBtn").GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += exit;
		eventListener.OnPressEndDelegateList += exit;
		hide();
	}
	public void open(string stageName){
		var stage = new Stage(stageName);
		// A stage whose ch is 2 and st is 5 yields "2-5". That string is used both as the visible
		// prefix and as the locale key.
		var stageStr = stage.ch.ToString() + "-" + stage.st.ToString();
		nameLabel.setText(stageStr + " " + dbManager.localeString("pve", "stageNames", stageStr));
		show();
	}
	public void close(){
		hide();
	}
	public void exit(GameObject go){
		pveDialogs.back.turnOn();
	}
}
