/*
 * Lets the player enter a new name and pick a country, then passes control to other menu dialogs.
 * initialize finds the child components, registers the yes, no and country-select handlers, and
 * hides the dialog. open must then be called to fill in the text, limit and country before the
 * dialog is shown. yes copies the input into content and, if it passes the word filter and is not
 * empty, turns on menuDialogs.changeInfo. no restores content and countryName to the values given
 * to open and turns on menuDialogs.exit.
 */
using UnityEngine;

public class AccountResetDialog : UIDialog {
	private DatabaseManager dbManager;
	private MenuDialogs menuDialogs;

	private TextMeshEx countryContent;
	private SpriteRenderer countryFlag;
	private UILabel lengthLabel;
	private UIInputBox inputBox;
	private UIButton yesBtn;
	private UIButton noBtn;

	/// <summary>
	/// Values passed to open, used to restore content, the input box and countryName on cancel or a
	/// rejected name.
	/// </summary>
	private string defaultText = string.Empty;
	private string defaulCountryName = string.Empty;
	/// <summary>
	/// Copied into the input box on every open; a value of zero or less hides the length counter.
	/// </summary>
	private int maxLength = 16;

	/// <summary>
	/// Result fields: yes fills content from the input box, and resetCountry or open set
	/// countryName.
	/// </summary>
	public string content = string.Empty;
	public string countryName = string.Empty;
	
	public override void initialize() {
		this.dbManager = DatabaseManager.getRuntime();
		this.menuDialogs = this.transform.parent.GetComponent<MenuDialogs>();
		
		// Find dialog components.
		this.transform.Find("RenameTitleLabel").GetComponent<TextMeshEx>().setText(this.dbManager.localeString("dialogs", "setting", "rename", "inputNewName"));
		
		this.countryContent = this.transform.Find("SelectCountry/Content").GetComponent<TextMeshEx>();
		this.countryFlag = this.transform.Find("SelectCountry/CountryFlag").GetComponent<SpriteRenderer>();
		
		this.lengthLabel = this.transform.Find("Length").GetComponent<UILabel>();
		this.inputBox = this.transform.Find("InputBox").GetComponent<UIInputBox>();
		
		this.yesBtn = this.transform.Find("YesButton").GetComponent<UIButton>();
		// The same handler is added to both the tap list and the press-end list.
		this.yesBtn.GetComponent<UIEventListener>().OnTapDelegateList += yes;
		this.yesBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += yes;
		this.noBtn = this.transform.Find("NoButton").GetComponent<UIButton>();
		this.noBtn.GetComponent<UIEventListener>().OnTapDelegateList += no;
		this.noBtn.GetComponent<UIEventListener>().OnPressEndDelegateList += no;
		this.yesBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(this.dbManager.localeString("dialogs", "confirm"));
		this.noBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(this.dbManager.localeString("dialogs", "cancel"));
		
		UIEventListener temp = this.transform.Find("SelectCountry").GetComponent<UIEventListener>();
		temp.OnTapDelegateList += selectCountry;
		temp.OnPressEndDelegateList += selectCountry;
		
		this.hide();
	}
	
	void Update () {
		if (!isHiding()) {
			if (this.inputBox.maxLength > 0) { // if maxLength is -1, label is hide (option)
				// The counter shows byte length from UIInputBox.getByteLength rather than
				// character count; for example, 5 bytes with a limit of 16 reads "5/16".
				this.lengthLabel.text = UIInputBox.getByteLength(this.inputBox.content) + "/" + this.inputBox.maxLength;
			} else {
				this.lengthLabel.hide();
			}
		}
	}

	public void open(string defaultText, string defaulCountryName, bool animated) {
		this.inputBox.content = defaultText;
		this.inputBox.maxLength = maxLength;
		this.countryContent.setText(this.dbManager.localeString("country", defaulCountryName));
		// The sprite is loaded by country name, so the name must match an asset under this
		// Resources path; if none matches, Resources.Load returns null.
		this.countryFlag.sprite = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/" + defaulCountryName);
		this.inputBox.keyBoardType = TouchScreenKeyboardType.Default;
		this.defaulCountryName = defaulCountryName;
		this.countryName = defaulCountryName;
		this.defaultText = defaultText;

		// Tests the field rather than inputBox.maxLength; the two are equal here because the field
		// was copied into the input box above.
		if (maxLength > 0) {
			this.lengthLabel.text = UIInputBox.getByteLength(this.inputBox.content) + "/" + this.inputBox.maxLength;
			this.lengthLabel.show();
		} else {
			this.lengthLabel.hide();
		}
		
		this.show();
		// animation effect. bouncy
		if (animated) { 
			// A new BouncyEffect component is added on each animated open.
			this.gameObject.AddComponent<BouncyEffect>().begin();
			SFXspeaker.play(this.gameObject, "SE_Fuse", 0.5f);
		}
	}
	
	public void resetCountry(string countryName) {
		this.countryName = countryName;
		this.countryContent.setText(this.dbManager.localeString("country", countryName));
		this.countryFlag.sprite = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/" + countryName);
	}

	public override void show() {
		base.show();
	}

	public void close() {
		this.hide();
	}

	public override void hide() {
		base.hide();
	}

	public void selectCountry(GameObject go) {
		this.menuDialogs.selecCountry.turnOn();
	}

	public void yes(GameObject go) {
		this.content = this.inputBox.content;
		// On a filter failure only content is reset, so the input box keeps the rejected text for
		// editing; the empty case below also restores the input box.
		if (!WordFilter.isValid(this.content)) {
			this.StartCoroutine(SystemDialog.confirmDialog(this.dbManager.localeString("dialogs", "invalidWord"), string.Empty));
			this.content = this.defaultText;
			return;
		}
		if (string.IsNullOrEmpty(this.content)) {
			this.StartCoroutine(SystemDialog.confirmDialog(this.dbManager.localeString("dialogs", "setting", "newNameNullOrEmpty"), string.Empty));
			this.content = this.defaultText;
			this.inputBox.content = this.defaultText;
			return;
		}
		// On success, content and countryName are left set before changeInfo is turned on.
		this.menuDialogs.changeInfo.turnOn();
	}

	public void no(GameObject go) {
		this.countryName = this.defaulCountryName;
		this.content = this.defaultText;
		this.menuDialogs.exit.turnOn();
	}
}
