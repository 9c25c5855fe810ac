/*
 * Runs the first-play tutorial as one chain of coroutines. initialize caches the runtime managers,
 * gets a cutscene player and wires up a full-screen touch blocker. start then reads the saved
 * tutorial stage and runs the remaining step sequences in order. Each step plays cutscenes, raises
 * chosen objects in front of a filter by rewriting their z, places a pointer and an instruction
 * panel near the control to use, and polls every frame until the game state shows the player
 * acted. The highlight table, the blocker and the pointer transforms are shared by all steps, so
 * each step restores what it raised and parks its hints before the next step starts. The chain
 * stops after the rune-equipping step and after the first combat step, so only a stage past both
 * reaches the gacha step and the final restart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;
using yIRCData;

/// <summary>
/// initialize must run before start, because every sequence uses the cached managers, camera and
/// cutscene player without checking them for null.
/// </summary>
public class TutorialTutor : MonoBehaviour {
	#region Fields
	/// <summary>
	/// Moves and pans the view, and also reports the last touched object and event, which every
	/// tap-waiting loop compares against its target button.
	/// </summary>
	private CameraControl cameraCtrl;
	private DatabaseManager dbManager;
	private MissionCenter missionCenter;
	private WindowManager windowManager;
	/// <summary>
	/// Stays null when the scene has no object named Managers. The three manager fields below are
	/// then never assigned, and start skips pausing village activity.
	/// </summary>
	private GameObject managers;
	private TribalManager tribalManager;
	private SLGtribalManager slgTribalManager;
	private SLGpeopleManager slgPeopleManager;
	/// <summary>
	/// Either created under this object or taken from the clone that the PvE cave scene already
	/// holds, as chosen in initialize.
	/// </summary>
	private CutscenePlayer cutscenePlayer;
	
	/// <summary>
	/// Works only through its z position. enableBlocker places it relative to the camera, and
	/// disableBlocker parks it at z 40.
	/// </summary>
	public Transform blocker;
	/// <summary>
	/// Shown by assigning it a position and hidden by hideItems, which parks it at z 100. The drag
	/// pointers and the instruction panel work the same way.
	/// </summary>
	public Transform clickPointer;
	/// <summary>
	/// Each drag hint belongs to one step: A to the house ability slots, B to rune crafting, C to
	/// rune equipping and D to the villager drag.
	/// </summary>
	public Transform dragPointerA;
	public Transform dragPointerB;
	public Transform dragPointerC;
	public Transform dragPointerD;
	/// <summary>
	/// Usually placed 1.6 units to the right of the tap pointer, or 1.6 units to the left for exit
	/// buttons, so the text sits beside the hint.
	/// </summary>
	public Transform instructionPanel;
	public TextMeshEx instructionText;
	/// <summary>
	/// Maps each raised transform to its position before it was raised. A key exists only while
	/// that transform is highlighted, which keeps repeated raises from overwriting the original
	/// position.
	/// </summary>
	private Dictionary<Transform, Vector3> highlightNotes = new Dictionary<Transform, Vector3>() {};
	#endregion // Fields
		
	#region Game methods
	/**
	 * @description (Re)Initialize this singleton.
	 */
	public void initialize() {
		// Every sequence reads these cached references directly, so initialize has to finish
		// before start is used.
		this.cameraCtrl = CameraControl.getRuntime();
		this.dbManager = DatabaseManager.getRuntime();
		// Read through the database manager, so dbManager must be resolved first.
		this.missionCenter = this.dbManager.missionCenter;
		this.windowManager = WindowManager.getRuntime();
		// The three managers are looked up only when the Managers object exists. Otherwise they
		// keep whatever values they had before.
		this.managers = GameObject.Find("Managers");
		if (this.managers != null) {
			this.tribalManager = this.managers.GetComponent<TribalManager>();
			this.slgTribalManager = this.managers.GetComponent<SLGtribalManager>();
			this.slgPeopleManager = this.managers.GetComponent<SLGpeopleManager>();
		}
		// Outside the cave scene, a fresh cutscene player is instantiated from the resources
		// prefab, parented under this object and handed the window manager. Inside the cave scene,
		// the existing clone is fetched by its hierarchy path, so that scene must already contain
		// it under that exact name.
		if (GameObject.Find("PvEcaveScene") == null) {
			this.cutscenePlayer = ((Transform)Instantiate(Resources.Load<Transform>("PvE/CutscenePlayer"), transform.position, Quaternion.identity)).GetComponent<CutscenePlayer>();
			this.cutscenePlayer.transform.parent = transform;
			this.cutscenePlayer.initialize(this.windowManager);
		} else {
			this.cutscenePlayer = GameObject.Find("PvEcaveScene/CutscenePlayer(Clone)").GetComponent<CutscenePlayer>();
		}
		// 全螢幕舖滿的區域, 阻止玩家點擊任何按鈕, 除非該按鈕本身應被點到
		UIEventListener blockerListener = this.blocker.GetComponent<UIEventListener>() as UIEventListener;
		// Each block handler is appended to the listener's delegate lists. Press end is routed to
		// the tap blocker as well, so taps and press releases are both swallowed.
		blockerListener.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		blockerListener.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		blockerListener.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		blockerListener.OnTapDelegateList += UIEventListener.blockTapEvent;
		blockerListener.OnPressEndDelegateList += UIEventListener.blockTapEvent;
		// The tutorial starts with the blocker parked off screen. Each step moves it in only when
		// it needs it.
		this.disableBlocker();
	}
	/**
	 * @description 開始播放教學.
	 * @note 目前支援的流程有:
	 * 	Tutorial1: 取名教學
	 * 	Tutorial2: 建造第一棟房子
	 * 	Tutorial3: 房子生產與 Tribe speedup 進行房屋生產的加速
	 * 	Tutorial4: 教習村民入住
	 * 	Tutorial5: 房子編輯功能
	 * 	Tutorial6: 升級房子教學
	 * 	Tutorial7: 放入恐龍教學
	 * 	Tutorial8: 恐龍等級提升教學
	 * 	Tutorial9: 製作符文與替恐龍裝備符文的教學
	 *  Tutorial10: 進行第一場戰鬥
	 *  Tutorial11: 購買扭蛋教學
	 */
	public IEnumerator start() {
		// The stage is read once, and later calls to upgradeTutorialProgress do not change this
		// local. If the TutorialSequence values rise in the order tested, every block from the
		// first match onward runs. For example, a saved stage equal to SpeedupBuilding skips
		// naming and house building, then runs speedup, villager move-in and the steps after them.
		int tutorialStage = this.missionCenter.getTutorialStage();
		// Villager move-in, spawning and tribal events are paused and NPCs hidden for the whole
		// tutorial. This is skipped where no Managers object was found.
		if (this.managers != null) {
			this.slgPeopleManager.pauseMoveInPeople();
			this.slgPeopleManager.pauseSpawnPeople();
			this.slgTribalManager.pauseTribalEvent();
			this.slgTribalManager.hideNPCs();
		}
		// Each normal block has the same shape: start the analytics event, run the step coroutine
		// to completion, end the event, then advance the stored progress.
		if (tutorialStage <= (int)TutorialSequence.Naming) {
			AnalyticsManager.startTutorialEvent((int)TutorialSequence.Naming);
			yield return StartCoroutine(this.namingSequence());
			AnalyticsManager.endTutorialEvent((int)TutorialSequence.Naming);
			this.missionCenter.upgradeTutorialProgress();
		}
		if (tutorialStage <= (int)TutorialSequence.BuildHouse) {
			AnalyticsManager.startTutorialEvent((int)TutorialSequence.BuildHouse);
			yield return StartCoroutine(this.buildFirstHouseSequence());
			AnalyticsManager.endTutorialEvent((int)TutorialSequence.BuildHouse);
			this.missionCenter.upgradeTutorialProgress();
		}
		if (tutorialStage <= (int)TutorialSequence.SpeedupBuilding) {
			AnalyticsManager.startTutorialEvent((int)TutorialSequence.SpeedupBuilding);
			yield return StartCoroutine(this.speedupBuildingSequence());
			AnalyticsManager.endTutorialEvent((int)TutorialSequence.SpeedupBuilding);
			this.missionCenter.upgradeTutorialProgress();
		}
		if (tutorialStage <= (int)TutorialSequence.MoveInVillager) {
			AnalyticsManager.startTutorialEvent((int)TutorialSequence.MoveInVillager);
			yield return StartCoroutine(this.moveVillagerSequence());
			AnalyticsManager.endTutorialEvent((int)TutorialSequence.MoveInVillager);
			this.missionCenter.upgradeTutorialProgress();
		}
		if (tutorialStage <= (int)TutorialSequence.EditHouse) {
			AnalyticsManager.startTutorialEvent((int)TutorialSequence.EditHouse);
			yield return StartCoroutine(this.editHouseSequence());
			AnalyticsManager.endTutorialEvent((int)TutorialSequence.EditHouse);
			this.missionCenter.upgradeTutorialProgress();
		}
		if (tutorialStage <= (int)TutorialSequence.UpgradeHouse) {
			AnalyticsManager.startTutorialEvent((int)TutorialSequence.UpgradeHouse);
			yield return StartCoroutine(this.upgradeHouseSequence());
			AnalyticsManager.endTutorialEvent((int)TutorialSequence.UpgradeHouse);
			this.missionCenter.upgradeTutorialProgress();
		}
		if (tutorialStage <= (int)TutorialSequence.MoveInDino) {
			AnalyticsManager.startTutorialEvent((int)TutorialSequence.MoveInDino);
			yield return StartCoroutine(this.moveInDinoSequence());
			AnalyticsManager.endTutorialEvent((int)TutorialSequence.MoveInDino);
			this.missionCenter.upgradeTutorialProgress();
		}
		if (tutorialStage <= (int)TutorialSequence.LevelingDino) {
			AnalyticsManager.startTutorialEvent((int)TutorialSequence.LevelingDino);
			yield return StartCoroutine(this.levelingDinoSequence());
			AnalyticsManager.endTutorialEvent((int)TutorialSequence.LevelingDino);
			this.missionCenter.upgradeTutorialProgress();
		}
		if (tutorialStage <= (int)TutorialSequence.CraftRune) {
			AnalyticsManager.startTutorialEvent((int)TutorialSequence.CraftRune);
			yield return StartCoroutine(this.craftRuneSequence());
			AnalyticsManager.endTutorialEvent((int)TutorialSequence.CraftRune);
			this.missionCenter.upgradeTutorialProgress();
		}
		if (tutorialStage <= (int)TutorialSequence.EquipRune) {
			// This block does not advance progress itself. equipRuneSequence calls
			// upgradeTutorialProgress just before it loads the combat scene.
			AnalyticsManager.startTutorialEvent((int)TutorialSequence.EquipRune);
			yield return StartCoroutine(this.equipRuneSequence());
			AnalyticsManager.endTutorialEvent((int)TutorialSequence.EquipRune);
			// 裝備符文EquipRune的最後會進入戰鬥場景, 且會再度啟動 init() 與 start()
			yield break;
		}
		// Reached only when the stage is past EquipRune. This block does not advance progress
		// either.
		if (tutorialStage <= (int)TutorialSequence.PvEcombat) {
			AnalyticsManager.startTutorialEvent((int)TutorialSequence.PvEcombat);
			yield return StartCoroutine(this.firstPvEcombatSequence());
			AnalyticsManager.endTutorialEvent((int)TutorialSequence.PvEcombat);
			// 獲勝後, PvEcombatSequence會結束引導
			yield break;
		}
		// Only a stage past both EquipRune and PvEcombat gets here, because each of those blocks
		// ends the coroutine with yield break.
		if (tutorialStage <= (int)TutorialSequence.PurchaseGacha) { 
			AnalyticsManager.startTutorialEvent((int)TutorialSequence.PurchaseGacha);
			yield return StartCoroutine(this.purchaseGachaSequence());
			AnalyticsManager.endTutorialEvent((int)TutorialSequence.PurchaseGacha);
			// The cached PvP setup and combat result are both cleared before the restart.
			this.dbManager.pvpSetInfoObject = null;
			this.dbManager.combatResult = null;
		}
		// Runs after the gacha step, or straight away when the stage is beyond every step listed
		// above.
		DatabaseManager.hardRestart();
	}
	#endregion // Game methods

	#region Tutorial sequences
	/**
	 * @description Tutorial1: 取名教學.
	 */
	private IEnumerator namingSequence() {
		// The camera, status bar and navigation bars are set before the opening cutscene, so it
		// plays over a bare view.
		this.cameraCtrl.moveTo(new Vector2(-2.0f, 2.0f));
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial1-1"], new Vector3(-2.0f, 2.1f, -4.0f)));
		// 幫玩家取名
		PeopleInfoObject pio = new PeopleInfoObject();
		// The integer overload of Random.Range excludes its upper bound, so the gender is drawn
		// from Boy up to, but not including, Max.
		pio.gender = UnityEngine.Random.Range((int)GenderCode.Boy, (int)GenderCode.Max);
		pio.firstName = dbManager.createFirstName(pio.gender);
		pio.lastName = dbManager.createLastName();
		// The randomly built name serves only as the default text in the account dialog. The
		// coroutine waits until that dialog flow has finished.
		string defaultText = dbManager.getName(pio);
		yield return StartCoroutine(this.windowManager.menuDialogs.accountResetDialogFlowControl(defaultText, "Secret"));
		// The filter is removed before the second cutscene, so that cutscene plays without the
		// dimmed layer.
		this.cameraCtrl.hideFilter();
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial1-2"], new Vector3(-2.0f, 2.1f, -4.0f)));
		// 由於N過大後，Maya與House會對不起來，需要替Maya重新定位
		float x = HouseManager.getPositionX(2f) + 1f;
		// The actor stands at the house-based x, y 2.1 and z -4, offset by the first position
		// anchor's local position.
		this.cutscenePlayer.actors["Maya"].transform.position = new Vector3(x, 2.1f, -4.0f) + this.cutscenePlayer.positionAnchors[0].localPosition;
		this.cutscenePlayer.actors["Stone"].transform.position = new Vector3(1.0f, 0f, -5.2f);
		// The blocker is placed from the camera position before the pan, and this step does not
		// move it again.
		this.enableBlocker(-7.9f); // zOverride -7.9
		// The pan to the house x is awaited, and then 0.3 s pass before the step returns.
		yield return StartCoroutine(AnimationManager.smoothMove(this.cameraCtrl.transform, new Vector3(x, 2.0f), Vector3.one, 1.6f, 0.5f));
		yield return new WaitForSeconds(0.3f);
	}
	/**
	 * @description Tutorial2: 建造第一棟房子.
	 */
	private IEnumerator buildFirstHouseSequence() {
		// The same house-based x as at the end of the naming step. The camera, the cutscene and
		// the actor all use it.
		float x = HouseManager.getPositionX(2f) + 1f;
		// 開場
		this.cameraCtrl.moveTo(new Vector2(x, 2.0f));
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial2-1"], new Vector3(x, 2.1f, -4.0f)));
		// 教習如何選擇要蓋房子的地點
		this.cameraCtrl.showFilter(-5f);
		// The house slot with position ID 2 is the one every house-related step works on.
		House targetSpace = this.tribalManager.houseManager.getHouseByPositionID(2);
		this.highlight(targetSpace.transform);
		CutsceneActor maya = this.cutscenePlayer.actors["Maya"];
		maya.transform.position = new Vector3(x, 2.1f, -4.0f) + this.cutscenePlayer.positionAnchors[0].localPosition;
		this.highlight(maya.transform);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins2-1"));
		this.clickPointer.position = new Vector3(-7f, -0.3f, -8.5f);
		this.instructionPanel.position = clickPointer.position + Vector3.right * 1.6f;
		// 等待玩家左鍵點擊欲建造房屋之坐標
		while (true) {
			if (this.windowManager.isShowing()) {
				break;
			}
			yield return null;
		}
		// Raised objects go back to their recorded positions before the hints are parked.
		this.unHighlight(new Transform[2] {maya.transform, targetSpace.transform});
		this.hideItems(new Transform[2] {this.clickPointer, this.instructionPanel});
		// A short pause follows before the blocker comes back and the next cutscene plays.
		yield return new WaitForSeconds(0.4f);
		// NPC教學
		this.enableBlocker(); // zOverride -7.9f
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial2-2"], new Vector3(x, 2.1f, -4.0f)));
		// 讓玩家建築大本營
		UIButton houseConstructBtn = this.windowManager.houseDialogs
			.chooseBuildingDlg.transform.Find("ChooseHouse/Button").GetComponent<UIButton>() as UIButton;
		// The button is found by its child path under the choose-building dialog. If that path
		// changes, Find returns null and this step fails.
		this.highlight(houseConstructBtn.transform);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins2-2"));
		this.clickPointer.position = new Vector3(-9.6f, -0.48f, -8.5f);
		this.instructionPanel.position = clickPointer.position + Vector3.right * 1.6f;
		// 等待玩家左鍵點擊大本營建築按鈕
		while (true) {
			// Only a tap or a press end on this exact button transform counts. Events on any other
			// object, including the button's children, do not end the wait.
			if (this.cameraCtrl.getLastObject() == houseConstructBtn.transform 
				&& (this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_TAP
				|| this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_PRESS_END)) {
				break;
			}
			yield return null;
		}
		// The blocker is cleared once the player has tapped the build button, so the construction
		// flow continues without it.
		this.disableBlocker();
		this.unHighlight(new Transform[1] {houseConstructBtn.transform});
		this.hideItems(new Transform[2] {this.clickPointer, this.instructionPanel});
	}
	/**
	 * @description Tutorial3: 收集加速教學.
	 */
	private IEnumerator speedupBuildingSequence() {
		this.cameraCtrl.moveTo(new Vector2(-7.4f, 2.0f));
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial3-1"], new Vector3(-7.4f, 2.1f, -4f)));
		// The soul gem count is saved before the player acts and compared afterwards to choose the
		// closing cutscene.
		int initSoulgem = this.dbManager.tribeInfo.soulGem;
		this.enableBlocker(-7.9f); // zOverride -7.9
		CutsceneActor maya = this.cutscenePlayer.actors["Maya"];
		maya.transform.position = new Vector3(-8.9f, 0f, -4.8f);
		this.highlight(maya.transform);
		CutsceneActor keen = this.cutscenePlayer.actors["Keen"];
		keen.transform.position = new Vector3(-5.4f, 0f, -4.8f);
		this.highlight(keen.transform);
		House targetHouse = this.tribalManager.houseManager.getHouseByPositionID(2);
		this.highlight(targetHouse.transform);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins3-1"));
		this.clickPointer.position = new Vector3(-6.8f, 0.25f, -9f);
		this.instructionPanel.position = new Vector3(-5.2f, -0.56f, -9f);
		// 教習加速免費恐龍蛋
		while (true) {
			// The wait ends once the target house's profit type is anything other than FREE.
			if (targetHouse.profitType != (int)ProfitCode.FREE) {
				break;
			}
			// 教學指標與對話面板隨底板彈出而位移
			if (this.windowManager.isShowing()) {
				this.hideItems(new Transform[2] {this.clickPointer, this.instructionPanel});
			} else {
				// With no window open, both hints sit 2 units higher than their first placement:
				// the pointer moves from y 0.25 to 2.25 and the panel from -0.56 to 1.44. The
				// first frame without a window therefore lifts them.
				this.clickPointer.position = new Vector3(-6.8f, 2.25f, -9f);
				this.instructionPanel.position = new Vector3(-5.2f, 1.44f, -9f);
			}
			yield return null;
		}
		this.disableBlocker();
		this.unHighlight(new Transform[]{keen.transform, maya.transform, targetHouse.transform});
		this.hideItems(new Transform[]{this.clickPointer, this.instructionPanel});
		// For example, 30 gems before and 20 after plays Tutorial3-2, while an unchanged count
		// plays Tutorial3-3.
		if (initSoulgem != this.dbManager.tribeInfo.soulGem) {
			yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial3-2"], new Vector3(-7.4f, 2.1f, -4.0f)));
		} else {
			yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial3-3"], new Vector3(-7.4f, 2.1f, -4.0f)));
		}
		// Keen is put back at x -4.4, one unit right of its earlier -5.4, which is where the later
		// steps place it.
		maya.transform.position = new Vector3(-8.9f, 0f, -4.8f);
		keen.transform.position = new Vector3(-4.4f, 0f, -4.8f);
		// 淡出滾動到村民引導場景
		StartCoroutine(this.cameraCtrl.fadeOut());
		yield return StartCoroutine(AnimationManager.smoothMove(this.cameraCtrl.transform, new Vector3(-10.0f, 2.0f), Vector3.one, 1f, 0.8f));
		// While the screen is faded, the camera jumps to the villager area used by the next step,
		// and both actors are parked off screen.
		this.cameraCtrl.moveTo(new Vector2(-26.4f, 2.0f));
		this.hideItems(new Transform[]{maya.transform, keen.transform});
		// The fader is reset to black before fading in, so the jump is not visible.
		this.cameraCtrl.resetFaderToBlack();
		yield return StartCoroutine(this.cameraCtrl.fadeIn());
	}
	/**
	 * @description Tutorial4: 教習村民入住.
	 */
	private IEnumerator moveVillagerSequence() {
		this.cameraCtrl.moveTo(new Vector2(-26.4f, 2.0f));
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		// 部落等級為1時，強制升一級
		if (this.dbManager.tribeInfo.tribalLevel == 1) {
			// Runs only at tribe level 1. The tribe's exp is reduced by the limit of the next
			// level and the level is raised by one, then the upload coroutine starts without being
			// awaited. For example, level 1 with 50 exp and expLimit[2] of 40 gives level 2 with
			// 10 exp.
			this.tribalManager.tribe.tribalExp -= this.dbManager.expLimit[this.tribalManager.tribe.tribalLevel + 1];
			this.tribalManager.tribe.tribalLevel += 1;
			StartCoroutine(this.dbManager.upTribalLv());
		}
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial4-1"], new Vector3(-26.2f, 2.1f, -4.0f)));
		// 重設角色座標
		CutsceneActor maya = this.cutscenePlayer.actors["Maya"];
		maya.transform.position = new Vector3(-8.9f, 0f, -4.8f);
		CutsceneActor keen = this.cutscenePlayer.actors["Keen"];
		keen.transform.position = new Vector3(-4.4f, 0f, -4.8f);
		// 鎖定相機滑鼠拖曳範圍
		Rect originBoundary = new Rect(this.cameraCtrl.mouseBoundary);
		// Rect is a struct, so originBoundary above is an independent copy. A zero-size boundary
		// at the camera's current position stops the view from being dragged.
		this.cameraCtrl.mouseBoundary = new Rect(this.cameraCtrl.transform.position.x, this.cameraCtrl.transform.position.y, 0f, 0f);
		// The blocker gets an absolute z of -2.05 here instead of going through enableBlocker. Its
		// drag-start handler is then removed so that drags reach the villagers. Both changes are
		// undone before the step ends.
		this.blocker.position = new Vector3(0f, 0f, -2.05f);
		((UIEventListener)this.blocker.GetComponent<UIEventListener>()).OnDragStartDelegateList -= UIEventListener.blockDragEvent;
		// 等待三隻村民入住
		this.slgPeopleManager.resumeMoveInPeople();
		// Move-in resumes with the parameters as given. The step then waits 5.5 s before widening
		// the camera bounds.
		this.slgPeopleManager.setMoveInPeopleParameters(5f, 0f, 0.1f);
		yield return new WaitForSeconds(5.5f);
		// The bounds become a zero-height strip at the original top edge. The strip runs from the
		// original left edge to the house position for 0.1, so the player can pan only sideways
		// within that range.
		this.cameraCtrl.mouseBoundary = Rect.MinMaxRect(originBoundary.xMin, originBoundary.yMax, 
			HouseManager.getPositionX(0.1f), originBoundary.yMax);
		yield return new WaitForSeconds(0.6f);
		// 等待村民移動指示出現
		House targetHouse = this.tribalManager.houseManager.getHouseByPositionID(2);
		People targetPeople = null;
		while (true) {
			// Drag hint D is shown only while the newest villager exists and shows a dialog
			// bubble. The loop ends once the target house holds at least one person.
			targetPeople = this.slgPeopleManager.newPeople;
			if (targetPeople == null
				|| (targetPeople != null && targetPeople.slgPeople.slgTalker.currentDialogBubble == null)) {
				this.hideItems(new Transform[]{dragPointerD});
			} else {
				dragPointerD.position = new Vector3(-24.4f, -0.2f, -9f);
			}
			// 直到玩家將村民拖拉至house為止
			if (targetHouse.peopleInHouse.Count > 0) {
				break;
			}
			yield return null;
		}
		// The fade-out is awaited here, so the camera move and the animation changes happen behind
		// a dark screen.
		yield return StartCoroutine(this.cameraCtrl.fadeOut());
		// 滾動相機到起始畫面
		this.cameraCtrl.moveTo(new Vector2(-7.4f, 2.0f));
		// 更換兩個小朋友的周遊動畫
		maya.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "action_happy_04", true);
		// Each child actor gets its own looping animation on skeleton animation track 0.
		keen.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "action_happy_03", true);
		((UIEventListener)this.blocker.GetComponent<UIEventListener>()).OnDragStartDelegateList += UIEventListener.blockDragEvent;
		// The drag handler is re-added just before the blocker is parked, so later steps get full
		// touch blocking again.
		this.disableBlocker();
		yield return StartCoroutine(this.cameraCtrl.fadeIn());
		// 讓相機滑鼠可移動範圍回到原本
		yield return new WaitForSeconds(0.2f);
		// The original bounds come back only after the fade-in and a further 0.2 s, and villager
		// move-in is then paused again.
		this.cameraCtrl.mouseBoundary = originBoundary;
		this.slgPeopleManager.pauseMoveInPeople();
	}
	/**
	 * @description Tutorial5: 房屋方向與身體能力設定.
	 */
	private IEnumerator editHouseSequence() {
		this.cameraCtrl.moveTo(new Vector2(-7.4f, 2.0f));
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial5-1"], new Vector3(-7.4f, 2.1f, -4.0f)));
		// 鎖定相機滑鼠拖曳範圍
		Rect originBoundary = new Rect(this.cameraCtrl.mouseBoundary);
		// The camera is locked in place in the same way as in the villager step. The saved bounds
		// are restored at the end of this step.
		this.cameraCtrl.mouseBoundary = new Rect(this.cameraCtrl.transform.position.x, this.cameraCtrl.transform.position.y, 0f, 0f);
		// 教習如何編輯House
		this.cameraCtrl.showFilter(-5f); // zOverride -5
		House targetHouse = this.tribalManager.houseManager.getHouseByPositionID(2);
		this.highlight(targetHouse.transform); // zOverride -8
		CutsceneActor maya = this.cutscenePlayer.actors["Maya"];
		maya.transform.position = new Vector3(-8.9f, 0f, -4.8f);
		this.highlight(maya.transform); // zOverride -8
		CutsceneActor keen = this.cutscenePlayer.actors["Keen"];
		keen.transform.position = new Vector3(-4.4f, 0f, -4.8f);
		this.highlight(keen.transform); // zOverride -8
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins5-1"));
		this.clickPointer.position = new Vector3(-7f, -0.3f, -8.5f);
		this.instructionPanel.position = clickPointer.position + Vector3.right * 1.6f;
		while (true) {
			// 本部編輯面板彈出後
			if (this.windowManager.isShowing()) {
				break;
			}
			yield return null;
		}
		this.unHighlight(new Transform[] {targetHouse.transform, maya.transform, keen.transform});
		this.hideItems(new Transform[]{this.clickPointer, this.instructionPanel});
		HouseEditDialog houseEditDlg = this.windowManager.houseDialogs.houseEditDlg;
		// Slots holding a person, meaning an ID above zero, have their move buttons disabled.
		// upgradeHouseSequence turns them back on when it ends.
		foreach (Transform slot in houseEditDlg.houseEditPage.transform.Find("ScrollField/Content")) {
			if (slot.GetComponent<PeopleInHouseDisplay>().peopleInfoObjectID > 0) {
				slot.Find("MovePeople").GetComponent<UIButton>().enabled = false;
			}
		}
		// From here on, the text comes through the edit dialog's own NPC instead of the
		// instruction panel.
		houseEditDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins5-2"));
		this.enableBlocker(-7.9f); // zOverride -7.9
		// The whole edit page is raised so that its ability slots can be dragged onto while the
		// blocker is up.
		this.highlight(houseEditDlg.houseEditPage.transform); // zOverride -8
		// The actors were unhighlighted above and are now parked, so they do not show behind the
		// dialog.
		this.hideItems(new Transform[2] {maya.transform, keen.transform});
		while (true) {
			// The wait ends once any ability slot shows a sprite.
			if (this.checkHouseAbilityChange()) {
				break;
			}
			// Drag hint A is hidden while the page reports a drag in progress and put back every
			// other frame.
			if (houseEditDlg.houseEditPage.isDragging) {
				this.hideItems(new Transform[1] {this.dragPointerA});
			} else {
				this.dragPointerA.position = new Vector3(-9.1f, 0.85f, -9f);
			}
			yield return null;
		}
		this.unHighlight(new Transform[]{houseEditDlg.houseEditPage.transform});
		houseEditDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins5-3"));
		// dataWriteback is called as soon as a slot change is detected, before waiting for the
		// player's click.
		houseEditDlg.houseEditPage.dataWriteback();
		yield return StartCoroutine(this.waitForClick());
		houseEditDlg.npcSpeaks(string.Empty);
		this.disableBlocker();
		// Nothing here closes the edit dialog. upgradeHouseSequence checks whether a window is
		// still showing to decide whether to reopen it.
		this.cameraCtrl.mouseBoundary = originBoundary;
	}
	/// <summary>
	/// Returns true as soon as any ability slot renderer has a sprite. An empty slot list, or slots
	/// that are all empty, give false. If a slot already has a sprite on entry, the caller's wait
	/// ends on its first frame.
	/// </summary>
	private bool checkHouseAbilityChange() {
		foreach (SpriteRenderer sr in this.windowManager.houseDialogs.houseEditDlg.houseEditPage.abilitySlots) {
			if (sr.sprite != null) {
				return true;
			}
		}
		return false;
	}
	/**
	 * @description Tutorial6: HouseLevel模式之建築升級.
	 */
	private IEnumerator upgradeHouseSequence() {
		this.cameraCtrl.moveTo(new Vector2(-7.4f, 2.0f));
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		HouseEditDialog houseEditDlg = this.windowManager.houseDialogs.houseEditDlg;
		House targetHouse = this.tribalManager.houseManager.getHouseByPositionID(2);
		// When no window is showing, the house dialogs are opened for house 2 and the move buttons
		// are disabled again. The cutscene then starts without being awaited, and only 0.3 s pass
		// before the step goes on.
		if (!this.windowManager.isShowing()) {
			this.windowManager.open(WindowManager.HOUSEDIALOGS, new object[] { targetHouse });
			foreach (Transform slot in houseEditDlg.houseEditPage.transform.Find("ScrollField/Content")) {
				if (slot.GetComponent<PeopleInHouseDisplay>().peopleInfoObjectID > 0) {
					slot.Find("MovePeople").GetComponent<UIButton>().enabled = false;
				}
			}
			StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial6-1"], new Vector3(-7.4f, 2.1f, -4.0f)));
			yield return new WaitForSeconds(0.3f);
		}
		// 容許NPC介紹資訊
		this.enableBlocker(-7.9f); // zOverride -7.9
		// The dialog's NPC is raised for the rest of the step and released only after the upgrade
		// completes.
		Transform npc = houseEditDlg.npc;
		this.highlight(npc); // zOverride -8.0
		houseEditDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins6-1"));
		yield return new WaitForSeconds(0.5f);
		UIButton upgradeBtn = houseEditDlg.transform.Find("UpgradeHouse").GetComponent<UIButton>() as UIButton;
		this.highlight(upgradeBtn.transform); // zOverride -8, 升級按鈕亮亮
		// The pointer sits at offset (0.5, -0.56, -1) from the button, with the panel 1.6 to its
		// right. The same offsets recur for the other buttons that take a right-side hint.
		this.clickPointer.position = upgradeBtn.transform.position + new Vector3(0.5f, -0.56f, -1f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins6-2"));
		this.instructionPanel.position = clickPointer.position + new Vector3(1.6f, 0f, 0f);
		// 等待玩家點擊升級按鈕
		while (true) {
			if (this.cameraCtrl.getLastObject() == upgradeBtn.transform 
				&& (this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_TAP
				|| this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_PRESS_END)) {
				break;
			}
			yield return null;
		}
		this.unHighlight(new Transform[]{upgradeBtn.transform});
		// NPC說升級費方面
		Transform npcSpeechBubble = houseEditDlg.npcSpeechBubble.transform;
		houseEditDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins6-3"));
		this.highlight(npcSpeechBubble); // zOverride -8
		// 等待玩家點擊升級確認按鈕
		UIButton confirmBtn = this.windowManager.houseDialogs
			.upgradeComfirmDlg.transform.Find("Confirm").GetComponent<UIButton>() as UIButton;
		// The confirm button is found and raised before the player has opened the confirm dialog,
		// so it is ready the moment that dialog appears.
		this.highlight(confirmBtn.transform); // zOverride -8
		this.clickPointer.position = confirmBtn.transform.position + new Vector3(0.5f, -0.56f, -1f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins6-4"));
		this.instructionPanel.position = clickPointer.position + new Vector3(1.6f, 0f, 0f);
		while (true) {
			// 大本營升級到2級後
			if (targetHouse.level == 2) {
				// Only a level of exactly 2 ends the wait. The tribe is then raised one level the
				// same way as in the villager step, with the upload not awaited.
				this.tribalManager.tribe.tribalExp -= this.dbManager.expLimit[this.tribalManager.tribe.tribalLevel + 1];
				this.tribalManager.tribe.tribalLevel += 1;
				StartCoroutine(this.dbManager.upTribalLv());			
				break;
			}
			yield return null;
		}
		// All three raised transforms return to their recorded positions in one call.
		this.unHighlight(new Transform[3] {confirmBtn.transform, npcSpeechBubble, npc});
		this.hideItems(new Transform[2] {this.clickPointer, this.instructionPanel});
		yield return new WaitForSeconds(2.5f);
		// The NPC line is given 2.5 as its second argument, after a 2.5 s pause and before a
		// further 2 s wait.
		houseEditDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins6-5"), 2.5f);
		yield return new WaitForSeconds(2f);
		// 教習出口按鈕位置
		UIButton exitBtn = houseEditDlg.transform.Find("ButtonCancel").GetComponent<UIButton>() as UIButton;
		this.highlight(exitBtn.transform); // zOverride -8
		// Exit buttons use the offset (0.1, -0.86, -1) from the button, with the panel 1.6 to the
		// left.
		this.clickPointer.position = exitBtn.transform.position + new Vector3(0.1f, -0.86f, -1f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins6-6"));
		this.instructionPanel.position = clickPointer.position + new Vector3(-1.6f, 0f, 0f);
		// 等待玩家點擊出口按鈕，離開編輯本部面板
		while (true) {
			// The wait ends when the window manager reports that no window is showing, which
			// follows the exit tap.
			if (!this.windowManager.isShowing()) {
				break;
			}
			yield return null;
		}
		this.hideItems(new Transform[2] {this.clickPointer, this.instructionPanel});
		// The bars are hidden again after the dialog closes, as the other steps also do after each
		// close.
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		this.cutscenePlayer.actors["Maya"].transform.position = new Vector3(-8.9f, 0f, -4.8f);
		this.cutscenePlayer.actors["Keen"].transform.position = new Vector3(-4.4f, 0f, -4.8f);
		// 恢復村民移動按鈕的點擊功能
		foreach (Transform slot in houseEditDlg.houseEditPage.transform.Find("ScrollField/Content")) {
			// The move buttons disabled in the previous step and at the start of this one are
			// enabled again for occupied slots.
			if (slot.GetComponent<PeopleInHouseDisplay>().peopleInfoObjectID > 0) {
				slot.Find("MovePeople").GetComponent<UIButton>().enabled = true;
			}
		}
		// 演出在動物園見到恐龍
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial6-2"], new Vector3(-7.4f, 2.1f, -4.0f)));
		this.cutscenePlayer.actors["Stone"].transform.position = new Vector3(1.0f, 0f, -5.2f);
		this.cutscenePlayer.actors["Keen"].transform.position = new Vector3(-4.4f, 0f, -4.8f);
		// 由於N過大後，Maya與Zoo會對不起來，需要替Maya重新定位
		this.cutscenePlayer.actors["Maya"].transform.position = new Vector3(ZooManager.getPositionX(1f), 2.1f, -4.0f) + this.cutscenePlayer.positionAnchors[1].localPosition;
		yield return StartCoroutine(AnimationManager.smoothMove(this.cameraCtrl.transform, new Vector3(ZooManager.getPositionX(1f), 2.0f), Vector3.one, 2f, 0.5f));
		// The blocker has been in place since the NPC introduction in this step and is cleared
		// only after the pan.
		this.disableBlocker();
	}
	/**
	 * @description Tutorial7: 放入第一隻恐龍.
	 */
	private IEnumerator moveInDinoSequence() {
		// The zoo x for argument 1 is used for the camera, the cutscene, the actor and the pointer
		// throughout this step.
		float x = ZooManager.getPositionX(1f);
		// 開場
		this.cameraCtrl.moveTo(new Vector2(x, 2.0f));
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial7-1"], new Vector3(x, 2.1f, -4f)));
		// 教習進入動物園
		this.cameraCtrl.showFilter(-5f);
		CutsceneActor maya = this.cutscenePlayer.actors["Maya"];
		maya.transform.position = new Vector3(x, 2.1f, -4f) + this.cutscenePlayer.positionAnchors[1].localPosition;
		this.highlight(maya.transform); // zOverride -8
		// The first zoo in the manager's list is the only zoo that the dino steps use.
		Zoo targetZoo = this.tribalManager.zooManager.zoos[0];
		// The zoo is raised to -6.9 instead of the default -8.
		this.highlight(targetZoo.transform, -6.9f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins7-1"));
		this.clickPointer.position = new Vector3(x, -0.3f, -8.5f);
		this.instructionPanel.position = clickPointer.position + Vector3.right * 1.6f;
		while (true) {
			// 動物園編輯面板彈出後
			if (this.windowManager.isShowing()) {
				break;
			}
			yield return null;
		}
		this.unHighlight(new Transform[] {targetZoo.transform, maya.transform});
		this.hideItems(new Transform[]{this.clickPointer, this.instructionPanel});
		// The blocker goes to the camera's z plus -5.55, while the list parts are raised to an
		// absolute -5.6.
		this.enableBlocker(-5.55f);
		// 教習開啟動物園恐龍清單的功能
		DinoListDialog dinoListDlg = this.windowManager.dinoDialogs.dinoListDialog;
		Transform dinoScroll = dinoListDlg.transform.Find("ScrollField");
		this.highlight(dinoScroll, -5.6f);
		// Every sort option button is raised so that the player can re-sort the list during the
		// step.
		foreach (UIButton sortBtn in dinoListDlg.sortingOptionBtns) {
			this.highlight(sortBtn.transform, -5.6f);
		}
		UIButton confirmBtn = dinoListDlg.transform.Find("OKButton").GetComponent<UIButton>() as UIButton;
		this.highlight(confirmBtn.transform, -5.6f);
		yield return new WaitForSeconds(0.45f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins7-2"));
		// The panel is placed relative to the camera rather than to the pointer, because no tap
		// pointer is used here.
		this.instructionPanel.position = this.cameraCtrl.transform.position + new Vector3(-2.1f, -1f, -5.9f);
		while (true) {
			if (targetZoo.dino != null) { // 栓了恐龍後離開dinoListDialog
				break;
			}
			yield return null;
		}
		// The sort buttons are released one by one after the scroll field and the OK button.
		this.unHighlight(new Transform[]{dinoScroll, confirmBtn.transform});
		foreach (UIButton sortBtn in dinoListDlg.sortingOptionBtns) {
			this.unHighlight(new Transform[1] {sortBtn.transform});
		}
		this.hideItems(new Transform[]{this.instructionPanel});
		this.disableBlocker();
		// 放入龍騎士
		int targetDinoID = targetZoo.dino.staticDataID;
		this.dbManager.tribeInfo.photoID_Totem = targetDinoID;
		GameObject.Find("Totem(Clone)").GetComponent<Totem>().updateAvatar();
		StartCoroutine(this.dbManager.upTotem());
	}
	/**
	 * @description Tutorial8: 恐龍進化/升級教學.
	 */
	private IEnumerator levelingDinoSequence() {
		float x = ZooManager.getPositionX(1f);
		// 開場
		this.cameraCtrl.moveTo(new Vector2(x, 2.0f));
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		Zoo targetZoo = this.tribalManager.zooManager.zoos[0];
		// When no window is open, the house dialogs are opened with the first zoo as their
		// argument.
		if (!this.windowManager.isShowing()) {
			this.windowManager.open(WindowManager.HOUSEDIALOGS, new object[] { targetZoo });
			yield return new WaitForSeconds(0.3f);
		}
		// 容許NPC介紹資訊
		this.enableBlocker(-7.9f); // zOverride -7.9
		// The zoo edit dialog is taken from the house dialogs, not from the dino dialogs.
		ZooEditDialog zooDlg = this.windowManager.houseDialogs.zooEditDlg;
		zooDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins8-1"));
		// The first line waits for a click, while the second line gets only a timed 2 s before the
		// leveling hint appears.
		yield return StartCoroutine(this.waitForClick());
		zooDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins8-2"));
		yield return new WaitForSeconds(2f);
		// 開啟升級面板
		UnityEngine.Transform levelingBtn = zooDlg.transform.Find("Leveling");
		this.highlight(levelingBtn);
		this.clickPointer.position = levelingBtn.transform.position + new Vector3(0.5f, -0.56f, -1f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins8-3"));
		this.instructionPanel.position = clickPointer.position + new Vector3(1.6f, 0f, 0f);
		while (true) {
			// levelingBtn is a Transform, so it is compared directly with the last touched object.
			if (this.cameraCtrl.getLastObject() == levelingBtn
				&& (this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_TAP
				|| this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_PRESS_END)) {
				break;
			}
			yield return null;
		}
		this.unHighlight(new Transform[1] {levelingBtn});
		this.hideItems(new Transform[1] {this.instructionPanel});
		this.disableBlocker();
		// 教習貢品投入後轉蛋功能
		DinoLevelingDialog levelingDlg = this.windowManager.dinoDialogs.dinoLevelingDialog;
		UIButton exitLevelingBtn = levelingDlg.transform.Find("ButtonCancel").GetComponent<UIButton>() as UIButton;
		// The exit, back and list-exit buttons are disabled while the step waits for the confirm
		// tap, and all three are enabled again right after it.
		exitLevelingBtn.enabled = false;
		UIButton backToZooBtn = levelingDlg.transform.Find("ButtonBack").GetComponent<UIButton>() as UIButton;
		backToZooBtn.enabled = false;
		BoxCollider2D confirmBtn = levelingDlg.transform.Find("ConfirmButton").GetComponent<BoxCollider2D>() as BoxCollider2D;
		DinoListDialog listDlg = this.windowManager.dinoDialogs.dinoListDialog;
		UIButton exitListBtn = listDlg.transform.Find("ButtonCancel").GetComponent<UIButton>() as UIButton;
		exitListBtn.enabled = false;
		// Each frame takes one of three cases. While the list dialog is visible, the hints hide.
		// With fewer than 2 tributes, the pointer marks the tribute hint and the confirm collider
		// is off. Otherwise the pointer marks confirm and the collider is on. For example, one
		// chosen tribute keeps confirm disabled.
		while (true) {
			// 教學指標與對話面板隨底板彈出而位移
			if (listDlg.isHiding() == false) {
				this.hideItems(new Transform[] {this.clickPointer, this.instructionPanel});
			} else if (levelingDlg.tributeDinoIDs.Count < 2) { // 轉蛋成功需要兩隻恐龍
				this.clickPointer.position = levelingDlg.tributeDinoHint.transform.position + new Vector3(0.1f, -0.86f, -1f);
				confirmBtn.enabled = false;
			} else {
				this.clickPointer.position = confirmBtn.transform.position + new Vector3(0.5f, -0.56f, -1f);
				confirmBtn.enabled = true;
			}
			// confirmBtn is a collider, so its transform is the value compared with the last
			// touched object.
			if (this.cameraCtrl.getLastObject() == confirmBtn.transform 
				&& (this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_TAP
				|| this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_PRESS_END)) {
				break;
			}
			yield return null;
		}
		this.hideItems(new Transform[1] {this.clickPointer});
		exitLevelingBtn.enabled = true;
		backToZooBtn.enabled = true;
		exitListBtn.enabled = true;
		confirmBtn.enabled = true;
		// After a fixed 2 s, the step polls until the leveling dialog no longer reports that it is
		// hiding.
		yield return new WaitForSeconds(2f);
		while (true) {
			if (!levelingDlg.isHiding()) { // 等待轉蛋畫面完成
				break;
			}
			yield return null;
		}
		// The blocker is placed only after the result has finished, so the result screen stays
		// fully interactive.
		this.enableBlocker(-7.9f); // zOverride -7.9
		yield return new WaitForSeconds(0.6f);
		// 教習離開恐龍轉蛋面板
		this.highlight(exitLevelingBtn.transform);
		this.clickPointer.position = exitLevelingBtn.transform.position + new Vector3(0.1f, -0.86f, -1f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins8-5"));
		this.instructionPanel.position = clickPointer.position + new Vector3(-1.6f, 0f, 0f);
		while (true) {
			if (!this.windowManager.isShowing()) {
				break;
			}
			yield return null;
		}
		this.unHighlight(new Transform[1] {exitLevelingBtn.transform});
		this.hideItems(new Transform[2] {this.clickPointer, this.instructionPanel});
		// The bars are hidden again once the zoo dialog has closed.
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
	}
	/**
	 * @description Tutorial9: 製作符文.
	 */
	private IEnumerator craftRuneSequence() {
		float x = ZooManager.getPositionX(1f);
		// x2 is the house slot position for -2 plus one unit, the same slot that is looked up
		// below by position ID -2.
		float x2 = HouseManager.getPositionX(-2f) + 1f;
		// 開場
		this.cameraCtrl.moveTo(new Vector2(x, 2.0f));
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial9-1"], new Vector3(x, 2.1f, -4.0f)));
		// 由於N過大後，Maya與Zoo會對不起來，需要替Maya重新定位
		CutsceneActor maya = this.cutscenePlayer.actors["Maya"];
		maya.transform.position = new Vector3(x, 2.1f, -4.0f) + this.cutscenePlayer.positionAnchors[1].localPosition;
		// 重新定位Nix位置，尤其在N過大位置會跑掉
		CutsceneActor nix = this.cutscenePlayer.actors["Nix"];
		nix.transform.position = new Vector3(x2, 2.1f, -4.0f) + this.cutscenePlayer.positionAnchors[0].localPosition;
		// The scale is reset so that Nix is drawn at normal size after the cutscene.
		nix.transform.localScale = Vector3.one;
		// The blocker is placed before the pan, so it stays at the pre-pan camera position until
		// it is placed again below.
		this.enableBlocker(-7.9f); // zOverride -7.9
		yield return StartCoroutine(AnimationManager.smoothMove(this.cameraCtrl.transform, new Vector3(x2, 2.0f), Vector3.one, 1.2f, 0.5f));
		// 教習開啟進化訓練基地
		this.cameraCtrl.showFilter(-5f);
		// The house at position ID -2 serves as the workshop in this step.
		House workshop = this.tribalManager.houseManager.getHouseByPositionID(-2);
		this.highlight(workshop.transform);
		this.highlight(nix.transform);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins9-1"));
		// The pointer sits one unit right of x2, at the same height and depth as in the other
		// building steps.
		this.clickPointer.position = new Vector3(x2 + 1f, -0.3f, -8.5f);
		this.instructionPanel.position = clickPointer.position + Vector3.right * 1.6f;
		while (true) {
			// 訓練基地編輯面板彈出後
			if (this.windowManager.isShowing()) {
				break;
			}
			yield return null;
		}
		this.unHighlight(new Transform[] {nix.transform, workshop.transform});
		this.hideItems(new Transform[]{this.clickPointer, this.instructionPanel});
		// enableBlocker positions the blocker from the camera's current position. It is called
		// again here because the camera has panned since the earlier call.
		this.enableBlocker(-7.9f); // zOverride -7.9
		EvoWorkshopDialog workshopDlg = this.windowManager.houseDialogs.evoWorkshopDlg;
		workshopDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins9-2"));
		yield return StartCoroutine(this.waitForClick());
		workshopDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins9-3"));
		// GetMouseButtonDown stays true for the whole frame of a press. Without this short gap,
		// the click that ended the first wait could also end the second in the same frame.
		yield return new WaitForSeconds(0.1f);
		yield return StartCoroutine(this.waitForClick());
		// 教習開啟製作符文面板
		UnityEngine.Transform craftBtn = workshopDlg.transform.Find("CraftRunes");
		this.highlight(craftBtn);
		this.clickPointer.position = craftBtn.transform.position + new Vector3(0.65f, -0.56f, -1f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins9-4"));
		this.instructionPanel.position = clickPointer.position + new Vector3(1.6f, 0f, 0f);
		while (true) {
			if (this.cameraCtrl.getLastObject() == craftBtn
				&& (this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_TAP
				|| this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_PRESS_END)) {
				break;
			}
			yield return null;
		}
		workshopDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins9-5"));
		this.unHighlight(new Transform[]{craftBtn});
		this.hideItems(new Transform[] {this.clickPointer, this.instructionPanel});
		// 教習進行符文製作面板操作
		CraftRunePage craftPage = workshopDlg.craftRunePage;
		// The confirm button is found by its path inside the merge area and compared with the last
		// touched object below.
		UnityEngine.Transform confirmCraftBtn = craftPage.transform.Find("RuneMergeArea/Confirm");
		// The blocker is placed at the default depth while the craft page is raised above it.
		this.enableBlocker();
		this.highlight(craftPage.transform);
		this.dragPointerB.position = craftPage.transform.position + new Vector3(0f, 0.2f, -1f);
		while (true) {
			// When the page is ready, the tap pointer goes to the confirm button and drag hint B
			// hides. Otherwise the tap pointer hides, and drag hint B shows unless a drag is in
			// progress.
			if (craftPage.isReady) {
				this.clickPointer.position = confirmCraftBtn.position + new Vector3(0.4f, -0.56f, -0.1f);
				this.hideItems(new Transform[] {this.dragPointerB});
			} else {
				this.hideItems(new Transform[] {this.clickPointer});
				if (craftPage.isDraging) {
					this.hideItems(new Transform[] {this.dragPointerB});
				} else {
					this.dragPointerB.position = craftPage.transform.position + new Vector3(0f, 0.2f, -1f);
				}
			}
			if (this.cameraCtrl.getLastObject() == confirmCraftBtn
				&& (this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_TAP
				|| this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_PRESS_END)) {
				break;
			}
			yield return null;
		}
		// 製作符文動畫撥放中
		this.hideItems(new Transform[2] {this.clickPointer, this.dragPointerB});
		workshopDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins9-6"));
		// isAnimating is polled only after 0.8 s, so a flag that is still false at the moment of
		// the tap cannot end the wait early.
		yield return new WaitForSeconds(0.8f);
		while (true) {
			if (!craftPage.isAnimating) {
				break;
			}
			yield return null;
		}
		// 製作完成
		workshopDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins9-7"), 2.5f);
		// The NPC line is given 2.5 as its second argument, and the page is released before the 2
		// s wait.
		this.unHighlight(new Transform[1] {craftPage.transform});
		yield return new WaitForSeconds(2f);
		// 教習離開訓練基地編輯面板
		UIButton exitBtn = workshopDlg.transform.Find("ButtonCancel").GetComponent<UIButton>() as UIButton;
		this.highlight(exitBtn.transform);
		this.clickPointer.position = exitBtn.transform.position + new Vector3(0.1f, -0.86f, -1f);
		// ins9-9 is also the exit text in equipRuneSequence.
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins9-9"));
		this.instructionPanel.position = clickPointer.position + new Vector3(-1.6f, 0f, 0f);
		// 等待玩家點擊出口按鈕，離開訓練基地面板
		while (true) {
			if (!this.windowManager.isShowing()) {
				break;
			}
			yield return null;
		}
		this.hideItems(new Transform[2] {this.clickPointer, this.instructionPanel});
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		// The camera pans back to the zoo x, where equipRuneSequence starts.
		yield return StartCoroutine(AnimationManager.smoothMove(this.cameraCtrl.transform, new Vector3(x, 2.0f), Vector3.one, 1.2f, 0.5f));
	}
	/**
	 * @description Tutorial9: 替恐龍裝備符文.
	 */
	private IEnumerator equipRuneSequence() {
		float x = ZooManager.getPositionX(1f);
		// 開場
		this.cameraCtrl.moveTo(new Vector2(x, 2.0f));
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial9-2"], new Vector3(x, 2.1f, -4.0f)));
		// 由於N過大後，Maya與Zoo會對不起來，需要替Maya重新定位
		CutsceneActor maya = this.cutscenePlayer.actors["Maya"];
		CutsceneActor nix = this.cutscenePlayer.actors["Nix"];
		// Both actors are placed at z -9 using the second and third position anchors. They are
		// placed again at z -4.8 before the final cutscene.
		maya.transform.position = new Vector3(x, 2.1f, -9f) + this.cutscenePlayer.positionAnchors[1].localPosition;
		nix.transform.position = new Vector3(x, 2.1f, -9f) + this.cutscenePlayer.positionAnchors[2].localPosition;
		// The blocker is cleared so that the zoo can be tapped.
		this.disableBlocker();
		// 教習進入動物園
		this.cameraCtrl.showFilter(-5f);
		Zoo targetZoo = this.tribalManager.zooManager.zoos[0];
		// Both the zoo and its dino are raised, so the zoo must already have a dino.
		// moveInDinoSequence only ends once it does.
		this.highlight(targetZoo.transform, -7.9f);
		this.highlight(targetZoo.dino.transform, -7.9f);
		// Reuses the zoo-entry text from the dino move-in step.
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins7-1"));
		this.clickPointer.position = new Vector3(x, -0.3f, -9.7f);
		this.instructionPanel.position = clickPointer.position + Vector3.right * 1.6f;
		while (true) {
			// 動物園編輯面板彈出後
			if (this.windowManager.isShowing()) {
				break;
			}
			// Yielding true from a Unity coroutine waits one frame, the same as yielding null.
			yield return true;
		}
		// 教習如何開啟符文功能頁面
		this.unHighlight(new Transform[] { targetZoo.transform, targetZoo.dino.transform });
		// The actors are parked together with the hints while the dialog is in front.
		this.hideItems(new Transform[] {nix.transform, maya.transform, this.clickPointer, this.instructionPanel});
		this.enableBlocker(-7.9f); // zOverride -7.9
		Transform runeEditBtn = this.windowManager.houseDialogs
			.zooEditDlg.transform.Find("DinoInfoArea/RuneEdit");
		this.highlight(runeEditBtn);
		this.clickPointer.position = runeEditBtn.position + new Vector3(0.45f, -0.56f, -1f);
		RuneEditDialog runeDlg = this.windowManager.dinoDialogs.runeEditDialog;
		UIButton exitRuneBtn = runeDlg.transform.Find("ButtonCancel").GetComponent<UIButton>();
		// The wait ends once the rune edit dialog reports that it is not hiding, meaning it has
		// opened.
		while (true) {
			// 符文編輯面板彈出後
			if (!runeDlg.isHiding()) {
				break;
			}
			yield return null;
		}
		this.unHighlight(new Transform[] { runeEditBtn });
		this.hideItems(new Transform[] { this.clickPointer });
		// 教習符文拖曳方法
		((UIEventListener)this.blocker.GetComponent<UIEventListener>()).OnDragStartDelegateList -= UIEventListener.blockDragEvent;
		// With the drag-start handler removed above, drags pass the blocker. The handler is
		// re-added only once a rune slot is filled.
		this.dragPointerC.position = runeDlg.transform.position + new Vector3(0f, 0.2f, -1f);
		while (true) {
			if (runeDlg.isDragging) {
				this.hideItems(new Transform[1] {this.dragPointerC});
			} else {
				this.dragPointerC.position = runeDlg.transform.position + new Vector3(0f, 0.2f, -1f);
			}
			// The wait ends once any rune slot display shows a sprite.
			if (this.checkRuneChange()) {
				break;
			}
			yield return null;
		}
		((UIEventListener)this.blocker.GetComponent<UIEventListener>()).OnDragStartDelegateList += UIEventListener.blockDragEvent;
		this.hideItems(new Transform[] {this.dragPointerC});
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins9-8"));
		// The panel is placed from the rune dialog's position, not from the pointer.
		this.instructionPanel.position = runeDlg.transform.position + new Vector3(2f, -1.58f, -1f);
		yield return StartCoroutine(this.waitForClick());
		this.highlight(exitRuneBtn.transform);
		this.clickPointer.position = exitRuneBtn.transform.position + new Vector3(0.1f, -0.86f, -1f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins9-9"));
		this.instructionPanel.position = clickPointer.position + new Vector3(-1.6f, 0f, 0f);
		while (true) {
			if (!this.windowManager.isShowing()) {
				break;
			}
			yield return null;
		}
		// 出發神聖戰場
		this.hideItems(new Transform[2] {this.clickPointer, this.instructionPanel});
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		maya.transform.position = new Vector3(x, 2.1f, -4.8f) + this.cutscenePlayer.positionAnchors[1].localPosition;
		nix.transform.position = new Vector3(x, 2.1f, -4.8f) + this.cutscenePlayer.positionAnchors[2].localPosition;
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial9-3"], new Vector3(x, 2.1f, -4f)));
		// The camera bounds collapse to the point (0, -200), and the camera moves there.
		// firstPvEcombatSequence uses the same point.
		this.cameraCtrl.mouseBoundary = new Rect(0f, -200f, 0f, 0f);
		this.cameraCtrl.moveTo(new Vector2(0f, -200f));
		// Progress is advanced here, before the scene load, which is why start does not advance it
		// for this step.
		this.missionCenter.upgradeTutorialProgress();
		yield return StartCoroutine(this.cameraCtrl.fadeIn());
		// LoadingScreen.loadName names the level to load, and the Loading level is opened first.
		LoadingScreen.loadName = "PVE";
		Application.LoadLevel("Loading");
		// The 10 s wait keeps this coroutine suspended while the Loading level takes over.
		yield return new WaitForSeconds(10f);
	}
	/// <summary>
	/// Returns true as soon as any rune slot display has a sprite. An empty list, or all-empty
	/// slots, give false.
	/// </summary>
	private bool checkRuneChange() {
		foreach (SpriteRenderer sr in this.windowManager.dinoDialogs.runeEditDialog.runeSlotDisplays) {
			if (sr.sprite != null) {
				return true;
			}
		}
		return false;
	}
	/**
	 * @description Tutorial10: 第一次的戰鬥.
	 */
	private IEnumerator firstPvEcombatSequence() {
		// Outside the PVE level, this step only starts the same load and returns, and start then
		// ends too.
		if (Application.loadedLevelName != "PVE") {
			// 防呆，若不在戰鬥場景則先載入戰鬥場景。
			yield return StartCoroutine(this.cameraCtrl.fadeIn());
			LoadingScreen.loadName = "PVE";
			Application.LoadLevel("Loading");
			yield return new WaitForSeconds(10f);
			yield break;
		}
		// 開場
		PvEcaveScene pveCaveScene = GameObject.Find("PvEcaveScene").GetComponent<PvEcaveScene>();
		// The PvEcaveScene object is fetched by name above. initialize relies on the same object
		// when it picks the cutscene player.
		this.cameraCtrl.mouseBoundary = new Rect(0f, -200f, 0f, 0f);
		this.cameraCtrl.moveTo(new Vector2(0f, -200f));
		this.windowManager.statusBar.hide();
		pveCaveScene.pveNaviBar.hide();
		// 請玩家點下出站
		this.dbManager.tribeInfo.dinos[0].hp = 1;
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Cutscene1-1-1"], new Vector3(0f, -200f, 0f)));
		this.enableBlocker(-7.9f); // zOverride -7.9
		// The stage summary entry is opened with the stage key 1-1-1, matching the Cutscene1-1-1
		// played just before.
		this.windowManager.open(WindowManager.PVEDIALOGS, new object[] { PvEDialogs.PvEDialogEntry.stageSummary
			, "1-1-1" });
		// A 0.6 s pause comes before the Attack button is looked up and raised.
		yield return new WaitForSeconds(0.6f);
		UnityEngine.Transform atkBtn = this.windowManager.pveDialogs.pveStageSummaryDialog
			.transform.Find("Attack");
		this.highlight(atkBtn.transform);
		this.clickPointer.position = atkBtn.transform.position + new Vector3(0.4f, -0.44f, -1f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins10-1"));
		this.instructionPanel.position = clickPointer.position + new Vector3(1.6f, 0.17f, 0f);
		while (true) {
			if (this.cameraCtrl.getLastObject() == atkBtn.transform
				&& (this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_TAP
				|| this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_PRESS_END)) {
				break;
			}
			yield return null;
		}
		this.hideItems(new Transform[2] {this.clickPointer, this.instructionPanel});
		this.unHighlight(new Transform[1] {atkBtn.transform});
		// The blocker is cleared for the cutscene and placed again before the dino select hint.
		this.disableBlocker();
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial10-1"], new Vector3(0f, -200f, -2.0f)));
		this.enableBlocker(-7.9f); // zOverride -7.9
		UnityEngine.Transform confirmBtn = this.windowManager.pveDialogs.dinoSelectDialog
			.transform.Find("OKButton");
		this.highlight(confirmBtn);
		// The pointer sits left of the OK button, and the panel is offset further to the left.
		this.clickPointer.position = confirmBtn.transform.position + new Vector3(-0.415f, -0.405f, -1f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins10-2"));
		this.instructionPanel.position = clickPointer.position + new Vector3(-1.488f, 0.13f, 0f);
		while (true) {
			if (this.cameraCtrl.getLastObject() == confirmBtn.transform 
				&& (this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_TAP
				|| this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_PRESS_END)) {
				break;
			}
			yield return null;
		}
		// Once OK is tapped, the hints are cleared and the step waits 10 s before returning to
		// start.
		this.hideItems(new Transform[2] {this.clickPointer, this.instructionPanel});
		this.unHighlight(new Transform[1] {confirmBtn});
		// 開始戰鬥
		yield return new WaitForSeconds(10f);
	}
	/**
	 * @description Tutorial11: 扭蛋召喚教學.
	 */
	private IEnumerator purchaseGachaSequence() {
		// 開場
		this.windowManager.statusBar.hide();
		// Unlike the other steps, this step does not move the camera before its opening cutscene.
		this.windowManager.naviBars.hide();
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial11-1"], new Vector3(0f, 2.1f, -4.0f)));
		// 重新定位Stone位置
		CutsceneActor stone = this.cutscenePlayer.actors["Stone"];
		stone.transform.position = new Vector3(0f, 2.1f, -4.0f) + this.cutscenePlayer.positionAnchors[0].localPosition;
		// 教習進入魔龍本部功能
		this.cameraCtrl.showFilter(-5f);
		// The totem is found by its clone name, the same way as in the dino move-in step.
		Totem totem = GameObject.Find("Totem(Clone)").GetComponent<Totem>();
		this.highlight(totem.transform);
		this.highlight(stone.transform);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins11-1"));
		// The pointer uses a fixed x of 1, matching the cutscene and actor positions near x 0.
		this.clickPointer.position = new Vector3(1, -0.3f, -9.7f);
		this.instructionPanel.position = clickPointer.position + Vector3.right * 1.6f;
		while (true) {
			// 魔龍本部編輯面板彈出後
			if (this.windowManager.isShowing()) {
				break;
			}
			yield return null;
		}
		// Stone is parked here but is not passed to unHighlight.
		this.hideItems(new Transform[3] {this.clickPointer, this.instructionPanel, stone.transform});
		this.unHighlight(new Transform[] {totem.transform});
		this.enableBlocker(-7.9f); // zOverride -7.9
		yield return new WaitForSeconds(0.6f);
		// NPC教學如何進行扭蛋召喚購買恐龍蛋
		TotemEditDialog totemDlg = this.windowManager.houseDialogs.totemEditDlg;
		totemDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins11-2"));
		yield return StartCoroutine(this.waitForClick());
		totemDlg.npcSpeaks(this.dbManager.localeString("tutorial", "ins11-3"));
		yield return new WaitForSeconds(0.1f);
		yield return StartCoroutine(this.waitForClick());
		// 教習扭蛋召喚購買恐龍蛋
		UnityEngine.Transform buyBtn = totemDlg.gachaPage
			.transform.Find("Soulgem_Bar/Soulgem1");
		// The buy button is found by its path inside the gacha page and compared with the last
		// touched object.
		this.highlight(buyBtn);
		this.clickPointer.position = buyBtn.transform.position + new Vector3(0.4f, -0.56f, -1f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins11-5"));
		this.instructionPanel.position = clickPointer.position + new Vector3(1.6f, 0f, 0f);
		while (true) {
			if (this.cameraCtrl.getLastObject() == buyBtn.transform
				&& (this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_TAP
				|| this.cameraCtrl.getLastEvent() == UIEventNotifier.EVENT_PRESS_END)) {
				break;
			}
			yield return null;
		}
		this.unHighlight(new Transform[]{buyBtn});
		this.hideItems(new Transform[] {this.clickPointer, this.instructionPanel});
		// The first loop waits until the totem dialog reports hiding while the result shows. The
		// second waits until it reports not hiding again. Without the first loop, the second would
		// end at once, because the dialog is visible when the tap lands.
		while (true) {
			if (totemDlg.isHiding()) { // 等待結果跳出
				break;
			}
			yield return null;
		}
		while (true) {
			if (!totemDlg.isHiding()) { // 等待結果隱藏
				break;
			}
			yield return null;
		}
		// 離開扭蛋介面
		UnityEngine.Transform exitBtn = totemDlg.transform.Find("ButtonCancel");
		// The exit hint uses the same left-side panel offsets as the other exit buttons.
		this.highlight(exitBtn.transform);
		this.clickPointer.position = exitBtn.transform.position + new Vector3(0.1f, -0.86f, -1f);
		this.instructionText.setText(this.dbManager.localeString("tutorial", "ins11-6"));
		this.instructionPanel.position = clickPointer.position + new Vector3(-1.6f, 0f, 0f);
		while (true) {
			if (!this.windowManager.isShowing()) {
				break;
			}
			yield return null;
		}
		this.windowManager.statusBar.hide();
		this.windowManager.naviBars.hide();
		this.unHighlight(new Transform[] { exitBtn} );
		// The closing cutscene is anchored at the camera's current x, since this step never moved
		// the camera itself.
		this.hideItems(new Transform[2] { this.clickPointer, this.instructionPanel });
		// 恭喜玩家
		yield return StartCoroutine(this.cutscenePlayer.play(this.dbManager.cutscenes["Tutorial11-2"], new Vector3(this.cameraCtrl.transform.position.x, 2.1f, -4.0f)));
	}
	#endregion // // Tutorial sequences

	#region Helper functions
	/**
	 * @description Highlights a Unity transform.
	 * @param {Transform} target The target transform.
	 * @param {float} zOverride Owing to the highlight effect preformed by the zOverride, the target's z axis would be replaced by zOverride.
	 */
	private void highlight(Transform target, float zOverride=-8f) {
		// Only the first highlight of a transform is recorded. A second call while it is still
		// raised changes neither its z nor its stored position. For example, a transform at (1, 2,
		// -4) becomes (1, 2, -8) with the default value, and (1, 2, -4) is stored.
		if (this.highlightNotes.ContainsKey(target) == false) {
			this.highlightNotes.Add(target, target.position);
			Vector3 pos = target.position;
			pos.z = zOverride;
			target.position = pos;
		}
	}
	/**
	 * @description Cancels the highlight result.
	 * @param {Transform[]} target The target transform.
	 */
	private void unHighlight(params Transform[] target) {
		// Transforms not in the table are skipped, so releasing one that was never raised, or
		// releasing it twice, does nothing.
		foreach (Transform go in target) {
			if (this.highlightNotes.ContainsKey(go)) {
				go.position = this.highlightNotes[go];
				this.highlightNotes.Remove(go);
			}
		}
	}
	/**
	 * @description This function moves the blocker in front of the camera.
	 * @param {float} zOverride Owing to the highlight effect preformed by the zOverride, the target's z axis would be replaced by zOverride.
	 */
	private void enableBlocker(float zOverride=-7.9f) {
		// Only z is offset from the camera. For example, a camera at (-7.4, 2, -10) with the
		// default -7.9 puts the blocker at (-7.4, 2, -17.9). The blocker does not follow later
		// camera moves.
		this.blocker.transform.position = this.cameraCtrl.transform.position + Vector3.forward * zOverride;
	}
	/**
	 * @description This function moves the blocker off screen.
	 * @note Set blocker off screen.
	 */
	private void disableBlocker() {
		// The fixed position (0, 0, 40) takes the blocker out of the way of touches until the next
		// enableBlocker call.
		this.blocker.transform.position = new Vector3(0f, 0f, 40f);
	}
	/**
	 * @description This function moves given game object off screen.
	 * @params {Transform[]} target The target transform.
	 * @note You can call this function with multiple Transform objects.
	 */
	private void hideItems(params Transform[] target) {
		foreach (Transform go in target) {
			// Items are moved to (0, 0, 100) without recording where they were, so callers set a
			// fresh position before showing them again.
			go.position = new Vector3(0f, 0f, 100f);
		}
	}
	/**
	 * @description A simple waiting function for click event.
	 */
	private IEnumerator waitForClick() {
		while (true) {
			// GetMouseButtonDown is true only in the frame the left button went down, so a press
			// before this coroutine started counts only if it happened in that same frame.
			if (Input.GetMouseButtonDown(0)) {
				break;
			}
			yield return null;
		}
	}
	#endregion // Helper functions
}
