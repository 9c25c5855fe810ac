/*
 * Shows the currently active advertisements as scrollable pages with a page hint bar, plus a
 * switch stored as dbManager.nextAnnouncementTime. show rebuilds the scroll list, which reports
 * the ad count to the hint bar, and derives the switch state from the stored time. open records
 * the time on entry, and close calls updateMemberData only if that time changed. A tap on an ad
 * reaches showDesignatedDialog, which stores the portal and turns on goToDesignatedDialog.
 */
using UnityEngine;

public class AdvertisementDialog : UIDialog {
	private DatabaseManager dbManager;
	private MenuDialogs menuDialogs;
	
	private AdvertisementScrollAdder advertisementScrollAdder;
	private PageHintBarController pageHintBarController;
	
	private TextMeshEx advertisementSwitchLabel;
	private UIIcon advertisementSwitchButton;
	private Renderer advertisementSwitchButtonHint;

	/// <summary>
	/// Mirrors whether now is at or before nextAnnouncementTime; show recomputes it every time the
	/// dialog appears.
	/// </summary>
	private bool turnOn;
    /// <summary>
    /// Snapshot taken in open and compared in close to decide whether member data must be saved.
    /// </summary>
    private long prvTimerSetting;
	
	/// <summary>
	/// Portal of the last tapped ad, stored before goToDesignatedDialog is turned on.
	/// </summary>
	public int advertisementPortal;
	
	public override void initialize()
	{
		this.dbManager = DatabaseManager.getRuntime();
		this.menuDialogs = this.transform.parent.GetComponent<MenuDialogs>();
		
		this.advertisementScrollAdder = this.transform.Find("ScrollField").GetComponent<AdvertisementScrollAdder>();
		// The scroll adder gets this dialog so its displays can call showDesignatedDialog and
		// update the hint bar.
		this.advertisementScrollAdder.initialize(this);
		
		this.pageHintBarController = this.transform.Find("PageHintBarController").GetComponent<PageHintBarController>();
		
		this.transform.Find("Title").GetComponent<TextMeshEx>().setText(this.dbManager.localeString("dialogs", "Advertisement", "title"));
		this.advertisementSwitchLabel = this.transform.Find("AdvertisementSwitch/AdvertisementSwitchTitle").GetComponent<TextMeshEx>();
		this.advertisementSwitchLabel.setText(this.dbManager.localeString("dialogs", "Advertisement", "hint"));
		
		this.advertisementSwitchButton = this.transform.Find("AdvertisementSwitch/AdvertisementSwitchButton/Check").GetComponent<UIIcon>();
		this.advertisementSwitchButtonHint = this.advertisementSwitchButton.transform.GetComponent<Renderer>();
		// At this point turnOn still has its default false, so the check mark starts hidden until
		// show sets it.
		this.advertisementSwitchButtonHint.enabled = this.turnOn;
		
		UIEventListener temp;
		temp = this.transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		temp.OnTapDelegateList += this.menuDialogs.exit.turnOn;
		temp.OnPressEndDelegateList += this.menuDialogs.exit.turnOn;
		temp = this.transform.Find("ButtonBack").GetComponent<UIEventListener>();
		temp.OnTapDelegateList += this.menuDialogs.back.turnOn;
		temp.OnPressEndDelegateList += this.menuDialogs.back.turnOn;
		
		temp = this.transform.Find("AdvertisementSwitch").GetComponent<UIEventListener>();
		temp.OnTapDelegateList += advertisementSwitch;
		temp.OnPressEndDelegateList += advertisementSwitch;
		
		this.hide();
	}
	
	private void updateInfo()
	{
		this.advertisementScrollAdder.resetScroll();
	}
	
	public void open(bool animated) {
        // Must be taken before any switch change; close compares against it.
        this.prvTimerSetting = this.dbManager.nextAnnouncementTime;

		this.show();
		if (animated) {
			this.gameObject.AddComponent<BouncyEffect>().begin();	
			SFXspeaker.play(this.gameObject, "SE_Fuse", 0.5f);
		}
	}
	
	public override void show () {
		this.updateInfo();
		// Inclusive test: a stored time equal to now still reads as on.
		this.turnOn = DatabaseManager.now <= this.dbManager.nextAnnouncementTime;
		this.advertisementSwitchButtonHint.enabled = this.turnOn;

		base.show ();
	}
	
	public void close() {
        // Toggling on and then off still triggers a save, because off writes now, which differs
        // from the snapshot.
        if (this.dbManager.nextAnnouncementTime != this.prvTimerSetting) {
            this.dbManager.updateMemberData();
        }
		
		this.hide();
	}
	
	public override void hide() {
		// The switch icon and the hint bar are hidden explicitly along with the dialog.
		this.advertisementSwitchButton.hide();
		this.pageHintBarController.hide();
		
		base.hide();
	}
	
	private void advertisementSwitch(GameObject go) {
		if (!this.turnOn) {
			this.turnOn = true;
			this.advertisementSwitchButtonHint.enabled = this.turnOn;
			// On stores dailyResetTime. Off stores now, so if now has not advanced by the next
			// show, the <= test there reads the switch as on again.
			this.dbManager.nextAnnouncementTime = this.dbManager.dailyResetTime;
		} else {
			this.turnOn = false;
			this.advertisementSwitchButtonHint.enabled = this.turnOn;
			this.dbManager.nextAnnouncementTime = DatabaseManager.now;
		}
	}
	
	/// <summary>
	/// Called by the scroll adder with the number of active ads.
	/// </summary>
	public void showHintComponent(int Count) {
		this.pageHintBarController.updateInfo(Count);
	}
	
	/// <summary>
	/// Called by the scroll adder with the page index chosen while snapping.
	/// </summary>
	public void setHintComponent(int page) {
		this.pageHintBarController.changePage(page);
	}
	
	public void showDesignatedDialog(int advertisementPortal) {
		this.advertisementPortal = advertisementPortal;
		this.menuDialogs.goToDesignatedDialog.turnOn();
	}
}
