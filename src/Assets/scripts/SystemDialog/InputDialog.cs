/*
 * Text-entry dialog with confirm and cancel buttons. initialize finds the DatabaseManager on the
 * object named Database and uses it to localize the button labels. show loads the default text,
 * length limit and keyboard type, remembers the default and resets result. While visible, Update
 * follows the camera and refreshes a used/max byte counter. Confirm stores the typed content with
 * result 1; cancel restores the default with result 0. Callers poll result and then read content.
 */
using UnityEngine;

public class InputDialog : UIDialog {
	public TextMeshEx label;
	public UILabel lengthLabel;

	public UIInputBox inputBox;

	public UIButton yesBtn;
	public UIButton noBtn;

	/// <summary>
	/// Kept so that cancel can return the text the dialog opened with.
	/// </summary>
	private string defaultText = string.Empty;

	/// <summary>
	/// -1 means still open; yes sets 1 and no sets 0.
	/// </summary>
	public int result = -1;
	/// <summary>
	/// Read by callers after result changes; holds the typed text on confirm and the default text
	/// on cancel.
	/// </summary>
	public string content = string.Empty;

	public override void initialize() {
		DatabaseManager dbManager = GameObject.Find("Database").GetComponent<DatabaseManager>();

		label = transform.Find("Label").GetComponent<TextMeshEx>();
		lengthLabel = transform.Find("Length").GetComponent<UILabel>();

		inputBox = (UIInputBox)transform.Find("InputBox").GetComponent<UIInputBox>();

		yesBtn = (UIButton)transform.Find("YesButton").GetComponent<UIButton>();
		yesBtn.GetComponent<UIEventListener>().OnTapDelegateList += yes;
		yesBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += yes;

		noBtn = (UIButton)transform.Find("NoButton").GetComponent<UIButton>();
		noBtn.GetComponent<UIEventListener>().OnTapDelegateList += no;
		noBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += no;

		yesBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "confirm"));
		noBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "cancel"));

		hide();
	}

	void Update() {
		if (isHiding() == false) {
			trackCamera();

			// Example: if getByteLength returns 3 and maxLength is 10, the counter reads "3/10"; a
			// maxLength of zero or less hides it.
			if (inputBox.maxLength > 0) {
				lengthLabel.text = UIInputBox.getByteLength(inputBox.content).ToString() + "/" + inputBox.maxLength.ToString();
			} else {
				lengthLabel.hide();
			}
		}
	}

	private void trackCamera() {
		Vector3 newPos = Camera.main.transform.position;
		newPos.z = newPos.z + 1;
		transform.position = newPos;
	}

	public void show(string desc, string defaultText, TouchScreenKeyboardType keyBoardType, int maxLength = -1) {
		trackCamera();
		label.setText(desc);
		inputBox.content = defaultText;
		inputBox.maxLength = maxLength;
		inputBox.keyBoardType = keyBoardType;
		this.defaultText = defaultText;

		result = -1;

		// The default maxLength of -1 means no limit, so the counter is hidden.
		if (maxLength > 0) {
			lengthLabel.text = UIInputBox.getByteLength(inputBox.content).ToString() + "/" + inputBox.maxLength.ToString();
			lengthLabel.show();
		} else {
			lengthLabel.hide();
		}

		show();
	}

	public override void show() {
		label.renderer.enabled = true;
		base.show();
	}

	public override void hide() {
		label.renderer.enabled = false;
		lengthLabel.hide();
		base.hide();
	}

	public void yes(GameObject go) {
		result = 1;
		content = inputBox.content;
		hide();
	}
	
	public void no(GameObject go) {
		result = 0;
		// Cancel discards any edits in the input box.
		content = defaultText;
		hide();
	}
}
