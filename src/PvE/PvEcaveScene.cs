/*
 * Runs the PvE chapter map: Start calls initialize, which sets up camera, music, windows, nav bar
 * and cutscene player, applies any pending combat result, then starts the update coroutine. update
 * refreshes stage buttons from saved progress, runs the tutorial if it is unfinished, and places
 * the camera on the map of the last played stage. It then may play the cleared stage's cutscene
 * and pan to a newly opened chapter, reopen dino selection for a quick rematch, and check tribal
 * level-up. Finally it waits for the exit trigger set by leave and loads the loading scene.
 * currentStage, lastStage and mapFocus are shared by all of these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//! PvE cave scene main script.
/*!
  PvEcaveScene包含統整所有PvE場景元素的功能。包括世界地圖上的各區，「各點」，玩家也藉著點擊各「點」來做關卡選擇。
 */
public class PvEcaveScene : MonoBehaviour{
	private DatabaseManager dbManager;															//!< 資料庫管理員
	private WindowManager windowManager;														//!< System window manager script.
	private CameraControl cameraCtrl;															//!< 鏡頭控制腳本 (camera control script)
	public Stage currentStage;																	//!< 使用者目前所在的關卡
	public PvEmap[] maps;																		//!< 各map區塊 (PvEmap script)
	public PvEnaviBar pveNaviBar;																//!< 世界地圖操作模組
	private int mapFocus;																		//!< 螢幕焦點所在地圖編號
	private TutorialTutor tutorialTutor;
	private CutscenePlayer cutscenePlayer;
	private Stage lastStage;
	private bool quickRematch;
	private bool playEndingCutscene;
	private bool isPlayingCutscene;
	public CoroutineUtility.Trigger exit=new CoroutineUtility.Trigger();
	private static PvEcaveScene currentRuntime=null;
	//! PvEcaveScene實體呼叫點 (runtime instance("PvEcaveScene") calling point)
	/*!
	  若尚未取得實體，則尋找場景中名為"PvEcaveScene"的物件並取得其script。
	  \return PvEcaveScene script.
	 */
	public static PvEcaveScene getRuntime(){
		// A failed lookup leaves the cache null, so the search is retried on the next call.
		if(currentRuntime==null){
			GameObject obj = GameObject.Find("PvEcaveScene");
			if(obj!=null){
				currentRuntime=obj.GetComponent<PvEcaveScene>();
			}
		}
		return currentRuntime;
	}
	//! Unity 內建初始化函式，呼叫initialize()
	void Start(){
		initialize();
	}
	public void initialize(){
		dbManager=DatabaseManager.getRuntime();

		cameraCtrl=CameraControl.getRuntime();
		cameraCtrl.initialize();
		// The screen starts black; update fades it in.
		cameraCtrl.resetFaderToBlack();
		BGMspeaker BGMspeaker=cameraCtrl.GetComponent<BGMspeaker>();
		BGMspeaker.initialize();
		BGMspeaker.play(new string[2]{"bg_village_v1.0","bg_pvedrama_v1.0"},BGMspeaker.BGMplayMode.shuffle);

		windowManager=WindowManager.getRuntime();
		windowManager.initialize();
		pveNaviBar=transform.Find("PvEnaviBar").GetComponent<PvEnaviBar>();
		pveNaviBar.initialize(windowManager,this);
		cutscenePlayer=((Object.Instantiate(Resources.Load<Transform>("PvE/CutscenePlayer"),transform.position,Quaternion.identity)) as Transform).GetComponent<CutscenePlayer>();
		cutscenePlayer.transform.parent=transform;
		cutscenePlayer.initialize(windowManager);
		// Defaults to the progress frontier; handleCombatResult, which runs after this, replaces
		// it with the stage just fought.
		lastStage=new Stage(dbManager.tribeInfo.pveProgress);
		quickRematch=false;
		playEndingCutscene=false;
		if(dbManager.combatResult!=null){
			handleCombatResult();
		}
		Resources.UnloadUnusedAssets();
		StartCoroutine("update");
	}
	private void updateMap(){
		// The frontier is the first progress entry that is 0 or -1; e.g. [3,2,0] gives stage 1-3
		// with cutscene flag 2, and buttons below ID 3 show as cleared while those above are
		// disabled.
		currentStage=new Stage(dbManager.tribeInfo.pveProgress);
		int stageID=currentStage.stageID;
		foreach(PvEmap map in maps){
			foreach(PvEstageButtons stageButton in map.buttons){
				stageButton.updateInfo(stageID);
			}
		}
	}
	public IEnumerator update(){
		updateMap();
		isPlayingCutscene=false;

		yield return null;

		exit.reset();
		// The fade-in runs alongside the tutorial, which is awaited.
		if(!dbManager.missionCenter.isTutorialFinished()){
			tutorialTutor=((Object.Instantiate(Resources.Load<Transform>("PvE/Tutorial/TutorialTutor"),Vector3.zero,Quaternion.identity)) as Transform).GetComponent<TutorialTutor>();
			tutorialTutor.transform.parent=transform;
			tutorialTutor.initialize();
			StartCoroutine(cameraCtrl.fadeIn());
			yield return StartCoroutine(tutorialTutor.start());
		}

		// Chapters past the last map stay on the last map; e.g. with 3 maps, chapter 4 gives 3.
		int curMap = currentStage.ch>maps.Length ? maps.Length : currentStage.ch;
		int lastMap = lastStage.ch>maps.Length ? maps.Length : lastStage.ch;
		cameraCtrl.mouseBoundary=new Rect(0,transform.position.y,maps[curMap-1].transform.position.x,0);
		// The camera calls snapTo to pick the nearest map when snapping.
		cameraCtrl.snapTo=new CameraControl.CameraSnapSetting(snapTo);
		bool play=false;
		if(playEndingCutscene){
			// Advances a copy, because ++ on Stage changes the object it is given; e.g. 1-5-2
			// becomes 2-1-1.
			currentStage=new Stage(lastStage);
			++currentStage;
			curMap=currentStage.ch>maps.Length ? maps.Length : currentStage.ch;
			cameraCtrl.mouseBoundary=new Rect(0,transform.position.y,maps[curMap-1].transform.position.x,0);
			// lastStage.raw carries flag 2 from handleCombatResult, so this looks up the flag-2
			// entry of the cleared stage.
			if(dbManager.cutscenes.ContainsKey("Cutscene"+lastStage.raw)){
				play=true;
			}
		}
		// The camera starts at the last stage's map so the pan below can reveal a new chapter.
		cameraCtrl.moveTo(maps[lastMap-1].transform.position,true);
		setFocus(lastMap-1);
		if(!play){
			pveNaviBar.show();
		}
		yield return StartCoroutine(cameraCtrl.fadeIn());

		if(play){
			yield return StartCoroutine(playCutscene(lastStage.raw));
			if(curMap!=lastMap){
				// A 1.6 second pan, half of it accelerating.
				yield return StartCoroutine(AnimationManager.smoothMove(cameraCtrl.transform,maps[curMap-1].transform.position,Vector3.one,1.6f,0.5f));
				setFocus(curMap-1);
			}
			pveNaviBar.show();
		}
		if(quickRematch){
			// Rebuilds the stage key with flag 1 to load the same enemy settings and reopen dino
			// selection.
			string stageID=lastStage.ch+"-"+lastStage.st+"-1";
			dbManager.enemyTribeInfo=dbManager.pveStageSettings[stageID];
			dbManager.pvpSetInfoObject=new PvPSetInfoObject(0,0,stageID,"-1",0,0,0,0,string.Empty,new PvPHouseCoinInfoObject[0],new ItemInfoObject[0],new ItemInfoObject[0]);
			windowManager.open("pveDialogs",PvEDialogs.PvEDialogEntry.selectDino,stageID);
		}
		yield return StartCoroutine(levelup());
		while(true){
			if(exit.isOn()){
				break;
			}
			yield return null;
		}
		yield return StartCoroutine(cameraCtrl.fadeOut());
		dbManager.pvpSetInfoObject=null;
		LoadingScreen.loadName="SLG";
		Application.LoadLevel("Loading");
	}
	//! 選擇關卡 (selcet stage)
	/*!
	  召喚 PvEstageSummaryDialog 以詢問玩家是否進入所選關卡。
	  \param stageName 關卡名稱 (ex. 0-0-3.)
	 */
	public IEnumerator selectStage(string stageName){
		// Taps are ignored while a cutscene plays.
		if(isPlayingCutscene){
			yield break;
		}
		// Button names always end in -1, so this matches only the frontier stage before its flag
		// becomes 2; after that the cutscene is not replayed.
		if(currentStage.raw==stageName){
			if(dbManager.cutscenes.ContainsKey("Cutscene"+stageName)){
				yield return StartCoroutine(playCutscene(stageName));
			}
			currentStage.cutsceneFlag=2;	//update the cutscene flag to memorize not to play again.
			// A 0 entry makes Stage(progressList) report flag 2 for this stage.
			Stage.update(currentStage,0,dbManager.tribeInfo.pveProgress);
			// Not awaited, so the dialog opens at once.
			StartCoroutine(dbManager.skipCurrentCutscene());	//update the flag at server.
		}
		windowManager.open("pveDialogs",PvEDialogs.PvEDialogEntry.stageSummary,stageName);
	}
	public IEnumerator playCutscene(string stageID){
		pveNaviBar.hide();
		isPlayingCutscene=true;

		Vector3 origin=cameraCtrl.transform.position;
		origin.z=0;
		yield return StartCoroutine(cutscenePlayer.play(dbManager.cutscenes["Cutscene"+stageID],origin));

		isPlayingCutscene=false;
		pveNaviBar.show();
	}
	//! 畫面滑動 (screen sliding)
	/*!
	  使螢幕滑向direction方向的下一張地圖。
	  \param direction 方向, 左:1 右:0.
	 */
	public void move(float direction){
		// The left button sends 1 for the previous map, the right sends 0 for the next.
		int target=mapFocus+(direction>0.5 ? -1 : 1);
		cameraCtrl.moveTo(maps[target].transform.position,false);
		setFocus(target);
	}
	//! 畫面聚焦 (screen focusing)
	/*!
	  記錄目前視窗正視之map編號mapFocus，並更新標題與左右按鈕。
	  可挑戰關卡外無法看到。
	  \param target 地圖編號。
	 */
	private void setFocus(int target){
		// Focus stays within the maps and below the unlocked chapter; e.g. chapter 2 with target 3
		// gives 1.
		if(target<0){
			target=0;
		}
		if(target>=maps.Length){
			target=maps.Length-1;
		}
		if(target>=currentStage.ch){
			target=currentStage.ch-1;
		}
		mapFocus=target;
		
		PvEmap map=maps[target];
		string chapterTitle = string.Format(dbManager.localeString("pve","chapterTitle"), map.chapter.ToString());
		chapterTitle += dbManager.localeString("pve","chapterNames",map.chapter.ToString());
		pveNaviBar.titleBar.Find("Title").GetComponent<TextMeshEx>().setText(chapterTitle);
		// Arrow visibility depends on mapFocus, so it is refreshed after focus changes.
		pveNaviBar.updateInfo();
	}
	//! 下一張地圖accessibility (State holder of next map accessibility)
	/*!
	  經檢查將回傳下一張地圖進入空間是否開啟。
	 */
	public bool isNxtMapAvailable(){
		return isMapAvailable(mapFocus+1);
	}
	//! 上一張地圖accessibility (State holder for previous map accessibility)
	/*!
	  經檢查將回傳上一張地圖進入空間是否開啟。
	 */
	public bool isPrvMapAvailable(){
		return isMapAvailable(mapFocus-1);
	}
	//! 地圖accessibility (Map accessibility state holder)
	/*!
	 檢查所欲聚焦的地圖是否存在且已開放。
	 \param i 地圖編號。
	 */
	private bool isMapAvailable(int i){
		return i>=0 && i<currentStage.ch && i<maps.Length;
	}
	//! 離開此空間 (Exit this scene)
	/*!
	  跳離PvE篇卡，至World Map。
	 */
	public void leave(){
		exit.turnOn();
	}
	//! 畫面吸附 (Snap to)
	/*!
	  找出距目前螢幕位置最近的地圖，設為焦點並將畫面卡於該地圖。
	  \param currentpos 目前螢幕所在位置
	  \return 該map中心點
	 */
	public Vector2 snapTo(Vector2 currentpos){
		int target=0;
		// Only x distance counts; a tie keeps the lower index because the test is strict.
		float min=Mathf.Abs(currentpos.x-maps[0].transform.position.x);
		for(int i=1;i<maps.Length;i++){
			float x=Mathf.Abs(currentpos.x-maps[i].transform.position.x);
			if(x<min){
				target=i;
				min=x;
			}
		}
		setFocus(target);
		return new Vector2(maps[target].transform.position.x,maps[target].transform.position.y);
	}
	
	private void handleCombatResult(){
		lastStage=new Stage(dbManager.pvpSetInfoObject.memberName);
		lastStage.cutsceneFlag=2;
		quickRematch=dbManager.combatResult.quickRematch;
		//write pve progress list.
		if(dbManager.combatResult.result==1){
			// This is checked before progress is rewritten below; == compares chapter and stage
			// only.
			if(lastStage==new Stage(dbManager.tribeInfo.pveProgress)){
				playEndingCutscene=true;
			}
			//use setting of pvpSetInfoObject.
			foreach(ItemInfoObject item in dbManager.pvpSetInfoObject.firstTimeGifts){
				item.addToTribe(dbManager.tribeInfo);
			}
			foreach(ItemInfoObject item in dbManager.pvpSetInfoObject.passGifts){
				item.addToTribe(dbManager.tribeInfo);
			}
		}
		// The star level is written whether or not the battle was won.
		Stage.update(lastStage,dbManager.combatResult.pveStarLevel,dbManager.tribeInfo.pveProgress);
		dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderExecutedPVE,1);

		dbManager.tribeInfo.coin+=dbManager.combatResult.attAddCoin;
		dbManager.tribeInfo.summonPoint+=dbManager.combatResult.attAddSummonPoint;
		if(dbManager.combatResult.attAddSummonGem>0){
			dbManager.tribeInfo.summonGem+=dbManager.combatResult.attAddSummonGem;
			GameObject.Find("Totem(Clone)").GetComponent<Totem>().updateAvatar();
		}
		DinoDynamicInfoObject attacker=dbManager.tribeInfo.dinos.Find(delegate(DinoDynamicInfoObject x){return x.id==dbManager.combatResult.dinoID;});
		//change player's(attacker's) indicator as the final result.
		attacker.hp=dbManager.combatResult.attDinoFinishHp;
		// Healing restarts from now at zero speed.
		attacker.startHealingTime=DatabaseManager.now;
		attacker.healingSpeed=0;
		// Cleared so the result is applied only once.
		dbManager.combatResult=null;
	}
	//check tribalExp if level up.
	IEnumerator levelup(){
		int expLimit=dbManager.expLimit[dbManager.tribeInfo.tribalLevel+1];
		// A limit of zero or less never triggers a level-up, and at most one level is gained per
		// call.
		if((dbManager.tribeInfo.tribalExp>=expLimit)&&(expLimit>0)){
			yield return StartCoroutine(dbManager.upTribalLv());
			// Extra experience carries over, since the limit is subtracted before the level rises.
			dbManager.tribeInfo.tribalExp-=dbManager.expLimit[dbManager.tribeInfo.tribalLevel+1];
			dbManager.tribeInfo.tribalLevel+=1;
			foreach(DinoDynamicInfoObject dino in dbManager.tribeInfo.dinos){
				// Each dino whose dinoZooID is positive drops to 1 hp and stops healing.
				if(dino.dinoZooID>0){
					dino.hp=1;
					dino.healingSpeed=0;
				}
			}
			dbManager.missionCenter.updateMissionProgress();
			GameObject.Find("StatusBar").GetComponent<StatusBar>().expBar.setHPimmed(0);
			dbManager.tribeInfo.summonGem=3;
			yield return StartCoroutine(SystemDialog.tribalLevelUpDialog());
		}
	}
}
