/*
 * Opens and drives the modal dialogs for tribe buildings: a totem, houses and towers, empty plots,
 * zoos, the evolution workshop, the mailbox, the watchtower and a zoomed dino view. open() checks
 * the runtime type of its first argument and starts one coroutine for it. Most of these coroutines
 * move the camera, call startControlFlow, show a dialog that is created on first use, and then
 * poll the public Trigger fields once per frame until a branch breaks out. On leaving,
 * endControlFlow reads next and back to decide whether the WindowManager reopens the last stacked
 * dialog, pops one first, or clears the stack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



/// <summary>
/// The Trigger fields and flowControlInAction are shared by every flow. Only one flow that calls
/// startControlFlow can be active, because open refuses new requests while that flag is set.
/// </summary>
public class HouseDialogs : MonoBehaviour, IDialogEntries
{
    /// <summary>
    /// This dialog is not created lazily like the others. initialize calls its initialize, so it
    /// must already be assigned when initialize runs.
    /// </summary>
    public TotemEditDialog totemEditDlg;
    /// <summary>
    /// Backing fields for the dialog properties below. Each one stays null until its property is
    /// first read, and that read instantiates the prefab.
    /// </summary>
    private HouseEditDialog _houseEditDlg;
    private TowerEditDialog _towerEditDlg;
    private ChooseBuildingDialog _chooseBuildingDlg;
    private ZooEditDialog _zooEditDlg;
    private EvoWorkshopDialog _evoWorkshopDlg;
    private MailboxDialog _mailboxDlg;
    private WatchtowerDialog _watchtowerDialog;
    private HouseMoveDialog _houseMoveDlg;
    private DinoZoominDialog _dinoZoominDlg;
    private SelectExploreModeDialog _selectExploreModeDialog;
    private UpgradeComfirmDialog _upgradeComfirmDlg;
    private ReadMailDialog _readMailDialog;
    private ExploreRewardsDialog _exploreRewardsDialog;
    private GameIllustrationDialog _gameIllustrationDialog;
	/// <summary>
	/// Shown with a number picked by the opened building and hidden while an overlay dialog or
	/// animation takes the screen. The totem passes 0, the post office 99, the watchtower 97, a zoo
	/// its positionID, and a house its positionID plus 100. initialize must run first, because it
	/// calls this bar's initialize.
	/// </summary>
	public HouseNaviBar houseNaviBar;

    /// <summary>
    /// These references are filled only by initialize. Every flow dereferences them, so initialize
    /// has to run before the first open call.
    /// </summary>
    private DatabaseManager dbManager;
    private Mailbox mailbox;
    private TribalManager tribalManager;
    private HouseManager houseManager;
    private SLGHouseManager slgHouseManager;
    private SLGpeopleManager slgPeopleManager;
    private WindowManager windowManager;
    private CameraControl cameraCtrl;
    private AnimationManager animManager;

    /// <summary>
    /// Set by startControlFlow and cleared by endControlFlow. The speed-up and dino-placement flows
    /// never touch it, so open still accepts requests while those run.
    /// </summary>
    private bool flowControlInAction;
    /// <summary>
    /// These public fields are read by the totem flow when purchaseGacha fires. The flow resets
    /// both to -1 at its start. The local variables named resourceType in the other flows shadow
    /// this field and never change it.
    /// </summary>
    public int resourceType;
    public int resourceAmount;
    /// <summary>
    /// Written by startMovingPeople. The house-edit flow's movePeople branch later reads it to
    /// insert a house dialog entry into the window stack.
    /// </summary>
    public House moveHouseTarget;

    /// <summary>
    /// The flows poll these triggers once per frame. They are public, so code outside the class can
    /// turn them on. exit is also wired to taps on this object's full-screen collider in
    /// initialize.
    /// </summary>
    public CoroutineUtility.Trigger upgrade = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger next = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger back = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger exit = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger illustrate = new CoroutineUtility.Trigger();

    public CoroutineUtility.Trigger purchaseGacha = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger gotoShop = new CoroutineUtility.Trigger();

    public CoroutineUtility.Trigger moveHouse = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger moveHouseDone = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger movePeople = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger movePeopleDone = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger changeSkin = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger sellHouse = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger buy = new CoroutineUtility.Trigger();

    public CoroutineUtility.Trigger zoomIn = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger lockDino = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger leveling = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger growing = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger evolute = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger salvage = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger runeEdit = new CoroutineUtility.Trigger();

    public CoroutineUtility.Trigger produceEvoItem = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger upgradeRune = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger backpack = new CoroutineUtility.Trigger();

    public CoroutineUtility.Trigger readMail = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger startExplore = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger endExplore = new CoroutineUtility.Trigger();
    public CoroutineUtility.Trigger speedupExplore = new CoroutineUtility.Trigger();

    /// <summary>
    /// Loads the prefab from Resources and instantiates it. It then parents the clone under this
    /// object, applies the local offset, and runs the dialog's own initialize before handing it
    /// back. Callers downcast the result with `as`, which yields null if the prefab's UIDialog
    /// component is not of the requested type.
    /// </summary>
    private UIDialog createDialog(string path, Vector3 localPosition)
    {
        UIDialog dialog = ((Transform)GameObject.Instantiate(Resources.Load<Transform>(path))).GetComponent<UIDialog>();
        dialog.transform.parent = this.transform;
        dialog.transform.localPosition = localPosition;
        dialog.initialize();
        return dialog;
    }

    public HouseEditDialog houseEditDlg
    {
        get
        {
            // Unity's overloaded == also treats a destroyed object as null. So the dialog is
            // rebuilt on the next read if it was destroyed, and is otherwise reused across
            // openings.
            if (_houseEditDlg == null)
            {
                _houseEditDlg = createDialog("UI/HouseDialog/HouseEditDialog", new Vector3(0, -0.2f, -0.1f)) as HouseEditDialog;
            }
            return _houseEditDlg;
        }
    }

    public TowerEditDialog towerEditDlg
    {
        get
        {
            if (_towerEditDlg == null)
            {
                _towerEditDlg = createDialog("UI/HouseDialog/TowerEditDialog", new Vector3(0, -0.2f, -0.1f)) as TowerEditDialog;
            }
            return _towerEditDlg;
        }
    }

    public ChooseBuildingDialog chooseBuildingDlg
    {
        get
        {
            if (_chooseBuildingDlg == null)
            {
                _chooseBuildingDlg = createDialog("UI/HouseDialog/ChooseBuildingDialog", new Vector3(0, -0.2f, -0.1f)) as ChooseBuildingDialog;
            }
            return _chooseBuildingDlg;
        }
    }

    public ZooEditDialog zooEditDlg
    {
        get
        {
            if (_zooEditDlg == null)
            {
                _zooEditDlg = createDialog("UI/HouseDialog/ZooEditDialog", new Vector3(0, -0.2f, -0.1f)) as ZooEditDialog;
            }
            return _zooEditDlg;
        }
    }

    public EvoWorkshopDialog evoWorkshopDlg
    {
        get
        {
            if (_evoWorkshopDlg == null)
            {
                _evoWorkshopDlg = createDialog("UI/HouseDialog/EvoWorkshopDialog", new Vector3(0, -0.2f, -0.1f)) as EvoWorkshopDialog;
            }
            return _evoWorkshopDlg;
        }
    }

    public MailboxDialog mailboxDlg
    {
        get
        {
            if (_mailboxDlg == null)
            {
                _mailboxDlg = createDialog("UI/HouseDialog/MailboxDialog", new Vector3(0, -0.2f, -0.1f)) as MailboxDialog;
            }
            return _mailboxDlg;
        }
    }

    public WatchtowerDialog watchtowerDialog
    {
        get
        {
            if (_watchtowerDialog == null)
            {
                _watchtowerDialog = createDialog("UI/HouseDialog/WatchtowerDialog", new Vector3(0f, -0.2f, -0.1f)) as WatchtowerDialog;
            }
            return _watchtowerDialog;
        }
    }

    public HouseMoveDialog houseMoveDlg
    {
        get
        {
            if (_houseMoveDlg == null)
            {
                // This one is built by hand rather than through createDialog. It fetches the
                // HouseMoveDialog component directly and sits at y 0 instead of the -0.2 used by
                // the edit dialogs.
                _houseMoveDlg = ((Transform)(GameObject.Instantiate(Resources.Load<Transform>("UI/HouseDialog/HouseMoveDialog")))).GetComponent<HouseMoveDialog>();
                _houseMoveDlg.transform.parent = this.transform;
                _houseMoveDlg.transform.localPosition = new Vector3(0f, 0f, -0.1f); ;
                _houseMoveDlg.initialize();
            }
            return _houseMoveDlg;
        }
    }

    public DinoZoominDialog dinoZoominDlg
    {
        get
        {
            if (_dinoZoominDlg == null)
            {
                // The two-argument Vector3 constructor leaves z at 0, unlike the -0.1 depth used
                // for the edit dialogs.
                _dinoZoominDlg = createDialog("UI/HouseDialog/DinoZoominDialog", new Vector3(0, -0.3f)) as DinoZoominDialog;
            }
            return _dinoZoominDlg;
        }
    }

    public SelectExploreModeDialog selectExploreModeDialog
    {
        get
        {
            if (_selectExploreModeDialog == null)
            {
                // This and the confirmation, mail-reading, rewards and illustration dialogs use
                // deeper z offsets (-1.1 to -2). Unlike the -0.1 edit dialogs, they open on top of
                // an edit dialog that is already showing. While they are up, the flows move the
                // camera filter from -5 to -6.
                _selectExploreModeDialog = createDialog("UI/HouseDialog/SelectExploreModeDialog", new Vector3(0, -0.2f, -1.4f)) as SelectExploreModeDialog;
            }
            return _selectExploreModeDialog;
        }
    }

    public UpgradeComfirmDialog upgradeComfirmDlg
    {
        get
        {
            if (_upgradeComfirmDlg == null)
            {
                _upgradeComfirmDlg = createDialog("UI/HouseDialog/UpgradeComfirmDialog", new Vector3(0, -0.2f, -1.4f)) as UpgradeComfirmDialog;
            }
            return _upgradeComfirmDlg;
        }
    }

    public ReadMailDialog readMailDialog
    {
        get
        {
            if (_readMailDialog == null)
            {
                _readMailDialog = createDialog("UI/HouseDialog/ReadMailDialog", new Vector3(0, -0.2f, -1.1f)) as ReadMailDialog;
            }
            return _readMailDialog;
        }
    }

    public ExploreRewardsDialog exploreRewardsDialog
    {
        get
        {
            if (_exploreRewardsDialog == null)
            {
                _exploreRewardsDialog = createDialog("UI/HouseDialog/ExploreRewardsDialog", new Vector3(0, -0.2f, -1.4f)) as ExploreRewardsDialog;
            }
            return _exploreRewardsDialog;
        }
    }

    public GameIllustrationDialog gameIllustrationDialog
    {
        get
        {
            if (_gameIllustrationDialog == null)
            {
                _gameIllustrationDialog = createDialog("UI/HouseDialog/GameIllustrationDialog", new Vector3(0, -0.2f, -2f)) as GameIllustrationDialog;
            }
            return _gameIllustrationDialog;
        }
    }

    /// <summary>
    /// This property has a private setter and is assigned once in initialize. startControlFlow and
    /// endControlFlow enable and disable it, and the move branches switch it off so that taps
    /// during a move do not fire exit.
    /// </summary>
    public Collider2D collider2D
    {
        get;
        private set;
    }

    /// <summary>
    /// GameObject.Find returns null when no object has that name. The scene must therefore contain
    /// objects named "Managers" and "AnimationLayer", or the component lookups here throw.
    /// </summary>
    public void initialize()
    {
        GameObject managers = GameObject.Find("Managers");
        tribalManager = managers.GetComponent<TribalManager>();
        houseManager = tribalManager.houseManager;
        slgHouseManager = tribalManager.GetComponent<SLGHouseManager>();
        slgPeopleManager = tribalManager.GetComponent<SLGpeopleManager>();
        dbManager = DatabaseManager.getRuntime();
        mailbox = dbManager.GetComponent<Mailbox>();
        windowManager = WindowManager.getRuntime();
        cameraCtrl = CameraControl.getRuntime();
        animManager = GameObject.Find("AnimationLayer").GetComponent<AnimationManager>();

        // The box collider is stretched to full screen but stays disabled until a flow begins.
        // This lets a tap anywhere outside a dialog close it only while a dialog is up.
        UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());
        collider2D = GetComponent<Collider2D>();
        collider2D.enabled = false;

        UIEventListener eventListener = GetComponent<UIEventListener>();
        // Both a tap and the end of a press turn on exit. Any flow that is polling exit then
        // breaks out with neither next nor back set, and endControlFlow clears the window stack.
        eventListener.OnTapDelegateList += exit.turnOn;
        eventListener.OnPressEndDelegateList += exit.turnOn;

        // The two inspector-assigned parts are initialized last, after tribalManager and
        // windowManager exist, because the navigation bar receives both.
        totemEditDlg.initialize();
        houseNaviBar.initialize(tribalManager, windowManager);
    }

    /// <summary>
    /// Routes by the runtime type of param[0], with extra arguments depending on that type. A Totem
    /// may carry a page index in param[1]. A PostOffice requires param[1] to be a boxed long,
    /// because unboxing any other type throws InvalidCastException. Each started coroutine runs on
    /// its own; open returns at once.
    /// </summary>
    public void open(params object[] param)
    {
        // A request that arrives while a flow is active is dropped, not queued.
        if (flowControlInAction)
        {
            return;
        }

        // PostOffice and Watchtower are tested before the general House branch. An object that
        // matches one of them therefore goes to its own flow, not to the house switch.
        if (param[0] is Totem)
        {
            if (param.Length > 1)
            {
                // The page index is unboxed as Int32 and then cast to the TotemPages enum. With no
                // second argument, the flow opens on the gacha page.
                StartCoroutine(totemEditDialogFlowControl(param[0] as Totem, (TotemEditDialog.TotemPages)((Int32)param[1])));
            }
            else
            {
                StartCoroutine(totemEditDialogFlowControl(param[0] as Totem, TotemEditDialog.TotemPages.gacha));
            }
            houseNaviBar.show(0);
        }
        else if (param[0] is PostOffice)
        {
            StartCoroutine(mailboxDialogFlowControl(param[0] as PostOffice, (long)param[1]));
            houseNaviBar.show(99);
        }
        else if (param[0] is Watchtower)
        {
            StartCoroutine(watchtowerDialogFlowControl(param[0] as Watchtower));
            houseNaviBar.show(97);
        }
        else if (param[0] is House)
        {
            House house = param[0] as House;
            // A house with profitType 6 takes the soul-gem speed-up prompt instead of an edit
            // dialog. That path neither shows the navigation bar nor calls startControlFlow.
            if (house.profitType == 6)
            {
                StartCoroutine(speedupBuildingDialogFlowControl(house));
            }
            else
            {
                // For example, a house with positionID 3 shows the bar with 103. House types not
                // listed in the switch show the bar but start no flow.
                houseNaviBar.show((param[0] as House).positionID + 100);
                switch ((DatabaseManager.HouseType)house.type)
                {
                    case DatabaseManager.HouseType.house:
                        StartCoroutine(houseEditDialogFlowControl(house));
                        break;
                    case DatabaseManager.HouseType.arrowTower:
                    case DatabaseManager.HouseType.eggTower:
                    case DatabaseManager.HouseType.wall:
                        StartCoroutine(towerEditDialogFlowControl(house));
                        break;
                    case DatabaseManager.HouseType.evoWorkshop:
                        StartCoroutine(evoWorkshopDialogFlowControl(house));
                        break;
                    case DatabaseManager.HouseType.space:
                        StartCoroutine(chooseBuildingDialogFlowControl(house));
                        break;
                    default:
                        break;
                }
            }
        }
        else if (param[0] is Zoo)
        {
            Zoo zoo = param[0] as Zoo;
            // The three zoo cases are checked in order. A zoo still under construction gets the
            // speed-up prompt. An occupied zoo gets the edit dialog. An empty one starts dino
            // selection, and only the occupied case shows the navigation bar.
            if (zoo.isBuilding)
            {
                StartCoroutine(speedupBuildingZooDialogFlowControl(zoo));
            }
            else
            {
                if (zoo.dino != null)
                {
                    StartCoroutine(zooEditDialogFlowControl(zoo));
                    houseNaviBar.show(zoo.positionID);
                }
                else
                {
                    StartCoroutine(placeDinoFlowControl(zoo));
                }
            }
        }
        else if (param[0] is DinoStaticInfoObject)
        {
            // The zoo flow's zoomIn branch stacks a houseDialogs entry whose argument is a
            // DinoStaticInfoObject, which is the type routed here.
            StartCoroutine(dinoZoominDialogFlowControl(param[0] as DinoStaticInfoObject));
        }
    }

    /// <summary>
    /// Clearing the four common triggers first stops a press left over from an earlier dialog from
    /// ending or redirecting the new one. Each flow resets its own specific triggers before it gets
    /// here.
    /// </summary>
    private void startControlFlow()
    {
        next.reset();
        back.reset();
        exit.reset();
        illustrate.reset();
        flowControlInAction = true;
        // Enabling the full-screen collider is what makes a tap outside the dialog turn on exit.
        collider2D.enabled = true;
        windowManager.naviBars.hide();
        cameraCtrl.showFilter(-5f);
    }

    /// <summary>
    /// Undoes startControlFlow and then settles the window stack. next means the flow has just
    /// added a dialog entry, and openLastDialog opens it. back drops the current entry and reopens
    /// the previous one. Anything else, such as exit or the end of a successful purchase, empties
    /// the stack.
    /// </summary>
    private void endControlFlow()
    {
        flowControlInAction = false;
        collider2D.enabled = false ;
        cameraCtrl.hideFilter();
        windowManager.naviBars.show ();
		houseNaviBar.hide();
        // next is checked before back. A flow that somehow set both would therefore open the
        // newest entry without popping.
        if (next.isOn())
        {
            windowManager.openLastDialog();
        }
        else if (back.isOn())
        {
            windowManager.popLastDialog();
            windowManager.openLastDialog();
        }
        else
        {
            windowManager.clearStack();
        }
    }

    #region main dialog flow

    /// <summary>
    /// The gacha page is also used when open is called with only a totem.
    /// </summary>
    private IEnumerator totemEditDialogFlowControl(Totem target, TotemEditDialog.TotemPages defaultPage = TotemEditDialog.TotemPages.gacha)
    {
        // Both purchase fields start at -1, so a purchase that fires before anything sets them
        // matches none of the soul-gem, summon-point or friendly-point checks below.
        resourceType = -1;
        resourceAmount = -1;
        purchaseGacha.reset();
        gotoShop.reset();

        // The camera is aimed one unit to the right of the building. The flow waits out the
        // returned travel time before opening the dialog, and skips the wait when the time is zero
        // or negative.
        float eta = cameraCtrl.moveTo((Vector2)target.transform.position + Vector2.right, false);
        if (eta > 0)
        {
            yield return new WaitForSeconds(eta);
        }
        startControlFlow();

        totemEditDlg.open(windowManager.animationTrigger.isOn(), target, defaultPage);

        while (true)
        {
            // The checks run in a fixed order, and the first match shows its prompt and continues
            // the loop. Resource shortfalls for type 2 (soul gems), 3 (summon points) and 4
            // (friendly points) come first, then dino-space limits. For example, with 100 dinos
            // and dinoLimit 100: if dinoLimit has reached dinoSpaceUpperLimit, only a message is
            // shown. Otherwise, with enough soul gems, buying more space is offered; without them,
            // the store is offered.
            if (purchaseGacha.isOn())
            {
                TribalInfoObject tribe = tribalManager.tribe;
                int ok = -1;
                // A reply of 1 from the yes/no dialog is treated as yes. Here it turns on
                // gotoShop, which the loop handles on a later pass.
                if (resourceType == 2 && tribe.soulGem < resourceAmount)
                {
                    yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughSoulGem"), resourceAmount, tribe.soulGem), r => ok = r));
                    if (ok == 1)
                    {
                        gotoShop.turnOn();
                        AnalyticsManager.gachaEvent ("notEnoughSoulGem", "OK");
                    }
                    else
                    {
                        AnalyticsManager.gachaEvent ("notEnoughSoulGem", "NO");
                    }
                    continue;
                }
                else if (resourceType == 3 && tribe.summonPoint < resourceAmount)
                {
                    yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "notEnoughSP"), string.Empty));
                    continue;
                }
                else if (resourceType == 4 && tribe.friendlyPoint < resourceAmount)
                {
                    yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "notEnoughFP"), string.Empty));
                    continue;
                }
                else if (tribe.dinos.Count >= tribe.dinoLimit && tribe.dinoLimit >= dbManager.dinoSpaceUpperLimit)
                {
                    // This branch is reached only when the resource checks passed and the dino
                    // count has reached the limit, and the limit itself can grow no further.
                    yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "dinoSpaceFullWhenPurchaseGacha"), string.Empty));
                    continue;
                }
                else if (tribe.dinos.Count >= tribe.dinoLimit && tribe.soulGem >= dbManager.dinoSpaceCost)
                {
                    // For example, if dinoSpaceCost is 50 and dinoSpaceGrowthAmount is 5, the
                    // prompt offers 5 more slots for 50 soul gems. On yes, the local tribeInfo is
                    // patched only after the server call finishes.
                    yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "confirmPurchaseDinoSpaceWhenPurchaseGacha"), dbManager.dinoSpaceCost, dbManager.dinoSpaceGrowthAmount), r => ok = r));
                    if (ok == 1)
                    {
                        SystemDialog.showConnectingSplash();
                        AnalyticsManager.gachaEvent ("buyDinoSpace", "OK");
                        yield return StartCoroutine(dbManager.addDinoLimit());
                        SystemDialog.hideConnectingSplash();
                        // The server coroutine is awaited before these local copies are changed,
                        // so the displayed balances follow the database update rather than lead
                        // it.
                        dbManager.tribeInfo.soulGem -= dbManager.dinoSpaceCost;
                        dbManager.tribeInfo.dinoLimit += dbManager.dinoSpaceGrowthAmount;
                        yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "shop", "buyDinoPackageSucceeded"), string.Empty));
                        yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, dbManager.dinoSpaceCost));
                    }
                    else
                    {
                        AnalyticsManager.gachaEvent ("buyDinoSpace", "NO");
                    }
                    continue;
                }
                else if (tribe.dinos.Count >= tribe.dinoLimit && tribe.soulGem < dbManager.dinoSpaceCost)
                {
                    // The tribe is full and cannot afford more space. The only offer is a trip to
                    // the store, handled through gotoShop on the next pass.
                    yield return StartCoroutine(SystemDialog.yesNoDialog(dbManager.localeString("dialogs", "confirmGotoStoreWhenDinoSpaceFullWhilePurchaseGacha"), r => ok = r));
                    if (ok == 1)
                    {
                        AnalyticsManager.gachaEvent ("goShopWhenSpaceFull", "OK");
                        gotoShop.turnOn();
                    }
                    else
                    {
                        AnalyticsManager.gachaEvent ("goShopWhenSpaceFull", "NO");
                    }
                    continue;
                }
                else
                {
                    // This is the purchase path, reached when every check above passed. The splash
                    // is shown and one frame is yielded so it can appear before the blocking
                    // server call starts.
                    SystemDialog.showConnectingSplash();

                    yield return null; //wait a frame for spliash to redner

                    DinoDynamicInfoObject[] dinoArray = null;
                    // The created dinos arrive through the callback. dinoArray is read right after
                    // the coroutine finishes, so createDino must invoke the callback before it
                    // completes.
                    yield return StartCoroutine(dbManager.createDino(resourceType, resourceAmount , (DinoDynamicInfoObject[] x) =>
                    {
                        dinoArray = x;
                    }));

                    //cons appropriate resource
                    List<DinoDynamicInfoObject> dinoList = new List<DinoDynamicInfoObject>();
                    // A separate list is passed to the animation so that the tribe's own dino list
                    // is extended only after the reel has played.
                    dinoList.AddRange(dinoArray);
                    // The resource spent is deducted locally according to resourceType. Only
                    // soul-gem purchases advance gachaCounter and the purchaseGacha mission.
                    if (resourceType == 2)
                    {
                        dbManager.tribeInfo.soulGem -= resourceAmount;
                        dbManager.tribeInfo.gachaCounter += dinoArray.Length;
                        // The counter is reduced by 30 once it reaches 30, and only once per
                        // purchase. For example, 28 plus a 10-dino pull gives 38, which becomes 8.
                        if (dbManager.tribeInfo.gachaCounter >= 30)
                        {
                            dbManager.tribeInfo.gachaCounter -= 30;
                        }

                        dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.purchaseGacha, dinoArray.Length);
                    }
                    else if (resourceType == 3)
                    {
                        dbManager.tribeInfo.summonPoint -= resourceAmount;
                    }
                    else if (resourceType == 4)
                    {
                        dbManager.tribeInfo.friendlyPoint -= resourceAmount;
                    }
                    dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderExecutedGacha, 1);

                    //pass result to gachaReel
                    cameraCtrl.hideFilter();
                    // The filter, navigation bar and totem dialog are all hidden while the
                    // gachapon animation plays, and restored in reverse afterwards.
                    houseNaviBar.hide();
                    totemEditDlg.hide();
                    yield return StartCoroutine(animManager.gachaponAnim.play(resourceType , dinoList));

                    cameraCtrl.showFilter(-5f);
					houseNaviBar.show(0);
                    totemEditDlg.show();

                    // The new dinos join the tribe here, after the animation. The store-event
                    // update applies only to soul-gem spending.
                    dbManager.tribeInfo.dinos.AddRange(dinoArray);
                    if (resourceType == 2)
                    {
                        yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, resourceAmount));
                    }

                    for (int i = 0; i < dinoArray.Length; i++)
                    {
                        // Any pulled dino whose static settings have a starLevel of 5 or more is
                        // announced in chat, passing its static data ID as text.
                        if (dbManager.dinoSettings[dinoArray[i].staticDataID].starLevel >= 5)
                        {
                            dbManager.chatRoom.sendMessage(ChatTemplate.Type.IgotAdino, new string[] { dinoArray[i].staticDataID.ToString() });
                        }
                    }
                }
            }
            else if (gotoShop.isOn())
            {
                // Stacking the store entry and setting next makes endControlFlow open the store as
                // the next dialog.
                windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                next.turnOn();
                break;
            }
            else if (illustrate.isOn())
            {
                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();
                yield return StartCoroutine(gameIllustrationDialog.open("totem"));
                houseNaviBar.show(0);
                cameraCtrl.showFilter(-5f);
            }
            else if (back.isOn())
            {
                // back is set again before leaving, so that endControlFlow's back.isOn() test
                // selects the pop-and-reopen path.
                back.turnOn();
                break;
            } 
            else if (exit.isOn())
            {
                break;
            } 
            yield return null;
        }

        // Every exit from the loop goes through here, so the dialog is always closed before the
        // window stack is settled.
        totemEditDlg.close();
        endControlFlow();
    }

    /// <summary>
    /// This flow never calls startControlFlow or endControlFlow. It must therefore manage the
    /// window stack itself: it either opens the store directly or clears the stack on every path.
    /// </summary>
    private IEnumerator speedupBuildingDialogFlowControl(House target)
    {
        float eta = cameraCtrl.moveTo((Vector2)target.transform.position + Vector2.right, false);
        if (eta > 0)
        {
            yield return new WaitForSeconds(eta);
        }

        int requiredSoulGem = slgHouseManager.getSpeedupBuildingCost(target);
        int result = -1;
        // Shortage is checked strictly: a cost equal to the balance passes. A yes opens the store
        // immediately, because no endControlFlow will run to act on next.
        if (requiredSoulGem > dbManager.tribeInfo.soulGem)
        {
            yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughSoulGem"), requiredSoulGem, dbManager.tribeInfo.soulGem), r => result = r));
            if (result == 1)
            {
                windowManager.open("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
            }
            else
            {
                windowManager.clearStack();
            }
        }
        else
        {
            yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmSpeedupBuilding"), requiredSoulGem, r => result = r));
            if (result == 1)
            {
                // The speed-up works on the SLGHouse child named "SLGHouse(Clone)" under the
                // house. The store event is updated only after that coroutine finishes.
                yield return StartCoroutine(slgHouseManager.speedUpBuilding(target.transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>()));
                yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, requiredSoulGem));
            }
            windowManager.clearStack();
        }
    }

    /// <summary>
    /// This flow handles upgrading, moving the house, moving its residents, buying skins and
    /// viewing the illustration. The house-replacing branches swap target for the object the
    /// manager returns, so later branches act on the current instance.
    /// </summary>
    private IEnumerator houseEditDialogFlowControl(House target)
    {
        upgrade.reset();
        moveHouse.reset();
        movePeople.reset();
        changeSkin.reset();

        float eta = cameraCtrl.moveTo((Vector2)target.transform.position + Vector2.right, false);
        if (eta > 0)
        {
            yield return new WaitForSeconds(eta);
        }
        startControlFlow();

        houseEditDlg.open(windowManager.animationTrigger.isOn(), target);

        while (true)
        {
            if (upgrade.isOn())
            {
                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();
                // The edit page writes its pending data back before the confirmation dialog opens,
                // so the dialog works from current values.
                houseEditDlg.houseEditPage.dataWriteback();
                int result = -1;
                // The local resourceType starts at 1 (coins) and becomes 2 only when the player
                // agrees to pay the soul-gem equivalent.
                int resourceType = 1;
                yield return StartCoroutine(upgradeComfirmDlg.open(target, x => result = x));
                cameraCtrl.hideFilter();
                if (result == 1)
                {
                    // The cost is the next level's upRequireResource, and getSoulgemCost turns it
                    // into a soul-gem price. For example, a house at level 3 reads
                    // houseSettings[type][4].
                    int cost = dbManager.houseSettings[target.type][target.level + 1].upRequireResource;
                    int soulgemCost = dbManager.getSoulgemCost(cost);

                    // There are three cases. If both currencies are short, the store is offered.
                    // If only coins are short, paying in soul gems is offered. Otherwise the
                    // upgrade goes ahead with coins and no further prompt.
                    if (dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < soulgemCost)
                    {
                        yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"), soulgemCost, dbManager.tribeInfo.soulGem), x => result = x));
                        if (result == 1)
                        {
                            windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                            next.turnOn();
                            break;
                        }
                        else
                        {
                            cameraCtrl.showFilter(-5f);
							houseNaviBar.show(target.positionID + 100);
                            continue;
                        }
                    }
                    else if (dbManager.tribeInfo.coin < cost)
                    {
                        yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmUpgradeHouseWithSoulgem"),
                                                                                            soulgemCost, x => result = x));
                        if (result == 1)
                        {
                            resourceType = 2;
                        }
                        else
                        {
                            cameraCtrl.showFilter(-5f);
							houseNaviBar.show(target.positionID + 100);
                            continue;
                        }
                    }

                    // upgradeHouse returns a new House. The stale reference is replaced before the
                    // animation, because the animation and every later lookup use the new object.
                    House newHouse = slgHouseManager.upgradeHouse(target.transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>(), resourceType);
                    target = newHouse;
                    // Camera input is locked while the upgrade animation plays and unlocked as
                    // soon as it ends.
                    cameraCtrl.mouseLock = true;
                    houseEditDlg.close();
                    yield return StartCoroutine(target.transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>().upgradeAnimation());
                    cameraCtrl.mouseLock = false;

                    // The stacked entry for the old house is replaced with one for the upgraded
                    // house. A later back or reopen then refers to the new object.
                    windowManager.popLastDialog();
                    windowManager.Add("houseDialogs", target);
                    houseEditDlg.open (true , target);

                    if (resourceType == 2)
                    {
                        cameraCtrl.showFilter(-5f);
                        yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, soulgemCost));
                    }

                    tribalManager.gainExp(DatabaseManager.EventType.upgradeHouse);
                }

                cameraCtrl.showFilter(-5f);
                houseNaviBar.show(target.positionID + 100);
            }
            else if (moveHouse.isOn())
            {
                // The edit UI, the harvest and people-count overlays, and the villagers are all
                // hidden, and the full-screen collider is disabled. The move dialog can then take
                // taps without firing exit.
                cameraCtrl.hideFilter();
                this.collider2D.enabled = false;
                houseEditDlg.close();
                houseNaviBar.hide();
                houseMoveDlg.open(target);
                slgHouseManager.hideHarvestUI();
                slgHouseManager.hidePeopleNumberBar();
                slgPeopleManager.hidePeopleInTribe();

                // The flow suspends until moveHouseDone is turned on, then restores everything in
                // reverse order.
                yield return StartCoroutine(moveHouseDone.wait());

                slgPeopleManager.showPeopleInTribe();
                slgHouseManager.showPeopleNumberBar();
                slgHouseManager.showHarvestUI();
                cameraCtrl.showFilter(-5f);
                // The camera follows the house to its new position. The travel time is ignored
                // here, so the dialog reopens without waiting.
                cameraCtrl.moveTo((Vector2)target.transform.position + Vector2.right, false);


                this.collider2D.enabled = true;
                houseEditDlg.open(false, target);
                houseNaviBar.show(target.positionID + 100);

            }
            else if (movePeople.isOn())
            {
                // Unlike a house move, this branch ends the flow. It waits for movePeopleDone,
                // then inserts a dialog entry for moveHouseTarget, which startMovingPeople set. It
                // sets back so that endControlFlow pops the current entry and reopens the last
                // one.
                cameraCtrl.hideFilter();
                this.collider2D.enabled = false;
                houseEditDlg.close();
                houseNaviBar.hide();
                slgHouseManager.hideHarvestUI();
                slgPeopleManager.hidePeopleInTribe();
                yield return StartCoroutine(movePeopleDone.wait());

                slgPeopleManager.showPeopleInTribe();
                slgHouseManager.showHarvestUI();

                windowManager.insert("houseDialogs", moveHouseTarget);
                back.turnOn();

                break;
            } 
            else if (changeSkin.isOn())
            {
                // The price comes from the skin entry currently active in the edit dialog.
                // resourceType 1 means coins, with a soul-gem fallback; any other value is paid
                // directly in soul gems.
                HouseSkinCost skin = houseEditDlg.activatedHouseSkinCost;

                int resourceType = skin.resourceType;
                int cost = skin.cost;

                int ok = -1;
                // Declining any of these prompts continues the loop. Nothing was hidden for this
                // branch, so nothing has to be restored.
                if (skin.resourceType == 1)
                {
                    int soulgemCost = dbManager.getSoulgemCost(cost);
                    if (dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < soulgemCost)
                    {
                        yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"),
                                                                                            soulgemCost, dbManager.tribeInfo.soulGem), x => ok = x));
                        if (ok == 1)
                        {
                            windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                            next.turnOn();
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else if (dbManager.tribeInfo.coin < cost)
                    {
                        // When coins are short but soul gems suffice, both the currency and the
                        // amount switch. cost becomes the converted soul-gem price, so the server
                        // call and the deduction below use that figure.
                        yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(string.Format(dbManager.localeString("dialogs", "confirmPurchaseHouseSkinWithSoulgem"),
                                                                                                         soulgemCost, dbManager.localeString("houseNames", "house", skin.id)), soulgemCost, x => ok = x));
                        if (ok == 1)
                        {
                            resourceType = 2;
                            cost = soulgemCost;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    // For non-coin skins the balance is compared directly against cost. There is
                    // no conversion step.
                    if (dbManager.tribeInfo.soulGem < cost)
                    {
                        yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughSoulGem"),
                                                                                            cost, dbManager.tribeInfo.soulGem), x => ok = x));
                        if (ok == 1)
                        {
                            windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                            next.turnOn();
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "confirmPurchaseHouseSkin"),
                                                                                            cost, dbManager.localeString("houseNames", "house", skin.id)), x => ok = x));
                        if (ok != 1)
                        {
                            continue;
                        }
                    }
                }

                // The server purchase is awaited first. Only then is the photo ID changed and the
                // house appearance rebuilt, and the returned House replaces target.
                SystemDialog.showConnectingSplash(0.1f);
                yield return StartCoroutine(dbManager.buyHousePhoto(target, skin.id, resourceType, cost));
                SystemDialog.hideConnectingSplash();

                target.photoID = skin.id;
                House newHouse = slgHouseManager.updateHouseAppearance(target.transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>());
                target = newHouse;

                houseEditDlg.updateHouse(newHouse);
                // The local deduction uses the same currency and amount that were sent to the
                // server. Only soul-gem purchases update the store event.
                if (resourceType == 1)
                {
                    dbManager.tribeInfo.coin -= cost;
                }
                else
                {
                    dbManager.tribeInfo.soulGem -= cost;
                    yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, cost ));
                }

                // The stacked entry is refreshed with the rebuilt house, in the same way as after
                // an upgrade.
                windowManager.popLastDialog();
                windowManager.Add("houseDialogs", target);
            }
            else if (illustrate.isOn())
            {
                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();
                yield return StartCoroutine(gameIllustrationDialog.open("house"));
                houseNaviBar.show(target.positionID + 100);
                cameraCtrl.showFilter(-5f);
            }
            else if (back.isOn())
            {
                back.turnOn();
                break;
            } 
            else if (exit.isOn())
            {
                break;
            } 
            yield return null;
        }

        houseEditDlg.close();
        endControlFlow();
    }

    /// <summary>
    /// Finds the house that holds this person and stores it for the house-edit flow. It then fires
    /// movePeople, which only has an effect while that flow is polling.
    /// </summary>
    public void startMovingPeople(People target)
    {
        House house = houseManager.getHouseByPeople(target.data.id);
        moveHouseTarget = house;
        movePeople.turnOn();
    }

    /// <summary>
    /// This flow mirrors the house flow's upgrade and move branches and adds selling. It resets
    /// only upgrade and moveHouse at its start.
    /// </summary>
    private IEnumerator towerEditDialogFlowControl(House target)
    {
        upgrade.reset();
        moveHouse.reset();

        float eta = cameraCtrl.moveTo((Vector2)target.transform.position + Vector2.right, false);
        if (eta > 0)
        {
            yield return new WaitForSeconds(eta);
        }
        startControlFlow();

        towerEditDlg.open(windowManager.animationTrigger.isOn(), target);

        while (true)
        {
            if (upgrade.isOn())
            {
                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();
                int result = -1;
                int resourceType = 1;
                yield return StartCoroutine(upgradeComfirmDlg.open(target, x => result = x));
                cameraCtrl.hideFilter();
                if (result == 1)
                {
                    int cost = dbManager.houseSettings[target.type][target.level + 1].upRequireResource;
                    int soulgemCost = dbManager.getSoulgemCost(cost);

                    if (dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < soulgemCost)
                    {
                        yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"), soulgemCost, dbManager.tribeInfo.soulGem), x => result = x));
                        if (result == 1)
                        {
                            windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                            next.turnOn();
                            break;
                        }
                        else
                        {
                            cameraCtrl.showFilter(-5f);
                            houseNaviBar.show(target.positionID + 100);
                            continue;
                        }
                    }
                    else if (dbManager.tribeInfo.coin < cost)
                    {
                        yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmUpgradeHouseWithSoulgem"), soulgemCost, x => result = x));
                        if (result == 1)
                        {
                            resourceType = 2;
                        }
                        else
                        {
                            cameraCtrl.showFilter(-5f);
                            houseNaviBar.show(target.positionID + 100);
                            continue;
                        }
                    }

                    // The tower upgrade uses the same SLGHouse child and replacement order as the
                    // house flow. Here, however, experience is granted before the stacked entry is
                    // replaced.
                    House newHouse = slgHouseManager.upgradeHouse(target.transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>(), resourceType);
                    target = newHouse;
                    cameraCtrl.mouseLock = true;
                    towerEditDlg.close();
                    yield return StartCoroutine(target.transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>().upgradeAnimation());
                    cameraCtrl.mouseLock = false;

                    if (resourceType == 2)
                    {
                        cameraCtrl.showFilter(-5f);
                        yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, soulgemCost));
                    }

                    tribalManager.gainExp(DatabaseManager.EventType.upgradeHouse);
                    windowManager.popLastDialog();
                    windowManager.Add("houseDialogs", target);
                    towerEditDlg.open(true, target);
                }

                cameraCtrl.showFilter(-5f);
                houseNaviBar.show(target.positionID + 100);
            }
            else if (moveHouse.isOn())
            {
                cameraCtrl.hideFilter();
                this.collider2D.enabled = false;
                towerEditDlg.close();
                houseNaviBar.hide();
                houseMoveDlg.open(target);
                slgHouseManager.hideHarvestUI();
                slgHouseManager.hidePeopleNumberBar();
                slgPeopleManager.hidePeopleInTribe();

                yield return StartCoroutine(moveHouseDone.wait());

                slgPeopleManager.showPeopleInTribe();
                slgHouseManager.showPeopleNumberBar();
                slgHouseManager.showHarvestUI();
                cameraCtrl.showFilter(-5f);
                cameraCtrl.moveTo((Vector2)target.transform.position + Vector2.right, false);

                this.collider2D.enabled = true;
                towerEditDlg.open(false, target);
                houseNaviBar.show(target.positionID + 100);
            }
            else if (sellHouse.isOn())
            {
                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();
                int ok = -1;
                // The sell price is read from the building's static data before the sale, because
                // the record is rewritten right after it.
                int sellPrice = target.staticData.sell;
                yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "sellHouse", "confirm"), sellPrice), x => ok = x));
                cameraCtrl.hideFilter();
                if (ok == 1)
                {
                    // After the server sale, the record becomes type 6 with photo 1 and its
                    // appearance is rebuilt. Coins are credited locally. The loop then breaks with
                    // neither next nor back, so the window stack is cleared.
                    yield return StartCoroutine(dbManager.sellHouse(target));
                    target.type = 6;
                    target.photoID = 1;
                    slgHouseManager.updateHouseAppearance(target.transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>());
                    dbManager.tribeInfo.coin += sellPrice;
                    break;
                }

                cameraCtrl.showFilter(-5f);
                houseNaviBar.show(target.positionID + 100);
            }
            else if (back.isOn())
            {
                back.turnOn();
                break;
            }
            else if (exit.isOn())
            {
                break;
            }
            yield return null;
        }

        towerEditDlg.close();
        endControlFlow();
    }

    /// <summary>
    /// Runs on an empty plot. The player picks a building type in the dialog, and buy starts
    /// construction according to the dialog's availableType.
    /// </summary>
    private IEnumerator chooseBuildingDialogFlowControl(House target)
    {
        buy.reset();

        float eta = cameraCtrl.moveTo((Vector2)target.transform.position + Vector2.right, false);
        if (eta > 0)
        {
            yield return new WaitForSeconds(eta);
        }
        startControlFlow();

        chooseBuildingDlg.open(windowManager.animationTrigger.isOn());

        while (true)
        {
            if (buy.isOn())
            {
                // The cost is looked up by the chosen building type. The soul-gem equivalent is
                // computed even when it will not be used.
                int cost = dbManager.houseRequirement[(int)chooseBuildingDlg.result].resource;
                int soulgemCost = dbManager.getSoulgemCost(cost);

                // availableType 0 builds with coins at once, with no prompt. 1 asks before
                // building with soul gems. Any other value offers the store. A successful build
                // breaks without next or back, so the window stack is cleared.
                if (chooseBuildingDlg.availableType == 0)
                {
                    House newHouse = slgHouseManager.startBuilding(target.transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>(), chooseBuildingDlg.result, 1);
                    target = newHouse;
                    break;
                }
                else if (chooseBuildingDlg.availableType == 1)
                {
                    int ok = - 1;

                    yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmStartBuildingWithSoulgem"), soulgemCost, r => ok = r));
                    if (ok == 1)
                    {
                        House newHouse = slgHouseManager.startBuilding(target.transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>(), chooseBuildingDlg.result, 2);
                        target = newHouse;

                        chooseBuildingDlg.hide();
						yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false , soulgemCost));
                        break;
                    }
                }
                else
                {
                    int ok = -1;

                    // Declining here leaves the choose dialog open for another pick.
                    yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"), soulgemCost, dbManager.tribeInfo.soulGem),
                                                                         r => ok = r));
                    if (ok == 1)
                    {
                        windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                        next.turnOn();
                        break;
                    }
                }
            }
            else if (back.isOn())
            {
                back.turnOn();
                break;
            }
            else if (exit.isOn())
            {
                break;
            }

            yield return null;
        }

        chooseBuildingDlg.close();
        endControlFlow();
    }

    /// <summary>
    /// The zoo flow aims the camera at the zoo itself, without the one-unit right offset used for
    /// houses. Most actions here hand over to another dialog by stacking an entry and setting next.
    /// </summary>
    private IEnumerator zooEditDialogFlowControl(Zoo target)
    {
        zoomIn.reset();
        lockDino.reset();
        leveling.reset();
        growing.reset();
        evolute.reset();
        salvage.reset();
        runeEdit.reset();
        gotoShop.reset();

        float eta = cameraCtrl.moveTo((Vector2)target.transform.position, false);
        if (eta > 0)
        {
            yield return new WaitForSeconds(eta);
        }
        startControlFlow();

        zooEditDlg.open(windowManager.animationTrigger.isOn(), target);

        while (true)
        {
            if (zoomIn.isOn())
            {
                // The dino's static data is stacked as a houseDialogs entry, so reopening it goes
                // back through open to the zoom-in flow.
                windowManager.Add("houseDialogs", zooEditDlg.dino.staticData);
                next.turnOn();
                break;
            }
            else if (lockDino.isOn())
            {
                // The lock flag is flipped locally and the display refreshed at once. The server
                // update runs as a separate coroutine that this flow does not wait for.
                if (zooEditDlg.dino.isLock == true)
                {
                    zooEditDlg.dino.isLock = false;
                    StartCoroutine(dbManager.lockDino(zooEditDlg.dino.id, false));
                }
                else
                {
                    zooEditDlg.dino.isLock = true;
                    StartCoroutine(dbManager.lockDino(zooEditDlg.dino.id, true));
                }
                zooEditDlg.updateInfo();
            }
            else if (leveling.isOn())
            {
                windowManager.Add("dinoDialogs", DinoDialogs.DinoDialogEntry.leveling, target.dino.dynamicData, new int[0]);
                next.turnOn();
                break;
            }
            else if (growing.isOn())
            {
				windowManager.Add("dinoDialogs", DinoDialogs.DinoDialogEntry.growing , target );
				next.turnOn();
				break;
            }
            else if (evolute.isOn())
            {
				windowManager.Add("dinoDialogs", DinoDialogs.DinoDialogEntry.evolute , target );
				next.turnOn();
				break;
            }
            else if (salvage.isOn())
            {
                int result = -1;

                // A different warning is shown when the dino is still healing (healingSpeed above
                // 0 and hp below 1). Confirming moves the dino out and ends the flow, which clears
                // the stack.
                if (target.dino.healingSpeed > 0f && target.dino.hp < 1f)
                {
                    yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "zoo", "confirmSalvageWhenFeeding"), target.dino.nickname), r => result = r));
                }
                else
                {
                    yield return StartCoroutine(SystemDialog.yesNoDialog(dbManager.localeString("dialogs", "zoo", "confirmSalvage"), r => result = r));
                }
                if (result == 1)
                {
                    target.moveOutDino();
                    break;
                }
            }
            else if (runeEdit.isOn())
            {
                windowManager.Add("dinoDialogs", DinoDialogs.DinoDialogEntry.runeEdit, target.dino);
                next.turnOn();
                break;
            }
            else if (gotoShop.isOn())
            {
                windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                next.turnOn();
                break;
            }
            else if (illustrate.isOn())
            {
                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();
                yield return StartCoroutine(gameIllustrationDialog.open("zoo"));
                houseNaviBar.show(target.positionID);
                cameraCtrl.showFilter(-5f);
            }
            else if (back.isOn())
            {
                back.turnOn();
                break;
            }
            else if (exit.isOn())
            {
                break;
            }

            yield return null;
        }

        zooEditDlg.close();
        endControlFlow();
    }

    /// <summary>
    /// Runs for an empty zoo. It shows the dino list in single-select mode, filtered to dinos not
    /// in a zoo. It never calls startControlFlow, so open stays available meanwhile.
    /// </summary>
    private IEnumerator placeDinoFlowControl(Zoo target)
    {
        float eta = cameraCtrl.moveTo((Vector2)target.transform.position, false);
        if (eta > 0)
        {
            yield return new WaitForSeconds(eta);
        }

        windowManager.open("dinoDialogs", DinoDialogs.DinoDialogEntry.dinoList, DinoListDialog.DinoListDialogAction.select1, new DinoFilter(DinoFilterType.notInZoo), dbManager.localeString("dialogs", "zoo", "selectDinoToZoo"), new int[0]);
        // The stack is cleared right after the list opens. If the player confirms, only the zoo
        // entry added below remains to reopen.
        windowManager.clearStack();


        DinoListDialog dinoListDialog = windowManager.dinoDialogs.dinoListDialog;
        while (true)
        {
            // The flow polls the list dialog's result each frame until it leaves -1. Only 1 moves
            // the first selected dino in. Any other value ends the flow without changes.
            if (dinoListDialog.result != -1)
            {
                break;
            }
            yield return null;
        }
        // After the move-in, the zoo is stacked and reopened, so the zoo is dispatched again
        // through open.
        if (dinoListDialog.result == 1)
        {
            target.moveInDino(dinoListDialog.selectedDino[0]);

            windowManager.Add("houseDialogs", target);
            windowManager.openLastDialog();
        }
    }

    private IEnumerator speedupBuildingZooDialogFlowControl(Zoo target)
    {
        float eta = cameraCtrl.moveTo((Vector2)target.transform.position, false);
        if (eta > 0)
        {
            yield return new WaitForSeconds(eta);
        }

        int requiredSoulGem = tribalManager.zooManager.getSpeedupBuildingCost(target);

        // A negative speed-up cost is treated as a shortage. Only an acknowledgement is shown and
        // nothing is spent.
        if (requiredSoulGem < 0)
        {
            string text = dbManager.localeString("dialogs", "notEnoughSoulGem");

            yield return StartCoroutine(SystemDialog.confirmDialog(text, string.Empty));
        }
        else
        {
            int result = -1;

            string text = dbManager.localeString("dialogs", "confirmSpeedupBuilding");

            // The confirmation text is formatted with the cost, and only a reply of 1 runs the
            // speed-up and the store-event update.
            yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(text, requiredSoulGem), r => result = r));
            if (result == 1)
            {
                yield return StartCoroutine(tribalManager.zooManager.speedUpBuilding(target));
                yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false , requiredSoulGem));
            }
        }
    }

    /// <summary>
    /// This flow is opened from the zoo dialog's zoomIn action. It does not move the camera and
    /// polls only back and exit.
    /// </summary>
    private IEnumerator dinoZoominDialogFlowControl(DinoStaticInfoObject dino)
    {
        startControlFlow();

        dinoZoominDlg.open(windowManager.animationTrigger.isOn(), dino);

        while (true)
        {
            if (back.isOn())
            {
                back.turnOn();
                break;
            }
            else if (exit.isOn())
            {
                break;
            }

            yield return null;
        }

        dinoZoominDlg.close();
        endControlFlow();
    }

    /// <summary>
    /// The workshop flow covers upgrading, evolution-item production, rune crafting, the backpack
    /// and the illustration. It casts target to EvoWorkshop wherever the dialog or manager needs
    /// that type.
    /// </summary>
    private IEnumerator evoWorkshopDialogFlowControl(House target)
    {
        upgrade.reset();
        produceEvoItem.reset();
        upgradeRune.reset();
        backpack.reset();

        float eta = cameraCtrl.moveTo((Vector2)target.transform.position + Vector2.right, false);
        if (eta > 0)
        {
            yield return new WaitForSeconds(eta);
        }
        startControlFlow();

        evoWorkshopDlg.open(windowManager.animationTrigger.isOn(), target as EvoWorkshop);

        while (true)
        {
            if (backpack.isOn())
            {
                windowManager.Add("menuDialogs", MenuDialogs.MenuDialogEntry.backpack);
                next.turnOn();
                break;
            }
            else if (upgrade.isOn())
            {
                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();
                int result = -1;
                int resourceType = 1;
                yield return StartCoroutine(upgradeComfirmDlg.open(target, x => result = x));
                cameraCtrl.hideFilter();
                if (result == 1)
                {
                    int cost = dbManager.houseSettings[target.type][target.level + 1].upRequireResource;
                    int soulgemCost = dbManager.getSoulgemCost(cost);

                    if (dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < soulgemCost)
                    {
                        yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"),
                                                                                            soulgemCost, dbManager.tribeInfo.soulGem), x => result = x));
                        if (result == 1)
                        {
                            windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                            next.turnOn();
                            break;
                        }
                        else
                        {
                            cameraCtrl.showFilter(-5f);
							houseNaviBar.show(target.positionID + 100);
                            continue;
                        }
                    }
                    else if (dbManager.tribeInfo.coin < cost)
                    {
                        yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmUpgradeHouseWithSoulgem"), soulgemCost, x => result = x));
                        if (result == 1)
                        {
                            resourceType = 2;
                        }
                        else
                        {
                            cameraCtrl.showFilter(-5f);
							houseNaviBar.show(target.positionID + 100);
                            continue;
                        }
                    }

                    // The workshop has its own upgrade call. The dialog info is refreshed from the
                    // returned object before the animation plays.
                    House newHouse = slgHouseManager.upgradeWorkshop(target as EvoWorkshop, resourceType);
                    target = newHouse;
                    evoWorkshopDlg.updateInfo();

                    cameraCtrl.mouseLock = true;
                    evoWorkshopDlg.close();
                    yield return StartCoroutine((target as EvoWorkshop).upgradeAnimation());
                    cameraCtrl.mouseLock = false;

                    if (resourceType == 2)
                    {
                        cameraCtrl.showFilter(-5f);
                        yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, soulgemCost));
                    }

                    tribalManager.gainExp(DatabaseManager.EventType.upgradeHouse);
                    windowManager.popLastDialog();
                    windowManager.Add("houseDialogs", target);
                    evoWorkshopDlg.open (true ,  target as EvoWorkshop);
                }

                cameraCtrl.showFilter(-5f);
                houseNaviBar.show(target.positionID + 100);
            }
            else if (produceEvoItem.isOn())
            {
                TribalInfoObject tribe = dbManager.tribeInfo;
                int evoItemType = evoWorkshopDlg.evoItemProductPage.activatedEvoItemType;
                EvoItemProductionInfo evoItemProductionInfo = tribe.evoItemProductionInfos[evoItemType];
                EvoItemStaticInfoObject evoItemStaticData = dbManager.evoItemSettings[evoItemType];

                int errcode = -1;

                // The branch depends on the status of the active item: 0 means ready to start, 1
                // means in production, 2 means ready to collect. Whenever a shortage prompt gets a
                // yes, errcode is set to 1, and that sends the flow to the store after the switch.
                switch (evoWorkshopDlg.evoItemProductPage.activatedEvoItemStatus)
                {
                    case 0://Ready
                        {
                            int cost = evoItemStaticData.cost;
                            // For coin-priced items the soul-gem fallback is the converted cost.
                            // For other items it is the cost itself, so the deduction below is
                            // correct for either currency.
                            int soulgemCost = evoItemStaticData.resourceType == 1 ? dbManager.getSoulgemCost(cost) : cost;
                            int resourceType = evoItemStaticData.resourceType;
                            int result = -1;

                            if (resourceType == 1)
                            {
                                if (tribe.coin < cost && tribe.soulGem < soulgemCost)
                                {
                                    yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"),
                                                                                                       soulgemCost, dbManager.tribeInfo.soulGem), r => errcode = r));
                                }
                                else if (tribe.coin < cost)
                                {
                                    yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmProductEvoItemWithSoulgem"), soulgemCost, r => result = r));
                                    if (result == 1)
                                    {
                                        resourceType = 2;
                                        cost = soulgemCost;
                                    }
                                }
                                else
                                {
                                    // With enough coins, production starts with no prompt, so
                                    // result is set to 1 directly.
                                    result = 1;
                                }
                            }
                            else
                            {
                                if (tribe.soulGem < cost)
                                {
                                    yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughSoulGem"),
                                                                                                       cost, dbManager.tribeInfo.soulGem), r => errcode = r));
                                }
                                else
                                {
                                    yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "confirmProductEvoItem"),
                                                                cost, dbManager.localeString("items", ((DatabaseManager.ItemType)evoItemType).ToString(), "name")), r => result = r));
                                }
                            }
                            if (result == 1)
                            {
                                SystemDialog.showConnectingSplash(0.1f);
                                yield return StartCoroutine(dbManager.produceEvoItem(target.id, evoItemType, resourceType));
                                SystemDialog.hideConnectingSplash();

                                if (resourceType == 1)
                                {
                                    dbManager.tribeInfo.coin -= cost;
                                }
                                else
                                {
                                    dbManager.tribeInfo.soulGem -= soulgemCost;
                                    yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, soulgemCost));
                                }
                                // The local production state starts at the current time, which the
                                // in-production speed-up uses to work out the remaining time.
                                tribe.evoItemProductionInfos[evoItemType].isInProduction = true;
                                tribe.evoItemProductionInfos[evoItemType].startProductionTime = DatabaseManager.now;
                            }
                        }
                        break;
                    case 1://InProduction
                        {
                            evoItemProductionInfo = tribe.evoItemProductionInfos[evoItemType];
                            // The remaining time is start plus productTime minus now. It is scaled
                            // by TicksPerMillisecond, so all three values are in milliseconds. The
                            // hours are then rounded up to get the soul-gem price. For example,
                            // 5,400,000 ms left is 1.5 hours, which costs 2 soul gems.
                            TimeSpan timespan = new TimeSpan((evoItemProductionInfo.startProductionTime + evoItemStaticData.productTime - DatabaseManager.now) * TimeSpan.TicksPerMillisecond);
                            int soulgem = Mathf.CeilToInt((float)timespan.TotalHours);
                            if (tribe.soulGem >= soulgem)
                            {
                                int result = -1;
                                yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "confirmSpeedupProduction"), soulgem), r => result = r));
                                if (result == 1)
                                {
                                    SystemDialog.showConnectingSplash(0.1f);
                                    yield return StartCoroutine(dbManager.speedUpHarvestEvoItem(evoItemType, soulgem));
                                    SystemDialog.hideConnectingSplash();
                                    tribe.evoItemProductionInfos[evoItemType].isInProduction = false;
                                    // The harvested amount is added to an existing backpack stack
                                    // of that item type, or a new stack is created when none
                                    // exists.
                                    ItemInfoObject evoItem = tribe.backpack.Find(x => x.type == evoItemType);
                                    if (evoItem != null)
                                    {
                                        evoItem.amount += evoItemStaticData.amountPerProduction;
                                    }
                                    else
                                    {
                                        tribe.backpack.Add(new ItemInfoObject(evoItemType, evoItemStaticData.amountPerProduction));
                                    }

                                    // Mission Center
                                    dbManager.missionCenter.upgradeMissionProgressByTask(36 + evoItemType, 1);
                                    // Producing an item counts once toward a task numbered 36 plus
                                    // the item type, and once toward the daily order.
                                    dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderProducedEvoItem, 1);

                                    tribe.soulGem -= soulgem;
                                    yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, soulgem));
                                }
                            }
                            else
                            {
                                yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughSoulGem"), soulgem, tribe.soulGem), r => errcode = r));
                            }
                        }
                        break;
                    case 2://Ready for collection
                        {
                            // Collecting needs no payment. It awaits the server harvest and then
                            // credits the backpack in the same way as the speed-up path.
                            SystemDialog.showConnectingSplash(0.1f);
                            yield return StartCoroutine(dbManager.harvestEvoItem(evoItemType));
                            SystemDialog.hideConnectingSplash();
                            tribe.evoItemProductionInfos[evoItemType].isInProduction = false;
                            ItemInfoObject evoItem = tribe.backpack.Find(x => x.type == evoItemType);
                            if (evoItem != null)
                            {
                                evoItem.amount += evoItemStaticData.amountPerProduction;
                            }
                            else
                            {
                                tribe.backpack.Add(new ItemInfoObject(evoItemType, evoItemStaticData.amountPerProduction));
                            }

                            // Mission Center
                            dbManager.missionCenter.upgradeMissionProgressByTask(36 + evoItemType, 1);
                            dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderProducedEvoItem, 1);
                        }
                        break;
                    default:
                        break;
                }

                // The store is opened after the switch, so every shortage prompt in the three
                // cases shares one exit.
                if (errcode == 1)
                {
                    windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                    next.turnOn();
                    break;
                }
            }
            else if (upgradeRune.isOn())
            {
                TribalInfoObject tribe = dbManager.tribeInfo;
                ItemStaticInfoObject runeStaticInfo = evoWorkshopDlg.craftRunePage.currentRecipe;
				int resourceType = 1;
                // The crafting cost is indexed by the recipe's level, and the usual coin, soul-gem
                // or store choice applies.
                int cost = dbManager.runeCraftingCosts[runeStaticInfo.level];
                int soulgemCost = dbManager.getSoulgemCost(cost);
                int result = -1;

                int errcode = -1;

                //cash handling
                if (tribe.coin < cost && tribe.soulGem < soulgemCost)
                {
                    yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"), soulgemCost, dbManager.tribeInfo.soulGem), r => errcode = r));
                    if (errcode == 1)
                    {
                        windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                        next.turnOn();
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (tribe.coin < cost)
                {
                    yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmUpgradeRuneWithSoulgem"),
                                                                                      soulgemCost, r => result = r));
                    if (result == 1)
                    {
                        resourceType = 2;
                    }
                    else
                    {
                        continue;
                    }
                }

                //start upgrading rune
                SystemDialog.showConnectingSplash(0.1f);
                bool upgraded = false;
                // The server reports whether the upgrade succeeded. The chosen currency is
                // deducted whether or not it did.
                yield return StartCoroutine(dbManager.levelingRune(runeStaticInfo.id, resourceType, x => upgraded = x));
                SystemDialog.hideConnectingSplash();

                if (resourceType == 1)
                {
                    tribe.coin -= cost;
                }
                else
                {
                    tribe.soulGem -= soulgemCost;
                }

                // On success, one rune of the recipe's id is added, and two runes of id minus one
                // are taken from their stack, which is removed when it reaches zero or less. For
                // example, crafting id 105 adds one of 105 and uses two of 104.
                if (upgraded)
                {
                    ItemInfoObject upgradedRune = tribe.backpack.Find(x => x.type == runeStaticInfo.id);
                    if (upgradedRune == null)
                    {
                        tribe.backpack.Add(new ItemInfoObject(runeStaticInfo.id, 1));
                    }
                    else
                    {
                        upgradedRune.amount += 1;
                    }
                    ItemInfoObject usedRune = tribe.backpack.Find(x => x.type == runeStaticInfo.id - 1);
                    usedRune.amount -= 2;
                    if (usedRune.amount <= 0)
                    {
                        tribe.backpack.Remove(usedRune);
                    }

                    // Only rune types from 100 to 500 whose last digit is 9 count toward this
                    // mission. For example, 109 and 499 count, but 110 does not.
                    if (100 <= runeStaticInfo.type &&
                        runeStaticInfo.type < 501 &&
                        runeStaticInfo.type % 10 == 9)
                    {
                        dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.upgradeLevelTenRune, 1);
                    }
                }
                // The result animation plays for both success and failure. The craftRune mission
                // and experience are always credited.
                yield return StartCoroutine(evoWorkshopDlg.craftRunePage.upgradeRuneAnim(upgraded));
                // Mission Center
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.craftRune, 1);
                if (resourceType == 2)
                {
                    yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, soulgemCost));
                }
                tribalManager.gainExp(DatabaseManager.EventType.upgradeRune);
            }
            else if (illustrate.isOn())
            {
                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();
                yield return StartCoroutine(gameIllustrationDialog.open("evoWorkshop"));
                houseNaviBar.show(target.positionID + 100);
                cameraCtrl.showFilter(-5f);
            }
            else if (back.isOn())
            {
                back.turnOn();
                break;
            }
            else if (exit.isOn())
            {
                break;
            }
            yield return null;
        }

        evoWorkshopDlg.close();
        endControlFlow();
    }

    /// <summary>
    /// This flow opens the mailbox on the friend ID passed through open. Reading a mail opens an
    /// overlay that returns 1 to accept and 2 to delete.
    /// </summary>
    private IEnumerator mailboxDialogFlowControl(PostOffice target, long selectedFriendID)
    {
        readMail.reset();

        float eta = cameraCtrl.moveTo((Vector2)target.transform.position + Vector2.right, false);
        if (eta > 0)
        {
            yield return new WaitForSeconds(eta);
        }
        startControlFlow();

        mailboxDlg.open(windowManager.animationTrigger.isOn(), selectedFriendID);

        while (true)
        {
            if (readMail.isOn())
            {
                cameraCtrl.showFilter(-6f);
                int result = -1;
                yield return StartCoroutine(readMailDialog.open(mailboxDlg.mailID, x => result = x));

                if (result == 1)
                {
                    // Accepting a mail of type 10 deletes it and adds 50 friendly points locally.
                    // Any other type receives its gift instead.
                    if (mailbox.mails[mailboxDlg.mailID].type == 10)
                    {
                        mailbox.deleteMail(mailboxDlg.mailID);
                        dbManager.tribeInfo.friendlyPoint += 50;
                    }
                    else
                    {
                        mailbox.receiveGift(mailboxDlg.mailID);

                        List<int> convertableItems = new List<int>();
                        foreach (ItemInfoObject i in dbManager.tribeInfo.backpack)
                        {
                            // After a gift, every backpack item with type 2000 or more has its
                            // amount set to zero, and its type minus 2000 is collected for
                            // conversion into dinos. For example, items 2003 and 2011 give [3,
                            // 11].
                            if (2000 <= i.type)
                            {
                                i.amount = 0;
                                convertableItems.Add(i.type - 2000);
                            }
                        }
                        if (convertableItems.Count > 0)
                        {
                            DinoDynamicInfoObject[] dinoArray = new DinoDynamicInfoObject[0];
                            yield return StartCoroutine(dbManager.createDinoByItem(convertableItems.ToArray(), x => dinoArray = x));
                            dbManager.tribeInfo.dinos.AddRange(dinoArray);
                            foreach (DinoDynamicInfoObject dino in dinoArray)
                            {
                                // For each created dino not yet marked in dinoBookList, the
                                // highlight reel is played once, and then the dino is marked.
                                if (!dbManager.dinoBookList[dino.staticDataID])
                                {
                                    yield return StartCoroutine(animManager.gachaponAnim.dinoHighlightReel(dino.staticDataID, cameraCtrl.transform.position));
                                    yield return null;
                                    dbManager.dinoBookList[dino.staticDataID] = true;
                                }
                            }
                        }
                    }
                    mailboxDlg.inboxPage.updateInfo();
                }
                else if (result == 2)
                {
                    // Deleting needs no confirmation and refreshes the inbox list at once.
                    mailbox.deleteMail(mailboxDlg.mailID);
                    mailboxDlg.inboxPage.updateInfo();
                }
                cameraCtrl.showFilter(-5f);
            }
            else if (illustrate.isOn())
            {
                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();
                yield return StartCoroutine(gameIllustrationDialog.open("mailBox"));
                houseNaviBar.show(99);
                cameraCtrl.showFilter(-5f);
            }
            else if (back.isOn())
            {
                back.turnOn();
                break;
            }
            else if (exit.isOn())
            {
                break;
            }
            yield return null;
        }
        mailboxDlg.close();
        endControlFlow();
    }

    /// <summary>
    /// The watchtower flow starts, ends and speeds up explorations, and also handles upgrading and
    /// the backpack. gotoShop is reset here because the start-exploration branch uses it to signal
    /// a store trip from its inner loop.
    /// </summary>
    private IEnumerator watchtowerDialogFlowControl(Watchtower target)
    {
        backpack.reset();
        upgrade.reset();
        startExplore.reset();
        endExplore.reset();
        speedupExplore.reset();
        gotoShop.reset();

        float eta = cameraCtrl.moveTo((Vector2)target.transform.position, false);
        if (eta > 0)
        {
            yield return new WaitForSeconds(eta);
        }
        startControlFlow();

        watchtowerDialog.open(windowManager.animationTrigger.isOn(), target);

        while (true)
        {
            if (backpack.isOn())
            {
                windowManager.Add("menuDialogs", MenuDialogs.MenuDialogEntry.backpack);
                next.turnOn();
                break;
            }
            else if (upgrade.isOn())
            {
                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();
                int result = -1;
                int resourceType = 1;
                yield return StartCoroutine(upgradeComfirmDlg.open(target, x => result = x));
                cameraCtrl.hideFilter();
                if (result == 1)
                {
                    int cost = dbManager.houseSettings[target.type][target.level + 1].upRequireResource;
                    int soulgemCost = dbManager.getSoulgemCost(cost);

                    if (dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < soulgemCost)
                    {
                        yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"),
                                                                                            soulgemCost, dbManager.tribeInfo.soulGem), x => result = x));
                        if (result == 1)
                        {
                            windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                            next.turnOn();
                            break;
                        }
                        else
                        {
                            cameraCtrl.showFilter(-5f);
							houseNaviBar.show(97);
                            continue;
                        }
                    }
                    else if (dbManager.tribeInfo.coin < cost)
                    {
                        yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmUpgradeHouseWithSoulgem"), soulgemCost, x => result = x));
                        if (result == 1)
                        {
                            resourceType = 2;
                        }
                        else
                        {
                            cameraCtrl.showFilter(-5f);
							houseNaviBar.show(97);
                            continue;
                        }
                    }

                    // The watchtower has its own upgrade call that returns a Watchtower, so the
                    // replaced target keeps the type that upgradeAnimation needs.
                    Watchtower newHouse = slgHouseManager.upgradeWatchtower(target, resourceType);
                    target = newHouse;
                    watchtowerDialog.updateInfo();

                    cameraCtrl.mouseLock = true;
                    watchtowerDialog.close();
                    yield return StartCoroutine(target.upgradeAnimation());
                    cameraCtrl.mouseLock = false;

                    if (resourceType == 2)
                    {
                        cameraCtrl.showFilter(-5f);
                        yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, soulgemCost));
                    }

                    tribalManager.gainExp(DatabaseManager.EventType.upgradeHouse);
                    windowManager.popLastDialog();
                    windowManager.Add("houseDialogs", target);
                    watchtowerDialog.open (true , target);
                }

                cameraCtrl.showFilter(-5f);
                houseNaviBar.show(97);
            }
            else if (startExplore.isOn())
            {
                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();

                // An inner loop polls the mode dialog, so the outer loop stays paused until the
                // player picks a mode or cancels. A result above 0 is a mode and 0 is a cancel.
                selectExploreModeDialog.open(watchtowerDialog.activatedItemType);

                while (true)
                {
                    if (selectExploreModeDialog.result > 0)
                    {
                        // The item type is 500, plus ten times the active item type, plus the
                        // chosen mode. For example, active type 2 and mode 3 give 523.
                        int itemType = 500 + watchtowerDialog.activatedItemType * 10 + selectExploreModeDialog.result;
                        int cost = dbManager.evoItemSettings[itemType].cost;
                        int soulgemCost = dbManager.getSoulgemCost(cost);
                        int resourceType = 1;
                        int result = -1;

                        // The choice is consumed at once. After a declined prompt, the inner loop
                        // then waits for a fresh pick instead of reusing this one.
                        selectExploreModeDialog.result = -1;

                        if (dbManager.tribeInfo.coin < cost && dbManager.tribeInfo.soulGem < soulgemCost)
                        {
                            yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"),
                                                                                                soulgemCost, dbManager.tribeInfo.soulGem), x => result = x));
                            if (result == 1)
                            {
                                gotoShop.turnOn();
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else if (dbManager.tribeInfo.coin < cost)
                        {
                            yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmStartExploreWithSoulgem"),
                                                                                              soulgemCost, x => result = x));
                            if (result == 1)
                            {
                                resourceType = 2;
                            }
                            else
                            {
                                continue;
                            }
                        }

                        // The server starts the exploration first. Then the cost is deducted
                        // locally and the production entry for the computed item type is marked as
                        // started now.
                        SystemDialog.showConnectingSplash(0.1f);
                        yield return StartCoroutine(dbManager.startExplore(target.id, itemType, resourceType));
                        SystemDialog.hideConnectingSplash();

                        if (resourceType == 1)
                        {
                            dbManager.tribeInfo.coin -= cost;
                        }
                        else
                        {
                            dbManager.tribeInfo.soulGem -= soulgemCost;
                            yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI( false , soulgemCost ));
                        }

                        dbManager.tribeInfo.evoItemProductionInfos[itemType].startProductionTime = DatabaseManager.now;
                        dbManager.tribeInfo.evoItemProductionInfos[itemType].isInProduction = true;
                        break;
                    }
                    else if (selectExploreModeDialog.result == 0)
                    {
                        break;
                    }

                    yield return null;
                }

                // The mode dialog is hidden and the filter and bar restored on every exit from the
                // inner loop. Only then does gotoShop send the flow to the store.
                selectExploreModeDialog.hide();

                cameraCtrl.showFilter(-5f);
                houseNaviBar.show(97);

                if (gotoShop.isOn())
                {
                    windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                    next.turnOn();
                    break;
                }
            }
            else if (endExplore.isOn())
            {
                SystemDialog.showConnectingSplash(0.1f);
                ItemInfoObject[] items = new ItemInfoObject[0];
                // Ending an exploration returns the reward items through the callback. The
                // production flag is cleared before the rewards dialog opens.
                yield return StartCoroutine(dbManager.endExplore(watchtowerDialog.activatedItemType, x => items = x));
                dbManager.tribeInfo.evoItemProductionInfos[watchtowerDialog.activatedItemType].isInProduction = false;
                SystemDialog.hideConnectingSplash();

                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();
                yield return StartCoroutine(exploreRewardsDialog.open(items));

                // Mission Center
                dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderExplore, 1);

                cameraCtrl.showFilter(-5f);
                houseNaviBar.show(97);
            }
            else if (speedupExplore.isOn())
            {
                EvoItemProductionInfo evoItemProductionInfo = dbManager.tribeInfo.evoItemProductionInfos[watchtowerDialog.activatedItemType];
                EvoItemStaticInfoObject evoItemStaticData = dbManager.evoItemSettings[watchtowerDialog.activatedItemType];

                // The price uses the same remaining-time formula as the workshop: milliseconds
                // left, converted to hours and rounded up. Here both the production and static
                // records are looked up by the active item type.
                TimeSpan timespan = new TimeSpan((evoItemProductionInfo.startProductionTime + evoItemStaticData.productTime - DatabaseManager.now) * TimeSpan.TicksPerMillisecond);
                int soulgem = Mathf.CeilToInt((float)timespan.TotalHours);

                if (dbManager.tribeInfo.soulGem >= soulgem)
                {
                    int result = -1;
                    yield return StartCoroutine(SystemDialog.confirmSpendSoulgemDialog(dbManager.localeString("dialogs", "confirmSpeedupExplore"), soulgem, r => result = r));
                    if (result == 1)
                    {
                        SystemDialog.showConnectingSplash(0.1f);

                        ItemInfoObject[] items = new ItemInfoObject[0];
                        // A confirmed speed-up returns the rewards at once. The flag is cleared
                        // and soul gems are deducted locally before the rewards dialog shows.
                        yield return StartCoroutine(dbManager.speedupExplore(watchtowerDialog.activatedItemType, soulgem, x => items = x));

                        SystemDialog.hideConnectingSplash();

                        dbManager.tribeInfo.evoItemProductionInfos[watchtowerDialog.activatedItemType].isInProduction = false;
                        dbManager.tribeInfo.soulGem -= soulgem;

                        cameraCtrl.showFilter(-6f);
                        houseNaviBar.hide();
                        yield return StartCoroutine(exploreRewardsDialog.open(items));

                        yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false , soulgem));

                        dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderExplore, 1);

                        cameraCtrl.showFilter(-5f);
                        houseNaviBar.show(97);
                    }
                }
                else
                {
                    // Here a yes on the shortage prompt leaves straight for the store. A no simply
                    // returns to polling.
                    int result = -1;
                    yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughSoulGem"), soulgem, dbManager.tribeInfo.soulGem), r => result = r));
                    if (result == 1)
                    {
                        windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
                        next.turnOn();
                        break;
                    }
                }
            }
            else if (illustrate.isOn())
            {
                cameraCtrl.showFilter(-6f);
                houseNaviBar.hide();
                yield return StartCoroutine(gameIllustrationDialog.open("watchtower"));
                houseNaviBar.show(97);
                cameraCtrl.showFilter(-5f);
            }
            else if (back.isOn())
            {
                back.turnOn();
                break;
            }
            else if (exit.isOn())
            {
                break;
            }

            yield return null;
        }

        watchtowerDialog.close();
        endControlFlow();
    }

    #endregion

}
