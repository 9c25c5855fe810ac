/*
 * One tappable advertisement tile in the scroll list. setAdvertisement copies the id, portal and
 * picture from the data object, falling back to a default sprite for the current locale, and show
 * applies that sprite again. A tap logs a click event with the id and asks the owning dialog to
 * open the ad's portal.
 */
using UnityEngine;


public class AdvertisementDisplay : UIIcon {
	DatabaseManager dbManager;
	
	private AdvertisementDialog advertisementDialog;
	
	private int advertisementId;
	private int advertisementPortal;
	private Sprite advertisementPicture;
	
	/// <summary>
	/// Must run before any tap, since the tap handler uses dbManager's dialog reference and
	/// setAdvertisement uses dbManager.locale.
	/// </summary>
	public void initialize(AdvertisementDialog AdvertisementDialog) {
		this.dbManager = DatabaseManager.getRuntime();
		this.advertisementDialog = AdvertisementDialog;

		UIEventListener temp = this.transform.GetComponent<UIEventListener>();
		temp.OnTapDelegateList += goToDesignatedDialog;
		temp.OnPressEndDelegateList += goToDesignatedDialog;
	}	
	
	public void setAdvertisement(AdvertisementInfoObject advertisementData) {
		//info
		this.advertisementId = advertisementData.id;
		this.advertisementPortal = advertisementData.advertisementPortal;

		if (advertisementData.advertisementPicture != null)
			this.advertisementPicture = advertisementData.advertisementPicture;
		else this.advertisementPicture = Resources.Load<Sprite>("UI/MenuDialog/Textures/Language/" + this.dbManager.locale + "/advertisementDefault");
		
		this.transform.GetComponent<SpriteRenderer>().sprite = this.advertisementPicture;
	}
	private void updateInfo() {
		this.transform.GetComponent<SpriteRenderer>().sprite = this.advertisementPicture;
	}
	
	public override void show() {
		this.updateInfo();
		base.show();
	}
	
	public override void hide() {
		base.hide();
	}
	
	public override void setCutoff (bool _cutoff, Vector4 _cutoffArea) {
		base.setCutoff (_cutoff, _cutoffArea);
	}
	
	private void goToDesignatedDialog(GameObject go) {
		// The ad id is sent as a string label before the dialog is asked to switch.
		AnalyticsManager.clickEvent("Advertisement", this.advertisementId.ToString ());
		this.advertisementDialog.showDesignatedDialog (this.advertisementPortal);
	}
}
