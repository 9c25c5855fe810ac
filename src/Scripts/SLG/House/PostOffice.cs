/*
 * A House that starts the press bumper on its avatar and opens the "houseDialogs" window with
 * itself on a tap or at the end of a press.
 */
using UnityEngine;

public class PostOffice : House {
	private WindowManager windowManager;
	
	public void initialize(TribalManager tribalManager){
		windowManager = WindowManager.getRuntime();
		
		this.tribalManager = tribalManager;
		houseManager = tribalManager.houseManager;
		
		GetComponent<HouseBumper>().initialize(avatar);
		
		UIEventListener uie = GetComponent<UIEventListener>();
		uie.OnTapDelegateList += openHouseEditDlg;
		uie.OnPressEndDelegateList += openHouseEditDlg;
	}
	
	public void openHouseEditDlg(GameObject go){
		windowManager.open("houseDialogs", this, -1L);
	}
}
