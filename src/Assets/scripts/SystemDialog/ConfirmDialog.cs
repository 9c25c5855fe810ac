/*
 * One-button dialog that stays one unit along z from the main camera while visible. show sets the
 * message and button text and resets result to -1. A tap or press-end on OK sets result to 0 and
 * hides the dialog, and callers poll result to learn when it closed.
 */
using UnityEngine;

public class ConfirmDialog : UIDialog {
	public TextMeshEx label;
	public UIButton okBtn;

	/// <summary>
	/// -1 means still open; show resets it, and ok sets it to 0.
	/// </summary>
	public int result = -1;

	public override void initialize() {
		label = transform.Find("Label").GetComponent<TextMeshEx>();
		okBtn = (UIButton)transform.Find("OkButton").GetComponent<UIButton>();
		okBtn.GetComponent<UIEventListener>().OnTapDelegateList += ok;
		okBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += ok;
		hide();
	}

	void Update() {
		if (isHiding() == false) {
			trackCamera();
		}
	}

	private void trackCamera() {
		Vector3 newPos = Camera.main.transform.position;
		// Places the dialog one unit along z from the camera.
		newPos.z = newPos.z + 1;
		transform.position = newPos;
	}

	public void show(string text, string btnText) {
		trackCamera();
		label.setText(text);
		okBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(btnText);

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

	public void ok(GameObject go) {
		result = 0;
		hide();
	}
}
