/*
 * Runs the PvE dialog flows as coroutines driven by shared Trigger flags: dialogs and the
 * full-screen collider turn triggers on, and each flow polls them every frame. open dispatches on
 * the first parameter to the stage summary, dino selection or scouting flow, with the stage name
 * as the second parameter, and it is ignored while a flow is running. Each flow dims the camera,
 * hides the navigation bar and enables the full-screen collider. When a flow finishes, next
 * reopens the window manager's last entry, back pops one entry and then reopens, and anything else
 * clears the stack.
 */
using UnityEngine;
using System;
using System.Collections;

public class PvEDialogs : MonoBehaviour, IDialogEntries {
	/// <summary>
	/// A full-screen collider that catches taps outside the dialogs and turns on exit. It is
	/// enabled only while a flow is in action.
	/// </summary>
	public new Collider2D collider2D{get; private set;}
  public PvEStageSummaryDialog pveStageSummaryDialog;
  public PvEScoutingDialog pveScoutingDialog;
  public DinoSelectDialog dinoSelectDialog;
  public enum PvEDialogEntry{
    stageSummary, selectDino, scouting
  }
  private DatabaseManager dbManager;
  private WindowManager windowManager;
  private PvEcaveScene pveCaveScene;
  private CameraControl cameraCtrl;
  private bool flowControlInAction;
  public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();
  public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger();
  public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();
  public CoroutineUtility.Trigger scouting = new CoroutineUtility.Trigger();
  public CoroutineUtility.Trigger attack = new CoroutineUtility.Trigger();
  public CoroutineUtility.Trigger playCutscene = new CoroutineUtility.Trigger();
  public void initialize(){
    dbManager = DatabaseManager.getRuntime();
    windowManager = WindowManager.getRuntime();
    pveCaveScene = GameObject.Find("PvEcaveScene").GetComponent<PvEcaveScene>();
    cameraCtrl = CameraControl.getRuntime();
    UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());
    collider2D = GetComponent<Collider2D>();
    collider2D.enabled = false;
    var eventListener = GetComponent<UIEventListener>();
    eventListener.OnTapDelegateList += exit.turnOn;
    eventListener.OnPressEndDelegateList += exit.turnOn;
    pveStageSummaryDialog.initialize();
    pveScoutingDialog.initialize(windowManager);
    dinoSelectDialog.initialize();
  }
  public void open(params object[] param){
    // Rejecting nested opens keeps the triggers owned by one coroutine at a time.
    if(flowControlInAction) return;
    if(param != null && param.Length > 0){
      switch((PvEDialogEntry)param[0]){
      case PvEDialogEntry.stageSummary:
        StartCoroutine(stageSummaryFlowControl((string)param[1]));
        break;
      case PvEDialogEntry.selectDino:
        StartCoroutine(selectDinoFlowControl((string)param[1]));
        break;
      case PvEDialogEntry.scouting:
        StartCoroutine(scoutingFlowControl((string)param[1]));
        break;
      }
    }
  }
  /// <summary>
  /// Resets only next, back and exit. Each flow resets its own flow-specific triggers.
  /// </summary>
  private void startControlFlow(){
    next.reset();
    back.reset();
    exit.reset();
    flowControlInAction = true;
    collider2D.enabled = true;
    pveCaveScene.pveNaviBar.hide();
    cameraCtrl.showFilter(-5f);
  }
  private void endControlFlow(){
    flowControlInAction = false;
    collider2D.enabled = false;
    cameraCtrl.hideFilter();
    pveCaveScene.pveNaviBar.show();
    if(next.isOn()){
      windowManager.openLastDialog();
    }
    else if(back.isOn()){
      windowManager.popLastDialog();
      windowManager.openLastDialog();
    }
    else{
      windowManager.clearStack();
    }
  }
  private IEnumerator stageSummaryFlowControl(string stage){
    scouting.reset();
    attack.reset();
    playCutscene.reset();
    // Loads the stage's enemy tribe and a placeholder set-info object so the later scouting and
    // attack steps can read them. Choosing exit clears the set-info object again.
    dbManager.enemyTribeInfo = dbManager.pveStageSettings[stage];
    dbManager.pvpSetInfoObject = new PvPSetInfoObject(
      0, 0, stage, "-1", 0, 0, 0, 0, 
      string.Empty,
      new PvPHouseCoinInfoObject[]{},
      new ItemInfoObject[]{},
      new ItemInfoObject[]{}
    );
    cameraCtrl.snapTo = new CameraControl.CameraSnapSetting(pveCaveScene.snapTo);
    startControlFlow();
    pveStageSummaryDialog.open(windowManager.animationTrigger.isOn(), stage);
    while(true){
      if(scouting.isOn()){
        windowManager.Add("pveDialogs", PvEDialogEntry.scouting, stage);
        next.turnOn();
        yield return StartCoroutine(cameraCtrl.fadeOut());
        cameraCtrl.snapTo = null;
        break;
      }
      else if(attack.isOn()){
        // When no dino is available, the player sees a confirm dialog and the flow ends without
        // next, so endControlFlow clears the stack.
        int res = CombatModeSelectDialog.getDinoStatus(dbManager);
        if(res == 3){ //no available dino
          yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "noAvailableDino"), string.Empty));
        }
        else{
          windowManager.Add("pveDialogs", PvEDialogEntry.selectDino, stage);
          next.turnOn();
        }
        break;
      }
      else if(playCutscene.isOn()){
        // While a cutscene plays, the flow drops its in-action state, collider and filter.
        // Afterwards it restores them, redraws the summary, and keeps polling.
        pveStageSummaryDialog.hide();
        flowControlInAction = false;
        collider2D.enabled = false;
        cameraCtrl.hideFilter();
        yield return StartCoroutine(pveCaveScene.playCutscene(pveStageSummaryDialog.cutsceneID));
        pveCaveScene.pveNaviBar.hide();
        flowControlInAction = true;
        collider2D.enabled = true;
        cameraCtrl.showFilter(-5f);
        pveStageSummaryDialog.show();
      }
      else if(exit.isOn()){
        dbManager.pvpSetInfoObject = null;
        break;
      }
      yield return null;
    }
    pveStageSummaryDialog.close();
    endControlFlow();
  }
  private IEnumerator selectDinoFlowControl(string stage){
    back.reset();
    next.reset();
    flowControlInAction = true;
    collider2D.enabled = true;
    pveCaveScene.pveNaviBar.hide();
    cameraCtrl.showFilter(-5f);
    int result = -1;
    yield return StartCoroutine(
      dinoSelectDialog.open(
        windowManager.animationTrigger.isOn(), -1, 0,
        new Action<int>(x => {result = x;})
      )
    );
    // The selection entry is popped before the result is handled. On back, the entry below it is
    // reopened; on store, the selection entry is pushed again beneath the shop.
    windowManager.popLastDialog();
    // A positive result is a dino id. That dino is moved to the front of the roster, the server
    // call starts the battle, the music stops if enabled, and the Loading scene is loaded with
    // PVPTest as the next level.
    if(result > 0){
      swapDinoWithFirstDino(result);
      SystemDialog.showConnectingSplash(0.1f);
      yield return StartCoroutine(
        DBCstartPveExt.startPvE(dbManager, new Stage(stage).stageID, result)
      );
      SystemDialog.hideConnectingSplash();
      if(dbManager.gameSettings.bgm){
        cameraCtrl.GetComponent<BGMspeaker>().stop();
      }
      yield return StartCoroutine(cameraCtrl.fadeOut());
      LoadingScreen.loadName = "PVPTest";
      Application.LoadLevel("Loading");
    }
    else if(result == -2){ //back
      back.turnOn();
    }
    else if(result == -5){ //gotoStore
      windowManager.Add("pveDialogs", new object[]{PvEDialogEntry.selectDino, stage});
      windowManager.Add("storeDialogs", new object[]{StoreDialogs.StoreDialogEntry.shop});
      next.turnOn();
    }
    else{
      windowManager.clearStack();
    }
    flowControlInAction = false;
    collider2D.enabled = false;
    pveCaveScene.pveNaviBar.show();
    cameraCtrl.hideFilter();
    // Unlike endControlFlow, both next and back only reopen the last entry here, because the pop
    // already happened above.
    if(back.isOn() || next.isOn()){
      windowManager.openLastDialog();
    }
  }
  private void swapDinoWithFirstDino(int targetID){
    // Swaps the chosen dino into slot 0, and changes nothing if it is already first. For example,
    // with ids [4, 9, 2] and target 2, the list becomes [2, 9, 4].
    var idx = dbManager.tribeInfo.dinos.FindIndex(x => x.id == targetID);
    if(idx == 0) return;
    var tmpDino = dbManager.tribeInfo.dinos[0];
    dbManager.tribeInfo.dinos[0] = dbManager.tribeInfo.dinos[idx];
    dbManager.tribeInfo.dinos[idx] = tmpDino;
  }

	private IEnumerator scoutingFlowControl(string stage){
		// Saves the camera x, mouse boundary and wind so they can be restored after the scouting
		// tribe is destroyed.
		float cameraX = cameraCtrl.transform.position.x;
		cameraCtrl.moveTo(new Vector2(0f, cameraCtrl.transform.position.y), true);
		var curBoundary = new Rect(cameraCtrl.mouseBoundary);
		var curWind = cameraCtrl.wind;
		var scoutingTribe = gameObject.AddComponent<TribeCreator>().create(
			dbManager.enemyTribeInfo,
			TribeCreator.InstantiateOption.Scouting,
		  dbManager.tribeInfo.photoID_Background
		);
		// While scouting, camera dragging is limited to the enemy tribe's bounds.
		cameraCtrl.mouseBoundary = scoutingTribe.tribalBoundary;
		flowControlInAction = true;
		back.reset();
		windowManager.statusBar.hide();
		pveCaveScene.pveNaviBar.hide();
		pveScoutingDialog.open(stage);
		// Waits one frame, then moves the camera 4.4 units (3.4 + 1) to the right of the last
		// house.
		yield return null;
		cameraCtrl.moveTo(new Vector2(scoutingTribe.houseManager.getLastHousePosition().x+3.4f+1f, cameraCtrl.transform.position.y), true);
		yield return StartCoroutine(cameraCtrl.fadeIn());
		// The loop ends only on back, which the scouting dialog's exit button turns on. back stays
		// on, so endControlFlow pops the scouting entry and reopens the one before it.
		while(true){
			if(back.isOn()){
				back.turnOn();
				break;
			}
			yield return null;
		}
		yield return StartCoroutine(cameraCtrl.fadeOut());
		windowManager.statusBar.show();
		pveScoutingDialog.close();
		cameraCtrl.moveTo(new Vector2(cameraX, cameraCtrl.transform.position.y), true);
		cameraCtrl.mouseBoundary = curBoundary;
		cameraCtrl.wind = curWind;
		scoutingTribe.destroy();
		endControlFlow();
		yield return StartCoroutine(cameraCtrl.fadeIn());
	}
}
