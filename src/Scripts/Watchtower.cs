/*
 * Drives the watchtower building on top of House. initialize finds the upgrade hint, the explore
 * bubble and the construction animation, and opens the house dialog on tap or press-end. Every
 * frame, Update blinks the upgrade hint while the SLG house manager reports the tower as
 * upgradable, recounts explore items from the tribe's production records, and redraws the bubble
 * from those counts. upgradeAnimation moves the avatar out of view while the construction
 * animation plays and brings it back afterwards.
 */
using UnityEngine;
using System.Collections;

public class Watchtower : House
{
    private WindowManager windowManager = null;
    private SLGHouseManager slgHouseManager = null;
    private const float upgradeableHintBlinkDelay = 0.5f;
    private float upgradeableTimer = 0;
    private bool upgradeableHintIsLit = true;
    private SpriteRenderer upgradeableHint = null;
    public Sprite upgradeableLight = null;
    public Sprite upgradeableDark = null;

    /// <summary>
    /// Both counts are rebuilt from scratch each frame by getExploreStatus and are read by
    /// HarvestExploreItemBubble.updateInfo.
    /// </summary>
    public int itemDone = 0;
    public int itemWorking = 0;

    private HarvestExploreItemBubble harvestExploreItem = null;
    private ConstructionAnimation constructionAnim = null;

    #region Functions
    public override void initialize(TribalManager tribalManager, HouseDynamicInfoObject data)
    {
        base.initialize(tribalManager, data);
        windowManager = WindowManager.getRuntime();

        upgradeableHint = transform.Find("UpgradeableHint").GetComponent<SpriteRenderer>();
        upgradeableHint.enabled = false;

        harvestExploreItem = transform.Find("HarvestExploreItemBubble").GetComponent<HarvestExploreItemBubble>();
        harvestExploreItem.initialize();

        constructionAnim = transform.Find("ConstructionAnimation").GetComponent<ConstructionAnimation>();

        GetComponent<HouseBumper>().initialize(avatar);

        var listener = GetComponent<UIEventListener>();
        listener.OnTapDelegateList += openHouseEditDlg;
        listener.OnPressEndDelegateList += openHouseEditDlg;
    }
    
    public void openHouseEditDlg(GameObject go)
    {
        windowManager.open("houseDialogs", this);
    }

    #endregion

    #region Unity Functions

    void Update()
    {
        if (slgHouseManager == null)
        {
            // The manager is looked up lazily on the GameObject that TribeCreator names
            // "Managers", because the SLG setup adds SLGHouseManager there.
            slgHouseManager = GameObject.Find("Managers").GetComponent<SLGHouseManager>();
        }

        if (slgHouseManager.isUpgradable(this))
        {
            if (!upgradeableHint.enabled)
            {
                upgradeableHint.enabled = true;
            }

            // The hint swaps between its light and dark sprites each time more than 0.5 s of frame
            // time builds up, and the timer resets to 0 after each swap.
            upgradeableTimer += Time.deltaTime;
            if (upgradeableTimer > upgradeableHintBlinkDelay)
            {
                upgradeableHint.sprite = upgradeableHintIsLit ? upgradeableDark : upgradeableLight;
                upgradeableHintIsLit = !upgradeableHintIsLit;
                upgradeableTimer = 0;
            }
        }
        else if (upgradeableHint.enabled)
        {
            upgradeableHint.enabled = false;
        }

        getExploreStatus();
        harvestExploreItem.updateInfo();
    }

    /// <summary>
    /// Only records keyed 501 or above that are in production count. Finished items add one each,
    /// but any number still running counts as one. Example: three running records with two past due
    /// give done 2 and working 1, which makes three bubble slots.
    /// </summary>
    void getExploreStatus()
    {
        itemDone = 0;
        itemWorking = 0;
        foreach (var pair in dbManager.tribeInfo.evoItemProductionInfos)
        {
            if (pair.Key < 501 || !pair.Value.isInProduction)
            { 
                continue;
            }
            else
            {
                var info = dbManager.evoItemSettings[pair.Value.id];
                var startTime = pair.Value.startProductionTime;

                // Start time plus product time is compared with now in the same clock units.
                // upgradeAnimation divides such a difference by 1000 to get seconds.
                if (startTime + info.productTime > DatabaseManager.now)
                {
                    itemWorking = 1;
                }
                else
                {
                    itemDone++;
                }
            }
        }
    }
    #endregion
    #region Coroutines

    public IEnumerator upgradeAnimation()
    {
        // Setting z to 50 moves the avatar off view during construction, and z 0 brings it back.
        var hidePosition = avatar.localPosition;
        hidePosition.z = 50;
        avatar.localPosition = hidePosition;
        var finishTime = constructionAnim.begin(DatabaseManager.now);
        // begin returns a finish time on the DatabaseManager.now clock, and dividing the
        // difference by 1000 gives the seconds that WaitForSeconds needs.
        float eta = (finishTime - DatabaseManager.now) / 1000f;
        yield return new WaitForSeconds(eta);
        yield return null;
        
        hidePosition.z = 0;
        avatar.localPosition = hidePosition;
        yield return new WaitForSeconds(0.4f);
    }
    #endregion
}
