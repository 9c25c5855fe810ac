/*
 * Shows one store promotion as a card that toggles between a bare poster and an overlay. The
 * overlay holds titles, buttons and, for event types 1 and 4, a progress bar with reward boxes.
 * `setPromotionInfo` binds the static event data to the live entry with the same id from the shop
 * database and redraws. Taps on the card or cancel flip the overlay, while the two buttons hand
 * off to `StoreDialog` for the cash store or the reward info. Reward boxes are pooled children of
 * the progress bar and write `lastGotRewardNum` back into this display, which
 * `checkProgressSituation` then reads to size the bar and place the marker.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StorePromotionDisplay : UIIcon
{
    /// <summary>
    /// `showPromotionInfo` applies the layout chosen by `promotionpage` and then flips it, so
    /// successive calls alternate between the overlay and the bare card.
    /// </summary>
    private enum PromotionInfoPages
    {
        poster,
        detail,
    }

    private DatabaseManager dbManager;
    private MenuDialogs menudialogs;
    private StoreDialog storeDialog;


    public UIButton goToSoulStoneShopButton;
    public TextMeshEx goToSoulStoneShopLabel;
    public UIButton checkRewardButton;
    public TextMeshEx checkRewardButtonLabel;
    public UIButton cancelButton;
    public UILabel mainTitle;
    public TextMeshEx mainTitleLabel;
    public UILabel subTitle;
    public TextMeshEx subTitleLabel;
    public UILabel hint;
    public UILabel currentSoulNum;
    public TextMeshEx currentSoulNumLabel;
    public UILabel lastRequireSoulNum;
    public TextMeshEx lastRequireSoulNumLabel;
    public UIIcon promotionProgress;
    public HealthBar promotionProgressBar;
    public UIIcon eventPromotion;
    public SpriteRenderer eventBgPromotion;
    public UIIcon eventBgDark;
    public Transform currentProgressPointHint;
    public UIIcon currentProgressPoint;

    private StoreEventDynamicInfoObejct storeEvent;
    private StoreEventStaticInfoObject storeEventData;

    /// <summary>
    /// Index of the goal that progress is measured from. It is written by
    /// `StorePromotionRewardBoxDisplay.setRewardBox` and never reset here, so when no box writes
    /// it, the value from an earlier redraw stays.
    /// </summary>
    public int lastGotRewardNum = 0;

    public Transform rewardBoxPrefab;

    private PromotionInfoPages promotionpage;
    /// <summary>
    /// Pool of instantiated reward boxes; it only grows, and surplus boxes are hidden rather than
    /// destroyed.
    /// </summary>
    private List<Transform> items = new List<Transform>();

    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        // `StoreDialog` is looked up by object name, so a scene without an object of that name
        // throws here.
        storeDialog = GameObject.Find("StoreDialog").GetComponent<StoreDialog>();

        goToSoulStoneShopLabel.setText(dbManager.localeString("dialogs", "storePromotions", "goToSoulStoneShop"));

        hint.transform.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "storePromotions", "checkRewardHint"));

        checkRewardButtonLabel.setText(dbManager.localeString("dialogs", "storePromotions", "checkRewardTitle"));

        promotionProgressBar.initialize(1.0f);

        UIEventListener closeEventListener = transform.GetComponent<UIEventListener>();
        // Taps on the card and on cancel both toggle the overlay. The card's own collider is
        // disabled while the overlay is up, so then only cancel closes it.
        closeEventListener.OnTapDelegateList += switchPromotionInfo;
        closeEventListener.OnPressEndDelegateList += switchPromotionInfo;

        closeEventListener = cancelButton.transform.GetComponent<UIEventListener>();
        closeEventListener.OnTapDelegateList += switchPromotionInfo;
        closeEventListener.OnPressEndDelegateList += switchPromotionInfo;

        closeEventListener = goToSoulStoneShopButton.transform.GetComponent<UIEventListener>();
        closeEventListener.OnTapDelegateList += goToSoulStoneShop;
        closeEventListener.OnPressEndDelegateList += goToSoulStoneShop;

        closeEventListener = checkRewardButton.transform.GetComponent<UIEventListener>();
        closeEventListener.OnTapDelegateList += checkPromotionReward;
        closeEventListener.OnPressEndDelegateList += checkPromotionReward;

        // Starts hidden; `show` sets the page state before the first toggle.
        hide();
    }

    /// <summary>
    /// Redraws the text and, for types 1 and 4, the reward boxes and progress. It then calls
    /// `showPromotionInfo`, so each redraw also flips the overlay state.
    /// </summary>
    private void updateInfo()
    {
        mainTitleLabel.setText(storeEventData.title);
        subTitleLabel.setText(storeEventData.subtitle);

        if (storeEventData.type == 1 || storeEventData.type == 4)
        {
            currentSoulNumLabel.setText(string.Format("= <color=#D89FFFFF>{0}</color> ", storeEvent.amount));
            // The right label shows the last condition, which is the top goal when the conditions
            // ascend.
            lastRequireSoulNumLabel.setText(string.Format("<color=#D89FFFFF>Max</color> = <color=#D89FFFFF>{0}</color>", storeEventData.condictions[storeEventData.condictions.Length - 1]));

            // Must run before `checkProgressSituation`, because setting each box updates
            // `lastGotRewardNum`, which the progress calculation reads.
            getPromotionRewardBox();

            float storeEventProgress = checkProgressSituation();

            promotionProgressBar.setHPimmed(storeEventProgress);

            // The marker moves along x by twice the Health icon's width times the progress
            // fraction, the same scale the reward boxes use; for example, width 1 and progress 0.5
            // put it at x = 1, with y and z fixed.
            Vector3 currentProgressPointHintPos = new Vector3(0, 0.234f, -0.2f);
            currentProgressPointHintPos.x += currentProgressPointHint.parent.Find("Health").GetComponent<UIIcon>().width * storeEventProgress * 2;
            currentProgressPointHint.localPosition = currentProgressPointHintPos;
        }

        showPromotionInfo();
    }

    /// <summary>
    /// If no live event has the same id, `storeEvent` keeps whatever it held before, which is null
    /// on first use.
    /// </summary>
    public void setPromotionInfo(StoreEventStaticInfoObject storeEventData)
    {
        this.storeEventData = storeEventData;

        foreach (var storeEvent in dbManager.shop.storeEvents)
        {
            if (storeEvent.id == storeEventData.id)
            {
                this.storeEvent = storeEvent;
                break;
            }
        }

        updateInfo();
    }

    private void showPromotionInfo()
    {
        switch (promotionpage)
        {
            // This branch brings up the overlay, disables the card's collider and records an
            // analytics event under the event id; the next call takes the other branch.
            case PromotionInfoPages.poster:
                #region Poster Elements

                mainTitle.show();
                subTitle.show();

                cancelButton.show();
                goToSoulStoneShopButton.show();
                eventBgDark.show();
                // Types 1 and 4 lay out the progress view with one shop button. Other types hide
                // the progress parts and place the shop and reward-info buttons side by side.
                if (storeEventData.type == 1 || storeEventData.type == 4)
                {
                    mainTitle.transform.localPosition = new Vector3(0, 0.93f, -0.2f);
                    subTitle.transform.localPosition = new Vector3(0, 0.54f, -0.2f);
                    goToSoulStoneShopButton.transform.localPosition = new Vector3(-0.002f, -1.091f, -1.3f);

                    hint.show();
                    currentSoulNum.show();
                    lastRequireSoulNum.show();

                    promotionProgress.show();
                    currentProgressPoint.show();

                    checkRewardButton.hide();
                }
                else
                {
                    mainTitle.transform.localPosition = new Vector3(0, 0.11f, -0.2f);
                    subTitle.transform.localPosition = new Vector3(0, -0.28f, -0.2f);
                    goToSoulStoneShopButton.transform.localPosition = new Vector3(0.65f, -1.043f, -1.3f);
                    checkRewardButton.transform.localPosition = new Vector3(-0.65f, -1.043f, -1.3f);

                    hint.hide();
                    currentSoulNum.hide();
                    lastRequireSoulNum.hide();

                    promotionProgress.hide();
                    currentProgressPoint.hide();

                    checkRewardButton.show();
                }

                transform.GetComponent<Collider2D>().enabled = false;
                promotionpage = PromotionInfoPages.detail;
                #endregion
                AnalyticsManager.depositEvent(storeEventData.id.ToString());
                break;
            // Hides every overlay element and re-enables the card's collider, so the next tap on
            // the card opens the overlay again.
            case PromotionInfoPages.detail:
                #region Detail Elements

                mainTitle.hide();
                subTitle.hide();

                hint.hide();

                cancelButton.hide();
                goToSoulStoneShopButton.hide();
                checkRewardButton.hide();

                currentSoulNum.hide();
                lastRequireSoulNum.hide();

                promotionProgress.hide();
                eventBgDark.hide();
                currentProgressPoint.hide();

                transform.GetComponent<Collider2D>().enabled = true;
                promotionpage = PromotionInfoPages.poster;
                #endregion
                break;
        }
    }

    /// <summary>
    /// Grows the pool to one box per condition, then sets and shows the first `condictions.Length`
    /// boxes and hides the rest. Boxes are set in index order, which decides whose write to
    /// `lastGotRewardNum` is kept.
    /// </summary>
    private void getPromotionRewardBox()
    {
        if (items.Count < storeEventData.condictions.Length)
        {
            for (int i = items.Count; i < storeEventData.condictions.Length; i++)
            {
                createNewElement(i);
            }
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (i < storeEventData.condictions.Length)
            {
                items[i].GetComponent<StorePromotionRewardBoxDisplay>().setRewardBox(storeEventData, storeEvent);
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }
    }

    protected void createNewElement(int i)
    {
        Transform item = Object.Instantiate(rewardBoxPrefab) as Transform;
        item.GetComponent<StorePromotionRewardBoxDisplay>().initialize(i, this);
        items.Add(item);
        promotionProgressBar.transform.GetComponent<UIIcon>().addChild(item.GetComponent<UIIcon>());

        // Odd-indexed boxes mirror their label's y, so labels alternate sides of the bar.
        if (i % 2 != 0)
        {
            Vector3 labelPosition = item.Find("Label").localPosition;
            labelPosition.y = -labelPosition.y;
            item.Find("Label").localPosition = labelPosition;
        }
    }

    /// <summary>
    /// Pushes the box back to z 50 instead of deactivating it; `showAnItem` returns it to z -0.3.
    /// </summary>
    protected void hideAnItem(Transform i)
    {
        Vector3 p = i.localPosition;
        p.z = 50f;
        i.localPosition = p;
    }

    protected void showAnItem(Transform i)
    {
        Vector3 p = i.localPosition;
        p.z = -3e-1f;
        i.localPosition = p;
    }

    /// <summary>
    /// Progress is the segment index plus the fraction covered within that segment, divided by the
    /// number of conditions n, so it lines up with box i drawn at (i+1)/n of the bar. Below the
    /// first goal it is `amount / condictions[0] / n`. With conditions 100, 300, 600: amount 50
    /// gives 50/100/3 ≈ 0.17; amount 200 leaves `lastGotRewardNum` at 0 and gives (1 + 100/200)/3 =
    /// 0.5; amount 400 sets it to 1 and gives (2 + 100/300)/3 ≈ 0.78.
    /// </summary>
    private float checkProgressSituation()
    {
        int preNum = lastGotRewardNum + 1;
        // `currentNum` clamps a negative index to 0.
        int currentNum = lastGotRewardNum > 0 ? lastGotRewardNum : 0;
        int targetNum = 0;

        if (currentNum == 0 && storeEvent.amount < storeEventData.condictions[lastGotRewardNum])
        {
            targetNum = 0;
        }
        else
        {
            targetNum = lastGotRewardNum + 1;
        }

        if (targetNum == 0)
        {
            return (storeEvent.amount / (float)storeEventData.condictions[targetNum]) * (1.0f / storeEventData.condictions.Length);
        }

        return (preNum + (float)(storeEvent.amount - storeEventData.condictions[currentNum]) / (storeEventData.condictions[targetNum] - storeEventData.condictions[currentNum])) * (1.0f / storeEventData.condictions.Length);
    }

    /// <summary>
    /// Setting `promotionpage` before `updateInfo` makes `show` always start on the bare card,
    /// because `updateInfo`'s toggle then takes the branch that hides the overlay.
    /// </summary>
    public override void show()
    {
        promotionpage = PromotionInfoPages.detail;
        updateInfo();
        base.show();
    }

    /// <summary>
    /// Hides every overlay element along with the card; `promotionpage` is left as is, and `show`
    /// resets it.
    /// </summary>
    public override void hide()
    {
        mainTitle.hide();
        subTitle.hide();

        hint.hide();

        cancelButton.hide();
        goToSoulStoneShopButton.hide();
        checkRewardButton.hide();

        currentSoulNum.hide();
        lastRequireSoulNum.hide();

        promotionProgress.hide();
        eventBgDark.hide();
        currentProgressPoint.hide();

        base.hide();
    }

    /// <summary>
    /// Passes the clipping area to each overlay element as well as to the card itself.
    /// </summary>
    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
    {
        mainTitle.setCutoff(_cutoff, _cutoffArea);
        subTitle.setCutoff(_cutoff, _cutoffArea);

        hint.setCutoff(_cutoff, _cutoffArea);

        cancelButton.setCutoff(_cutoff, _cutoffArea);
        goToSoulStoneShopButton.setCutoff(_cutoff, _cutoffArea);
        checkRewardButton.setCutoff(_cutoff, _cutoffArea);

        currentSoulNum.setCutoff(_cutoff, _cutoffArea);
        lastRequireSoulNum.setCutoff(_cutoff, _cutoffArea);

        promotionProgress.setCutoff(_cutoff, _cutoffArea);
        eventBgDark.setCutoff(_cutoff, _cutoffArea);
        currentProgressPoint.setCutoff(_cutoff, _cutoffArea);

        base.setCutoff(_cutoff, _cutoffArea);
    }

    private void switchPromotionInfo(GameObject go)
    {
        showPromotionInfo();
    }

    /// <summary>
    /// Records a "Join" analytics event and opens the cash store through `StoreDialog`.
    /// </summary>
    private void goToSoulStoneShop(GameObject go)
    {
        AnalyticsManager.depositEvent(storeEventData.id.ToString(), "Join");
        storeDialog.openCashStore(go);
    }

    /// <summary>
    /// The reward-info button always shows the last goal's reward, marked as not received.
    /// </summary>
    private void checkPromotionReward(GameObject go)
    {
        AnalyticsManager.depositEvent(storeEventData.id.ToString(), "Info");
        int finalRewardID = storeEventData.condictions.Length - 1;
        showPromotionReward(finalRewardID, false);
    }

    /// <summary>
    /// Also called by the reward boxes; the request is forwarded to `StoreDialog`.
    /// </summary>
    public void showPromotionReward(int rewardID, bool getReward)
    {
        storeDialog.showStoreEventRewardInfo(storeEventData, rewardID, getReward);
    }
}
