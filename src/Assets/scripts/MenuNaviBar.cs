/*
 * Wires the menu, mission and shop buttons to open their dialogs through the window manager, and
 * keeps a notification badge on the mission button in step with the mission center.
 */
using UnityEngine;

public class MenuNaviBar : MonoBehaviour {
	
	private MissionCenter missionCenter;
	private WindowManager windowManager;

	public UIScreenButton menuBtn;
	public UIScreenButton missionBtn;
    public UIScreenButton dailiBonusBtn;
	public SpriteRenderer missionNotification;

	public void initialize(){
		missionCenter = GameObject.Find("Database").GetComponent<MissionCenter>();
		windowManager = WindowManager.getRuntime();
		
		menuBtn.target = transform;
		menuBtn.methodName = "openMenuDialog";
		missionBtn.target = transform;
		missionBtn.methodName = "openMissionDialog";
        dailiBonusBtn.target = transform;
        dailiBonusBtn.methodName = "openDailiBonusDialog";
	}

	void Update(){
		if(missionCenter == null){
			return;
		}
		
		// The badge shows only while the mission button's renderer is enabled and some mission is
		// finished, and it is re-evaluated every frame.
		missionNotification.enabled = missionBtn.renderer.enabled?missionCenter.isAnythingFinished():false;
	}

	public void show(){
		menuBtn.show ();
		missionBtn.show ();
		missionNotification.enabled = missionCenter.isAnythingFinished();
        dailiBonusBtn.show();
	}
	
	public void hide(){
		menuBtn.hide ();
		missionBtn.hide ();
		missionNotification.enabled = false;
        dailiBonusBtn.hide();
	}
	
	public void openMenuDialog(){
		windowManager.open("menuDialogs", new object[]{MenuDialogs.MenuDialogEntry.main});
	}
	
	public void openMissionDialog(){
		windowManager.open("menuDialogs", new object[]{MenuDialogs.MenuDialogEntry.mission});
	}

    public void openDailiBonusDialog()
    {
        // The click is logged to analytics before the shop dialog opens.
        AnalyticsManager.clickEvent("ShopNav");

        windowManager.open("storeDialogs", new object[] { StoreDialogs.StoreDialogEntry.shop });
    }
}
