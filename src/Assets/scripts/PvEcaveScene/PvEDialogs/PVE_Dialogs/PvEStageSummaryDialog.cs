/*
 * The stage summary popup. open stores the stage name and its summary record, and show redraws
 * everything through updateInfo before displaying it. Its buttons only turn on triggers owned by
 * the parent PvEDialogs (exit, scouting, attack, playCutscene), which that class's coroutine
 * polls; the cutscene buttons first write cutsceneID so the coroutine knows which cutscene to
 * play. The gifts and infoButtons arrays are paired by index, with slots 0–2 for first-time gifts
 * and 3–8 for regular pass gifts.
 */
using UnityEngine;

public class PvEStageSummaryDialog : UIDialog {
  private DatabaseManager dbManager;
  private PvEDialogs pveDialogs;
  private TextMeshEx stageName;
  private UILabel houseCountLabel;
  private UIButton cutscene1;
  private UIButton cutscene2;
  /// <summary>
  /// Needs at least nine entries, matched one to one with infoButtons, because updateInfo indexes
  /// slots 0 through 8.
  /// </summary>
  public PvEGiftDisplay[] gifts;
  private string stage;
  private PvEStageSummaryInfoObject summary;
  public string cutsceneID;
  public SpriteRenderer[] stars;
  public AbilityInfoSmall abilityInfo;
  public AbilityInfoButton[] infoButtons;

  public override void initialize(){
    dbManager = DatabaseManager.getRuntime();
    pveDialogs = transform.parent.GetComponent<PvEDialogs>();
    stageName = transform.Find("StageName").GetComponent<TextMeshEx>();
    houseCountLabel = transform.Find("HouseCount").GetComponent<UILabel>();
    cutscene1 = transform.Find("ReplayCutscene1").GetComponent<UIButton>();
    cutscene2 = transform.Find("ReplayCutscene2").GetComponent<UIButton>();
    transform.Find("Scouting/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "scouting"));
    transform.Find("Attack/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "attack"));
    cutscene1.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "premise"));
    cutscene2.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "ending"));
    transform.Find("FistTimeGiftLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "firstTimeGift"));
    transform.Find("PassGiftLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "passGift"));
    // The loop runs to gifts.Length but also indexes infoButtons, so infoButtons must be at least
    // as long as gifts.
    for(int i=0; i<gifts.Length; ++i){
      gifts[i].initialize();
      infoButtons[i].initialize(abilityInfo);
    }
    var eventListener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
    eventListener.OnTapDelegateList += pveDialogs.exit.turnOn;
    eventListener.OnPressEndDelegateList += pveDialogs.exit.turnOn;
    eventListener = transform.Find("Scouting").GetComponent<UIEventListener>();
    eventListener.OnTapDelegateList += pveDialogs.scouting.turnOn;
    eventListener.OnPressEndDelegateList += pveDialogs.scouting.turnOn;
    eventListener = transform.Find("Attack").GetComponent<UIEventListener>();
    eventListener.OnTapDelegateList += pveDialogs.attack.turnOn;
    eventListener.OnPressEndDelegateList += pveDialogs.attack.turnOn;
    eventListener = cutscene1.GetComponent<UIEventListener>();
    eventListener.OnTapDelegateList += onPlayCutscene1BtnPress;
    eventListener.OnPressEndDelegateList += onPlayCutscene1BtnPress;
    eventListener = cutscene2.GetComponent<UIEventListener>();
    eventListener.OnTapDelegateList += onPlayCutscene2BtnPress;
    eventListener.OnPressEndDelegateList += onPlayCutscene2BtnPress;
    hide();
  }
  public void updateInfo(){
    var stage_ = new Stage(stage);
    var stageStr = stage_.ch.ToString() + "-" + stage_.st.ToString();
    stageName.setText(stageStr + " " + dbManager.localeString("pve", "stageNames", stageStr));
    houseCountLabel.text = TribalInfoObject.houseCount(dbManager.enemyTribeInfo).ToString();

    // First-time rewards appear only when the stage built from the player's progress equals this
    // stage. Otherwise the first three slots are cleared.
    var isFirstTime = new Stage(dbManager.tribeInfo.pveProgress) == stage_;
    for(int i=0; i<3; ++i){
      if(isFirstTime && i < summary.firstTimeGiftList.Count){
        gifts[i].setGift(summary.firstTimeGiftList[i]);
        infoButtons[i].setGiftInfo(summary.firstTimeGiftList[i]);
      }
      else{
        gifts[i].setGift(null);
        infoButtons[i].setGiftInfo(null);
      }
    }
    // Slots 3–8 take giftList entries 0–5. With two pass gifts, for example, slots 3 and 4 are
    // filled and slots 5–8 are hidden through setGift(null).
    for(int i=3; i<9; ++i){
      if(i-3 < summary.giftList.Count){
        gifts[i].setGift(summary.giftList[i-3]);
        infoButtons[i].setGiftInfo(summary.giftList[i-3]);
      }
      else{
        gifts[i].setGift(null);
        infoButtons[i].setGiftInfo(null);
      }
    }
    // Cutscene keys are "Cutscene" plus the stage plus "-1" or "-2", for example "Cutscene2-5-1".
    if(dbManager.cutscenes.ContainsKey("Cutscene" + stageStr + "-1")){
      cutscene1.show();
    }
    else{
      cutscene1.hide();
    }
    if(dbManager.cutscenes.ContainsKey("Cutscene" + stageStr + "-2")){
      // On the first-time stage the ending button is still shown, but it is disabled and its label
      // is grayed.
      if(isFirstTime){
        cutscene2.enabled = false;
        cutscene2.transform.Find("Label").GetComponent<TextMesh>().color = new Color(.5f, .5f, .5f);
      }
      else{
        cutscene2.enabled = true;
        cutscene2.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1f, 1f, 1f);
      }
      cutscene2.show();
    }
    else{
      cutscene2.hide();
    }
    // Progress is read at stageID-1, so stage IDs start at 1. The values map to stars as follows:
    // 1 lights the first star only, 2 the first and second, 3 the first and third, and 4 all
    // three.
    var progress = dbManager.tribeInfo.pveProgress[stage_.stageID-1];
    stars[0].enabled = progress > 0;
    stars[1].enabled = progress == 2 || progress == 4;
    stars[2].enabled = progress > 2;
  }
  public void open(bool animated, string stage){
    this.stage = stage;
    // The summary must be loaded before show, because show calls updateInfo, which reads it.
    summary = dbManager.pveStageSummarys[stage];
    show();
    if(animated){
      this.gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
      SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
    }
  }
  public void close(){
    hide();
  }
  public override void show(){
    // The info buttons are reactivated here because hide deactivates their GameObjects.
    foreach(var i in infoButtons) i.gameObject.SetActive(true);
    updateInfo();
    base.show();
  }
  public override void hide(){
    cutscene1.hide();
    cutscene2.hide();
    foreach(var i in infoButtons) i.gameObject.SetActive(false);
    // Stars are turned off on hide and turned back on by updateInfo according to progress.
    foreach(var i in stars) i.enabled = false;
    base.hide();
  }

  public void onPlayCutscene1BtnPress(GameObject go){
    var st = new Stage(stage);
    // For stage 2-5 this sets cutsceneID to "2-5-1". PvEDialogs reads it after the playCutscene
    // trigger fires.
    cutsceneID = st.ch.ToString() + "-" + st.st.ToString() + "-1";
    pveDialogs.playCutscene.turnOn();
  }
  public void onPlayCutscene2BtnPress(GameObject go){
    var st = new Stage(stage);
    cutsceneID = st.ch.ToString() + "-" + st.st.ToString() + "-2";
    pveDialogs.playCutscene.turnOn();
  }
}
