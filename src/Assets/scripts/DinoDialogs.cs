/*
 * Runs the dino-related dialogs (list, leveling, tribute selection, rune edit, evolution, growing)
 * as coroutine flows. Each flow opens one child dialog and then polls public Trigger fields once
 * per frame. Buttons in the child dialogs and the full-screen collider turn those triggers on.
 * Flows apply game-state changes locally, start or await DatabaseManager requests, and finish
 * through endControlFlow, which moves the WindowManager dialog stack according to whichever of
 * next, back or exit is on. initialize must run before open, and only one flow runs at a time
 * because open is ignored while flowControlInAction is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements IDialogEntries through initialize and open. The child dialog fields are assigned in
/// the scene and each is initialized from here.
/// </summary>
public class DinoDialogs : MonoBehaviour, IDialogEntries
{
    #region dialog components

    public DinoInfoDialog dinoInfoDialog;

    public DinoListDialog dinoListDialog;

    public DinoLevelingDialog dinoLevelingDialog;

    public RuneEditDialog runeEditDialog;

    public DinoEvoluteDialog dinoEvoluteDialog;

    public DinoGrowingDialog dinoGrowingDialog;

    #endregion

    #region manager, information

    private DatabaseManager dbManager;

    private TribalManager tribalManager;

    private WindowManager windowManager;
	
	private CameraControl cameraCtrl;
    
    private AnimationManager animManager;
    
    /// <summary>
    /// Full-screen collider that is enabled only while a flow runs, so a tap outside the child
    /// dialog turns on exit.
    /// </summary>
    public Collider2D collider2D { get; private set; }

    #endregion

    /// <summary>
    /// Selects the flow started by open when passed as param[0]. The remaining params differ per
    /// entry.
    /// </summary>
    public enum DinoDialogEntry
    {
        dinoList,
        evolute,
        leveling,
        selectTribute,
        runeEdit,
        detail,
        growing
    }

    #region interface

    /// <summary>
    /// Managers are fetched before the child dialogs are initialized. Child dialogs such as
    /// DinoEvoluteDialog look up this component and subscribe to its triggers during their own
    /// initialize. The collider is resized to full screen and then disabled until startControlFlow.
    /// </summary>
    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        tribalManager = GameObject.Find("Managers").GetComponent<TribalManager>();
        windowManager = WindowManager.getRuntime();
		cameraCtrl = CameraControl.getRuntime();
        animManager = GameObject.Find("AnimationLayer").GetComponent<AnimationManager>();
        
        UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());

        collider2D = GetComponent<Collider2D>();
        collider2D.enabled = false;

        UIEventListener uiEvtListener = GetComponent<UIEventListener>();
        
        uiEvtListener.OnTapDelegateList += exit.turnOn;
        uiEvtListener.OnPressEndDelegateList += exit.turnOn;

        dinoInfoDialog.initialize();

        dinoListDialog.initialize(tribalManager);

        dinoLevelingDialog.initialize();
        
        runeEditDialog.initialize();
        
        dinoEvoluteDialog.initialize();
        
        dinoGrowingDialog.initialize();
    }

    /// <summary>
    /// Does nothing when params are null or empty, or while another flow is running. The casts
    /// throw if the params do not match the layout expected for the chosen entry.
    /// </summary>
    public void open(params object[] param)
    {
        if (flowControlInAction) return;
        
        if (param != null && param.Length > 0)
        {
            switch((DinoDialogEntry)param[0])
            {
                case DinoDialogEntry.dinoList:
                    // Expects param[1] as the list action, param[2] as the filter, param[3] as the
                    // description text and param[4] as the preselected dino IDs.
                    StartCoroutine(dinoListDialogFlowControl((DinoListDialog.DinoListDialogAction)param[1],
                                    (DinoFilter)param[2], (string)param[3], (int[])param[4]));
                    break;

                case DinoDialogEntry.leveling:
                    StartCoroutine(dinoLevelingDialogFlowControl(param[1] as DinoDynamicInfoObject, (int[])param[2]));
                    break;

                case DinoDialogEntry.selectTribute:
                    StartCoroutine(selectTributeDialogFlowControl(param[1] as DinoDynamicInfoObject, (int[])param[2]));
                    break;
                    
                case DinoDialogEntry.runeEdit:
                    StartCoroutine(runeEditDialogFlowControl(param[1] as Dino));
                    break;

                case DinoDialogEntry.evolute:
                    StartCoroutine(dinoEvoluteDialogFlowControl(param[1] as Zoo));
                    break;
                
                case DinoDialogEntry.growing:
                    StartCoroutine(dinoGrowingDialogFlowControl(param[1] as Zoo));
                    break;
            }
        }
    }

    #endregion

    #region control flow

    /// <summary>
    /// Set by startControlFlow and cleared by endControlFlow. It guards open against starting
    /// overlapping flows.
    /// </summary>
    private bool flowControlInAction = false;

    /// <summary>
    /// next, back and exit decide the navigation done in endControlFlow. The triggers are public so
    /// child dialog buttons can subscribe to turnOn, as DinoEvoluteDialog does with back and exit.
    /// </summary>
    public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();

    public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger();

    public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();

    public CoroutineUtility.Trigger dinoInfo = new CoroutineUtility.Trigger();

    public CoroutineUtility.Trigger dinoListConfirm = new CoroutineUtility.Trigger();

    public CoroutineUtility.Trigger sellDino = new CoroutineUtility.Trigger();

    public CoroutineUtility.Trigger buyDinoPackage = new CoroutineUtility.Trigger();

    /// <summary>
    /// Clears the three navigation triggers so a value left over from the previous flow cannot
    /// steer this flow's navigation.
    /// </summary>
    private void startControlFlow()
    {
        next.reset();
        back.reset();
        exit.reset();

        flowControlInAction = true;

        collider2D.enabled = true;

        windowManager.naviBars.hide();
		cameraCtrl.showFilter(-5f);
    }

    /// <summary>
    /// next takes priority over back, and back over exit. next reopens the stack top, which flows
    /// push with windowManager.Add just before turning next on. back drops the current entry and
    /// reopens the one beneath it. exit empties the stack. If none is on, the stack is left
    /// unchanged.
    /// </summary>
    private void endControlFlow()
    {
        flowControlInAction = false;

        collider2D.enabled = false;

        cameraCtrl.hideFilter();
        
        windowManager.naviBars.show();
        
        if (next.isOn()) windowManager.openLastDialog();
        else if (back.isOn())
        {
            windowManager.popLastDialog();
            windowManager.openLastDialog();
        }
        else if (exit.isOn()) windowManager.clearStack();
    }

    #endregion
    
    #region dinoListDialogFlowControl

    /// <summary>
    /// Resets the list-specific triggers here because startControlFlow only resets the navigation
    /// ones. Each pass handles at most one trigger, in the order they are tested below.
    /// </summary>
    private IEnumerator dinoListDialogFlowControl(DinoListDialog.DinoListDialogAction action, DinoFilter dinoFilter,
        string desc, int[] selectedDinoIDs)
    {
        dinoInfo.reset();
        dinoListConfirm.reset();
        sellDino.reset();
        buyDinoPackage.reset();

        startControlFlow();

        dinoListDialog.open(windowManager.animationTrigger.isOn(), action, dinoFilter, desc, selectedDinoIDs);

        DinoDynamicInfoObject dio;

        while (true)
        {
            if (dinoInfo.isOn())
            {
                dio = dinoListDialog.dinoInfo;

                // Moves the filter to -6f while the info dialog sits on top, then restores -5f
                // afterwards.
                cameraCtrl.showFilter(-6f);

				yield return StartCoroutine(dinoInfoDialog.open(dio));

				cameraCtrl.showFilter(-5f);
            }
            else if (sellDino.isOn())
            {
                // Only the first selected ID is released.
                dio = dbManager.tribeInfo.dinos.Find(x => x.id == dinoListDialog.selectedDino[0]);

                string dinoName = dbManager.localeString("dinos", dio.staticDataID, "name");

                int ok = -1;

                // A dino housed in a zoo (dinoZooID > 0) gets a different confirmation text.
                if (dio.dinoZooID > 0)
                {
					yield return StartCoroutine(SystemDialog.yesNoDialog(
                        string.Format(dbManager.localeString("dialogs", "dinoInfo", "release", "confirm1"), dinoName),
						x => ok = x));
                }
                else
                {
					yield return StartCoroutine(SystemDialog.yesNoDialog(
                        string.Format(dbManager.localeString("dialogs", "dinoInfo", "release", "confirm2"), dinoName),
						x => ok = x));
                }

                // A result of 1 means yes. The dino is vacated from its zoo and removed from the
                // local list first. The server release is then started without waiting, and the
                // list is refreshed.
                if (ok == 1)
                {
                    if (dio.dinoZooID > 0)
                    {
                        tribalManager.zooManager.zoos.Find(x => x.id == dio.dinoZooID).removeDino();
                    }

                    dbManager.tribeInfo.dinos.Remove(dio);

                    StartCoroutine(dbManager.releaseDino(dio.id));

                    dinoListDialog.selectedDino.Clear();

                    dinoListDialog.updateInfo();
                }
            }
            else if (buyDinoPackage.isOn())
            {
                // Has three outcomes. When the limit is reached, a notice is shown. When soul gems
                // are short, the player is offered the store. Otherwise the purchase is confirmed.
                // For example, a cost of 50 with 30 gems goes to the second branch.
                if (dbManager.tribeInfo.dinoLimit >= dbManager.dinoSpaceUpperLimit)
                {
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "shop", "gotDinoPackageLimit"),
						string.Empty));
                }
                else if (dbManager.tribeInfo.soulGem < dbManager.dinoSpaceCost)
                {
                    int ok = -1;

					yield return StartCoroutine(SystemDialog.yesNoDialog(
                            string.Format(dbManager.localeString("dialogs", "notEnoughSoulGem"),
                            dbManager.dinoSpaceCost, dbManager.tribeInfo.soulGem), x => ok = x));

                    if (ok == 1)
                    {
                        // Pushes the cash store and turns on next, so after the break
                        // endControlFlow opens the store.
                        windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);

                        next.turnOn();

                        break;
                    }
                }
                else
                {
                    int ok = -1;

                    yield return StartCoroutine(SystemDialog.yesNoDialog(
                        string.Format(dbManager.localeString("dialogs", "shop", "confirmBuyDinoPackage"),
                            dbManager.dinoSpaceCost, dbManager.dinoSpaceGrowthAmount),
                        x => ok = x));

                    if (ok == 1)
                    {
                        // Deducts the cost and grows the limit locally. addDinoLimit is started
                        // without waiting, and only the store-event update is awaited.
                        dbManager.tribeInfo.soulGem -= dbManager.dinoSpaceCost;

                        dbManager.tribeInfo.dinoLimit += dbManager.dinoSpaceGrowthAmount;

                        StartCoroutine(dbManager.addDinoLimit());

                        dinoListDialog.updateInfo();

                        yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, dbManager.dinoSpaceCost));
                    }
                }
            }
            else if (dinoListConfirm.isOn()) break;
            else if (back.isOn()) { back.turnOn(); break; }
            else if (exit.isOn()) { exit.turnOn(); break; }

            // Yields so that triggers are checked once per frame.
            yield return null;
        }

        dinoListDialog.close();

        endControlFlow();
    }

    #endregion

    #region dinoLevelingDialogFlowControl

    public CoroutineUtility.Trigger selectTributeDino = new CoroutineUtility.Trigger();

    /// <summary>
    /// Both arguments are reassigned after each successful leveling, so the loop keeps running on
    /// the updated dino with an empty tribute list.
    /// </summary>
    private IEnumerator dinoLevelingDialogFlowControl(DinoDynamicInfoObject targetDinoInfo, int[] tributeDinoIDs)
    {
        startControlFlow();

        dinoLevelingDialog.open(windowManager.animationTrigger.isOn(), targetDinoInfo, tributeDinoIDs);

        while (true)
        {
            if (selectTributeDino.isOn())
            {
                // Records the current target and tributes in the stack entry, so the selection
                // flow can hand them back to leveling.
                windowManager.Add("dinoDialogs", DinoDialogEntry.selectTribute,
                    targetDinoInfo, tributeDinoIDs);

                next.turnOn();

                break;
            }
            else if (confirmLeveling.isOn())
            {
                DinoDynamicInfoObject[] tributeDinos = new DinoDynamicInfoObject[tributeDinoIDs.Length];

                List<Zoo> tributeZoos = new List<Zoo>();

                // If neither experience nor soul level would be gained, the code warns and returns
                // to polling without spending anything.
                if (dinoLevelingDialog.expGain <= 0 && dinoLevelingDialog.soulLvGain <= 0)
                {
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "leveling", "noLevelingWarning"),
						string.Empty));

                    continue;
                }

                // Resolves each tribute ID to its stored info and collects the zoos that house
                // tributes. Those zoos need the extra confirmation below.
                for (int i = 0; i < tributeDinoIDs.Length; i++)
                {
                    tributeDinos[i] = dbManager.tribeInfo.dinos.Find(x => x.id == tributeDinoIDs[i]);

                    if (tributeDinos[i].dinoZooID > 0)
                    {
                        tributeZoos.Add(tribalManager.zooManager.zoos.Find(x => x.id == tributeDinos[i].dinoZooID));
                    }
                }

                if (tributeZoos.Count > 0)
                {
                    int result = -1;

					yield return StartCoroutine(SystemDialog.yesNoDialog(dbManager.localeString("dialogs", "leveling", "hint3"), 
                        r => result = r));

                    if (result != 1) continue;
                }

                // resourcesType 1 means paying in coins and 2 means paying in soul gems. For
                // example, with a cost of 1000 and 800 coins, the player is asked to pay
                // soulgemCost in gems instead. If gems are also short, the store is offered.
                // Declining either prompt returns to polling.
                int cost = dinoLevelingDialog.cost;

                int soulgemCost = dbManager.getSoulgemCost(cost);

                int resourcesType = 1;

                int ok = -1;

                if (dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < soulgemCost)
                {
					yield return StartCoroutine(SystemDialog.yesNoDialog(
                        string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"),
                        soulgemCost, dbManager.tribeInfo.soulGem), x => ok = x));
                    
                    if (ok == 1)
                    {
                        windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);

                        next.turnOn();
                        
                        break;
                    }

                    continue;
                }
                else if (dbManager.tribeInfo.coin < cost)
                {
					yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(
                        dbManager.localeString("dialogs", "confirmDinoLevelingWithSoulgem"),
						soulgemCost, x => ok = x));

                    if (ok == 1)
                    {
                        resourcesType = 2;
                    }
                    else
                    {
                        continue;
                    }
                }
                
                // The server request is awaited before the dialog closes and the animation plays
                // with the pending expGain. Resources are deducted only after the animation.
                SystemDialog.showConnectingSplash();

                yield return StartCoroutine(dbManager.levelingDino(targetDinoInfo.id, tributeDinoIDs, resourcesType));
                
                cameraCtrl.hideFilter();

                dinoLevelingDialog.close();
                
                yield return StartCoroutine(animManager.dinoLevelingAnim.play(targetDinoInfo.id, tributeDinos,
                    dinoLevelingDialog.expGain));
                
                if (resourcesType == 1)
                {
                    dbManager.tribeInfo.coin -= cost;
                }
                else
                {
                    dbManager.tribeInfo.soulGem -= soulgemCost;
					// Restores the filter hidden before the animation so the store-event UI
					// appears over it.
					cameraCtrl.showFilter(-5f);
                    yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, soulgemCost));
                }

                // Tribal experience grows by eventExp[6] for each tribute. For example, 3 tributes
                // with eventExp[6] = 10 give 30.
                dbManager.tribeInfo.tribalExp += dbManager.eventExp[6] * tributeDinoIDs.Length;
                
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderCraftDino, 1);

                // The stored entry is located by reference and replaced with the result of
                // gainExp, and then soul levels are added. The zoo's Dino is found by ID, so the
                // target is expected to be housed in a zoo.
                int d = dbManager.tribeInfo.dinos.FindIndex(x => x == targetDinoInfo);
                
                dbManager.tribeInfo.dinos[d] = Dino.gainExp(targetDinoInfo, 
                    dbManager.dinoSettings[targetDinoInfo.staticDataID], dbManager, dinoLevelingDialog.expGain);
                
                dbManager.tribeInfo.dinos[d].soulLevel += dinoLevelingDialog.soulLvGain;

                Dino targetDino = tribalManager.zooManager.zoos.Find(x =>
                    x.dino != null && x.dino.id == targetDinoInfo.id).dino;
                
                targetDino.updateDynamicData(dbManager.tribeInfo.dinos[d]);

                // Tributes are removed from the tribe list and their zoos are vacated.
                for (int i = 0; i < tributeDinos.Length; i++)
                {
                    dbManager.tribeInfo.dinos.Remove(tributeDinos[i]);
                }

                for (int i = 0; i < tributeZoos.Count; i++)
                {
                    tributeZoos[i].removeDino();
                }

                // Replaces the stack top with a leveling entry that holds the refreshed info and
                // an empty tribute list. The dialog is then reopened in place and the loop
                // continues.
                tributeDinoIDs = new int[0];

                targetDinoInfo = targetDino.dynamicData;

                dbManager.missionCenter.updateMissionProgress();

				cameraCtrl.showFilter(-5f);
                windowManager.popLastDialog();

                windowManager.Add("dinoDialogs", DinoDialogEntry.leveling,
                    targetDinoInfo, tributeDinoIDs);

                dinoLevelingDialog.open(true, targetDinoInfo, tributeDinoIDs);
            }
            else if (back.isOn()) { back.turnOn(); break; }
            else if (exit.isOn()) { exit.turnOn(); break; }

            yield return null;
        }

        dinoLevelingDialog.close();

        endControlFlow();
    }

    public CoroutineUtility.Trigger confirmLeveling = new CoroutineUtility.Trigger();

    #region selectTributeDialogFlowControl

    /// <summary>
    /// Does not call startControlFlow itself. It opens the dino list entry through windowManager,
    /// with a filter that excludes locked dinos and the leveling target, then pops one stack entry
    /// right away.
    /// </summary>
    private IEnumerator selectTributeDialogFlowControl(DinoDynamicInfoObject targetDino, int[] selectedDinoIDs)
    {
        DinoFilter dinoFilter = new DinoFilter(new DinoFilterType[] { DinoFilterType.notLocked });

        dinoFilter.tabuIDs.Add(targetDino.id);

        windowManager.open("dinoDialogs", DinoDialogEntry.dinoList,
            DinoListDialog.DinoListDialogAction.select5, dinoFilter, dbManager.localeString("dialogs", "dinoList", "selectDino"),
            selectedDinoIDs);

        windowManager.popLastDialog();

        // Waits until the list dialog reports a result other than -1.
        while (true)
        {
            if (dinoListDialog.result != -1) break;

            yield return null;
        }

        // When the result is 1, two stack entries are popped and leveling is reopened with the
        // fresh selection. For other results, nothing is reopened here.
        if (dinoListDialog.result == 1)
        {
            windowManager.popLastDialog();
            windowManager.popLastDialog();

            int[] newestSelectedDino = dinoListDialog.selectedDino.ToArray();

            windowManager.open("dinoDialogs", DinoDialogEntry.leveling,
                targetDino, newestSelectedDino);
        }
    }

    #endregion

    #endregion
    
    #region runeEdistDialogFlowControl

    public CoroutineUtility.Trigger gotoShop = new CoroutineUtility.Trigger();
    
    /// <summary>
    /// Only offers navigation. gotoShop pushes the cash store and turns on next so endControlFlow
    /// opens it.
    /// </summary>
    private IEnumerator runeEditDialogFlowControl(Dino targetDino)
    {
        gotoShop.reset();

        startControlFlow();

        runeEditDialog.open(windowManager.animationTrigger.isOn(), targetDino);

        while (true)
        {
            if (gotoShop.isOn())
            {
                windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);

                next.turnOn();
                
                break;
            }
            else if (back.isOn()) { back.turnOn(); break; }
            else if (exit.isOn()) { exit.turnOn(); break; }
            
            yield return null;
        }
        
        runeEditDialog.close();
        
        endControlFlow();
    }
    
    #endregion

    #region dinoEvoluteDialogFlowControl
    
    public CoroutineUtility.Trigger confirmEvolute = new CoroutineUtility.Trigger();
    
    /// <summary>
    /// After the evolution request is awaited, the book entry for evoID is set, the animation
    /// plays, and then relics are consumed locally.
    /// </summary>
    private IEnumerator dinoEvoluteDialogFlowControl(Zoo target)
    {
        confirmEvolute.reset();
        
        startControlFlow();

        dinoEvoluteDialog.open(windowManager.animationTrigger.isOn(), target.dino);
        
        while (true)
        {
            if (confirmEvolute.isOn())
            {
                SystemDialog.showConnectingSplash();

                yield return StartCoroutine(dbManager.evolutionDino(target.dino.id));
				// add book here
				dbManager.dinoBookList [target.dino.evoID] = true;

                cameraCtrl.hideFilter();
                
                dinoEvoluteDialog.close();
                
                yield return StartCoroutine(animManager.dinoEvolutingAnim.play(target.dino.id));
                
                // The requirements are indexed by the dino's starLevel. Relic slot i maps to
                // backpack item type i + 11, so slot 0 is type 11 and slot 4 is type 15. An item
                // whose amount drops to zero or below is removed.
                DinoEvoluteRequirement requirements = dbManager.dinoEvoluteRequirements[target.dino.starLevel];

                for (int i = 0; i < 5; i++)
                {
                    if (requirements.relics[i] > 0)
                    {
                        ItemInfoObject item = dbManager.tribeInfo.backpack.Find(x =>
                            x.type == ((int)i + 11));
                        item.amount -= requirements.relics[i];
                        
                        if (item.amount <= 0)
                        {
                            dbManager.tribeInfo.backpack.Remove(item);
                        }
                    }
                }

                tribalManager.gainExp(DatabaseManager.EventType.evoluteDino);
                
                DinoDynamicInfoObject dio = dbManager.tribeInfo.dinos.Find(x =>
                    x.id == target.dino.id);

                // Leaves the evolved dino's stored info at hp 1 with zero healing speed.
                dio.hp = 1f;
                dio.healingSpeed = 0f;

                // Turns back on so endControlFlow drops this entry and reopens the previous
                // dialog.
                back.turnOn();
                
                break;
            }
            else if (back.isOn()) { back.turnOn(); break; }
            else if (exit.isOn()) { exit.turnOn(); break; }

            yield return null;
        }

        dinoEvoluteDialog.close();

        endControlFlow();
    }
    
    #endregion
    
    #region dinoGrowingDialogFlowControl

    public CoroutineUtility.Trigger confirmGrowing = new CoroutineUtility.Trigger();

    private IEnumerator dinoGrowingDialogFlowControl(Zoo target)
    {
        startControlFlow();

        dinoGrowingDialog.open(windowManager.animationTrigger.isOn(), target.dino);
        
        while (true)
        {
            if (confirmGrowing.isOn())
            {
                // Derives the consumed item type. For example, level 15 with dinoZooType 2 gives
                // ceil(1.5) = 2, so the item is 500 + 10 + 2 = 512. Level 10 gives a threshold of
                // 1.
                int levelThres = Mathf.CeilToInt(target.dino.level / 10f);
                
                int requiredItemID = 500 + (target.dino.dinoZooType - 1) * 10 + levelThres;
                
                ItemInfoObject item = dbManager.tribeInfo.backpack.Find(x => x.type == requiredItemID);

                SystemDialog.showConnectingSplash();
                
                // The growing request is started without being awaited. The animation receives the
                // item type, and after it finishes the item count drops by one, the level rises by
                // one and exp resets to 0.
                StartCoroutine(dbManager.growingDino(target.dino.id));

                cameraCtrl.hideFilter();
                
                dinoGrowingDialog.close();

                yield return StartCoroutine(animManager.dinoGrowingAnim.play(target.dino.id, item.type));
                
                item.amount--;

                target.dino.level++;

                target.dino.exp = 0;

                back.turnOn();

                break;
            }
            else if (back.isOn()) { back.turnOn(); break; }
            else if (exit.isOn()) { exit.turnOn(); break; }

            yield return null;
        }

        // Runs on every way out of the loop.
        dinoGrowingDialog.close();

        endControlFlow();
    }

    #endregion
}
