/*
 * Moves the PvE title bar and the left, right and return buttons into the window manager's screen
 * anchors and routes their presses to the scene by method name. Left calls move with 1, right
 * calls move with 0, and return calls leave. updateInfo asks the scene which neighbouring maps are
 * reachable and shows arrows only for those; show and hide toggle the whole bar, and initialize
 * leaves it hidden.
 */
using UnityEngine;

//! PvE navigation bar class
/*!
  傳統PvEcaveScene選關模組，包含關卡名稱、左右換頁鈕、返回按鈕(置於模組視窗右上角)。
 */
public class PvEnaviBar : MonoBehaviour{
	private PvEcaveScene pveCaveScene;					//!< PvEcaveScene控制實體
	public Transform titleBar;							//!< 放置關卡名稱的標題列
	private TextMeshEx titleLabel;						//!< 標題文字
	public UIScreenButton leftBtn;						//!< 往左的按鈕
	public UIScreenButton rightBtn;						//!< 往右的按鈕
	public UIScreenButton returnBtn;					//!< 退出關卡
	//! Initialize this PvE navigator
	/*!
	  設置Title的location, leftBtn, right Btn跟returnBtn的parent跟location,且初始狀態為隱藏
	  \param windowManager 提供父層物件的視窗管理員
	  \param pveCaveScene PvEcave控制者
	 */
	public void initialize(WindowManager windowManager,PvEcaveScene pveCaveScene){
		this.pveCaveScene=pveCaveScene;
		titleBar.parent=windowManager.top;
		titleBar.localPosition=new Vector3(0,-0.95f,0);
		titleLabel=titleBar.Find("Title").GetComponent<TextMeshEx>();
		leftBtn.transform.parent=windowManager.left;
		leftBtn.transform.localPosition=new Vector3(0,-0.2f,-2);
		leftBtn.target=pveCaveScene.transform;
		leftBtn.methodName="move";
		// This becomes the direction passed to move: 1 goes to the previous map, 0 to the next.
		leftBtn.parameter=1;
		rightBtn.transform.parent=windowManager.right;
		rightBtn.transform.localPosition=new Vector3(0,-0.2f,-2);
		rightBtn.target=pveCaveScene.transform;
		rightBtn.methodName="move";
		rightBtn.parameter=0;
		returnBtn.transform.parent=windowManager.topRight;
		returnBtn.transform.localPosition=new Vector3(-0.45f,-0.45f,-2);
		returnBtn.target=pveCaveScene.transform;
		returnBtn.methodName="leave";
		returnBtn.parameter=0;
		hide();
	}
	//! Update this PveNaviBar
	/*!
	  依左右地圖是否可聚焦，分別顯示或隱藏左右按鈕。
	 */
	public void updateInfo(){
		// Both checks depend on the scene's current map focus, so this is called again after each
		// focus change.
		if(pveCaveScene.isNxtMapAvailable()){
			rightBtn.show();
		}else{
			rightBtn.hide();
		}
		if(pveCaveScene.isPrvMapAvailable()){
			leftBtn.show();
		}else{
			leftBtn.hide();
		}
	}
	//! 顯示此模組
	/*!
	  更新左右按鈕，並顯示標題列與返回按鈕。
	 */
	public void show(){
		updateInfo();
		titleBar.GetComponent<SpriteRenderer>().enabled=true;
		titleLabel.renderer.enabled=true;
		returnBtn.show();
	}
	//! 隱藏此模組
	/*!
	  隱藏左右按鈕、標題列與返回按鈕。
	 */
	public void hide(){
		leftBtn.hide();
		rightBtn.hide();
		titleBar.GetComponent<SpriteRenderer>().enabled=false;
		titleLabel.renderer.enabled=false;
		returnBtn.hide();
	}
}
