/*
 * Two-button dialog that stays one unit along z from the main camera while visible. show sets the
 * message and both button labels and resets result to -1. Yes stores 1 and no stores 0 before
 * hiding. Each button reacts to both tap and press-end. Callers poll result to learn the choice.
 */
using UnityEngine;

public class YesNoDialog : UIDialog {
	private TextMeshEx label;
	private UIButton yesBtn;
	private UIButton noBtn;

	/// <summary>
	/// -1 means still open; show resets it for each use.
	/// </summary>
	public int result = -1;

	public override void initialize() {
		label = transform.Find("Label").GetComponent<TextMeshEx>();

		yesBtn = (UIButton)transform.Find("YesButton").GetComponent<UIButton>();
		yesBtn.GetComponent<UIEventListener>().OnTapDelegateList += yes;
		yesBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += yes;

		noBtn = (UIButton)transform.Find("NoButton").GetComponent<UIButton>();
		noBtn.GetComponent<UIEventListener>().OnTapDelegateList += no;
		noBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += no;
		
		hide();
	}

	void Update() {
		if (isHiding() == false) {
			trackCamera();
		}
	}

	private void trackCamera() {
		Vector3 newPos = Camera.main.transform.position;
		newPos.z = newPos.z + 1;
		transform.position = newPos;
	}

	/// <summary>
	/// Labels are passed in every time, since this class applies no default or localized text.
	/// </summary>
	public void show(string text, string yesBtnText, string noBtnText) {
		trackCamera();
		label.setText(text);
		yesBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(yesBtnText);
		noBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(noBtnText);

		result = -1;

		show();
	}

	public override void show() {
		label.renderer.enabled = true;
		base.show();
	}

	public override void hide() {
		label.renderer.enabled = false;
		base.hide();
	}

	public void yes(GameObject go) {
		result = 1;
		hide();
	}

	public void no(GameObject go) {
		result = 0;
		hide();
	}
}
