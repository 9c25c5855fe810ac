using UnityEngine;

//! PvE stage button class.
/*!
  PvEcaveScene各關卡的stage按鈕，依目前進度切換貼圖與可用狀態，並以星星顯示關卡完成等級。
 */
public class PvEstageButtons : UIButton{
	private DatabaseManager dbManager;					//!< 資料庫管理員
	private PvEcaveScene pveCaveScene;					//!< 主程式控制實體
	private SpriteRenderer spriteRenderer;				//!< 按鈕貼圖
	public int stageID;									//!< 關卡編號
	public SpriteRenderer[] stars;						//!< 存放表示關卡完成等級的星星
	public Sprite stageNormal;							//!< 關卡狀態正常
	public Sprite stageNormalDown;						//!< 關卡狀態正常時按下
	public Sprite stageNow;								//!< 關卡狀態為目前進度關卡
	public Sprite stageNowDown;							//!< 關卡狀態為目前進度關卡且按下
	//! Awake is called when the script instance is being loaded.
	/*!
	  初始化dbManager, PveCaveScene, spriteRender和button's EventListener
	 */
	override protected void Awake(){
		base.Awake();
		dbManager=DatabaseManager.getRuntime();
		// Expects the scene script on the grandparent: button, then map, then scene.
		pveCaveScene=transform.parent.parent.GetComponent<PvEcaveScene>();
		spriteRenderer=GetComponent<SpriteRenderer>();
		UIEventListener eventListener=GetComponent<UIEventListener>();
		// Both a tap and the end of a press select the stage.
		eventListener.OnTapDelegateList+=onButtonPress;
		eventListener.OnPressEndDelegateList+=onButtonPress;
	}
	//! 根據現有狀態更改此關卡按鈕狀態 (update stage button state according to stageID and lastStageID)
	/*!
	  依目前進度更新此按鈕的貼圖與可用狀態，並顯示對應數量的星星。
	  \param lastStageID 目前進度所在的關卡編號。
	 */
	public void updateInfo(int lastStageID){
		if(stageID==lastStageID){
			spriteRenderer.sprite=stageNow;
			normal=stageNow;
			pressed=stageNowDown;
			enabled=true;
		}else if(stageID<lastStageID){
			spriteRenderer.sprite=stageNormal;
			normal=stageNormal;
			pressed=stageNormalDown;
			enabled=true;
		}else{
			// Stages past the current stage are disabled, and their sprites are left as they were.
			enabled=false;
		}
		// Values 0 or below show no stars. 1 shows the first star, 2 the first two, 3 the first
		// and third, and 4 all three.
		int star=dbManager.tribeInfo.pveProgress[stageID-1];
		stars[0].enabled= star>0;
		stars[1].enabled= star==2 || star==4;
		stars[2].enabled= star>2;
	}
	//! 請求進行選定關卡 (request selcet this stage)
	/*!
	  呼叫pveCaveScene, selectStage選擇已點選的關卡。
	 */
	public void onButtonPress(GameObject go){
		// The name passed here always carries flag 1.
		StartCoroutine(pveCaveScene.selectStage(Stage.toStageName(stageID)));
	}
}
