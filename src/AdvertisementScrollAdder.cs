/*
 * A horizontal pager of advertisement displays. updateInfo keeps only the ads whose time window
 * contains now, grows a pool of display instances to match, binds data, hides spare displays and
 * sizes the content. When no ad is active, one placeholder display is bound to default data.
 * snapTo rounds the scroll position to a page, and setCenter reports that page to the dialog's
 * hint bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdvertisementScrollAdder : UIScrollFieldAdder {
	private DatabaseManager dbManager;
	private AdvertisementDialog advertisementDialog;
	
	public Transform advertisementDisplay;
	
	/// <summary>
	/// The data list is rebuilt on every update. The display pool only grows, and spare displays
	/// are hidden instead of removed.
	/// </summary>
	List<AdvertisementInfoObject> advertisementDataList = new List<AdvertisementInfoObject>();
	List<Transform> advertisementDisplayList = new List<Transform>();
	
	/// <summary>
	/// Width of the most recently created display, used as the page stride; it stays zero until a
	/// display exists.
	/// </summary>
	private float displayWidth;
	
	public void initialize(AdvertisementDialog advertisementDialog) {
		this.dbManager = DatabaseManager.getRuntime();
		this.advertisementDialog = advertisementDialog;
		
		this.initializingAdder();
	}

	public override void updateInfo() {
		this.getAdvertisementList();
		
		//adding new display
		if (this.advertisementDisplayList.Count < this.advertisementDataList.Count) {
			for ( int i = this.advertisementDisplayList.Count ; i < this.advertisementDataList.Count ; i++) {
				this.creatNewElement(i);
			}		
		}
		else if (this.advertisementDataList.Count == 0 && this.advertisementDisplayList.Count == 0)
			this.creatNewElement(0);
		
		for ( int i = 0 ; i < this.advertisementDisplayList.Count ; i++) {
			if(this.advertisementDataList.Count == 0) {
				// This placeholder data has a null picture, so AdvertisementDisplay falls back to
				// the locale default sprite; this branch does not call showAnItem.
				AdvertisementInfoObject newAdvertisementData = new AdvertisementInfoObject(
					1,
					-1,
					null,
					0,
					0);
				newAdvertisementData.advertisementPicture = null;
				this.advertisementDisplayList[i].GetComponent<AdvertisementDisplay>().setAdvertisement(newAdvertisementData);
			}
			else if( i < this.advertisementDataList.Count) {
				this.advertisementDisplayList[i].GetComponent<AdvertisementDisplay>().setAdvertisement(this.advertisementDataList[i]);
				this.showAnItem(this.advertisementDisplayList[i]);
			}
			else {
				this.hideAnItem(this.advertisementDisplayList[i]);
			}
		}
		
		
		// With one ad the content matches the field. Otherwise, with field 10, display 8, margins
		// x=1 and z=1 and 3 ads: 10-8+(8+2)*3-1 = 31.
		if (this.advertisementDataList.Count == 1) {
			this.content.width = this.scrollField.width;
		}
		else {
			this.content.width = this.scrollField.width - displayWidth + (displayWidth+this.margin.x+this.margin.z) * this.advertisementDataList.Count - this.margin.x;
		}
		this.content.height = this.scrollField.height;
	}
	
	public void resetScroll() {
		this.updateInfo ();
		this.advertisementDialog.showHintComponent (this.advertisementDataList.Count);
	}

	private void getAdvertisementList() {
		this.advertisementDataList.Clear();
		
		foreach(AdvertisementInfoObject advertisement in this.dbManager.advertisementDataList) {
			// Half-open window: start inclusive, end exclusive.
			if(advertisement.advertisementStartTime <= DatabaseManager.now && //now >= advertisementStartTime
				DatabaseManager.now < advertisement.advertisementEndTime) { //now < advertisementEndTime
				this.advertisementDataList.Add(advertisement);
			}
		}
	}
	
	protected void creatNewElement(int i) {
		//instantiate
		Transform newDisplayFrame = GameObject.Instantiate(this.advertisementDisplay) as Transform;
		newDisplayFrame.GetComponent<AdvertisementDisplay>().initialize(this.advertisementDialog);
		this.advertisementDisplayList.Add(newDisplayFrame);
		this.content.addChild(newDisplayFrame.GetComponent<UIIcon>());
		
		
		//setting
		Vector3 position = new Vector3(0f,-1.96f,0f);
		this.displayWidth = newDisplayFrame.GetComponent<UIComponent>().width;
		
		int step = i;
		
		//position
		if(step == 0) { //first display
			// The first display is centered in the field, and each later one is offset from the
			// previous by displayWidth plus both margins, so elements must be created in index
			// order.
			position.x = this.scrollField.width/2;
		}
		else {
			position.x = this.advertisementDisplayList[i-1].localPosition.x + displayWidth + this.margin.x + this.margin.z;
		}
		
		newDisplayFrame.localPosition = position;
	}
	
	public override Vector2 snapTo(Vector2 currentPos){
		// The position is turned into a page count. For x = -2.4 field widths, setCenter rounds to
		// -2 and negates it to 2, giving snapX = -(stride*2).
		float snapX = currentPos.x / this.scrollField.width;
		int center = setCenter (snapX);
		
		//snap in range
		if (center >= 0) {
			snapX = (displayWidth + this.margin.x + this.margin.z) * -center;
		}
		
		return new Vector2(snapX, float.NaN);
	}

	//center index * -1
	private int setCenter (float x) {
		int center = Mathf.RoundToInt (x) * -1;
		
		// With no active ads this returns -1, and snapTo then returns the raw fraction of the
		// field width.
		if (this.advertisementDataList.Count == 0)
			return -1;
		
		if (center < 0) {
			center = 0;
		}
		else if (center >= this.advertisementDataList.Count) {
			center = this.advertisementDataList.Count - 1;
		}

		// Each snap also moves the hint bar to the clamped page.
		this.advertisementDialog.setHintComponent (center);
		return center;
	}
}
