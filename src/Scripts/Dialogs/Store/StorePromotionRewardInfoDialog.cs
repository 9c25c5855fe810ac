/*
 * Modal dialog listing the gifts for one promotion goal. `open` is a coroutine the caller yields
 * on: it stores the event, goal index and received flag, and fills both scroll fields through
 * `show`. It then plays a bounce and a sound, and waits until cancel or confirm sets `result` to 1
 * before hiding. When `getReward` is true, the dialog shows a received-reward title, page and
 * confirm button; otherwise its title depends on the event type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StorePromotionRewardInfoDialog : UIDialog
{
    private DatabaseManager dbManager;

    private StorePromotionRewardInfoScrollAdder storePromotionRewardInfoScrollAdder;
    private StorePromotionTextScrollAdder storePromotionTextScrollAdder;
    private TextMeshEx title;
    private UIIcon getRewardPage;
    private UIButton confirmBtn;

    private StoreEventStaticInfoObject storeEventStaticInfoObject;
    private int rewardID;
    private bool getReward;

    /// <summary>
    /// -1 while waiting and 1 once a button is pressed; `open` resets it so an earlier press cannot
    /// end the next wait at once.
    /// </summary>
    private int result = -1;

    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        // Both scroll adders are found by child name and initialized once here.
        storePromotionRewardInfoScrollAdder = transform.Find("RewardScrollField").GetComponent<StorePromotionRewardInfoScrollAdder>();
        storePromotionRewardInfoScrollAdder.initializingAdder();
        storePromotionTextScrollAdder = transform.Find("TextScrollField").GetComponent<StorePromotionTextScrollAdder>();
        storePromotionTextScrollAdder.initializingAdder();
        title = transform.Find("Title/Label").GetComponent<TextMeshEx>();
        getRewardPage = transform.Find("GetRewardPage").GetComponent<UIIcon>();
        confirmBtn = transform.Find("ConfirmBtn").GetComponent<UIButton>();
        confirmBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "confirm"));
        // Cancel and confirm share `onExit`, so either one just ends the wait in `open`.
        UIEventListener closeEventListener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        closeEventListener.OnTapDelegateList += onExit;
        closeEventListener.OnPressEndDelegateList += onExit;

        closeEventListener = confirmBtn.GetComponent<UIEventListener>();
        closeEventListener.OnTapDelegateList += onExit;
        closeEventListener.OnPressEndDelegateList += onExit;

        UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());
        hide();
    }

    private void updateInfo()
    {
        // `rewardID` indexes both `gifts` and `condictions`, so it must be in range for both
        // arrays.
        storePromotionRewardInfoScrollAdder.setRewards(storeEventStaticInfoObject.gifts[rewardID]);
        storePromotionRewardInfoScrollAdder.updateInfo();
        storePromotionTextScrollAdder.setText(storeEventStaticInfoObject, rewardID, getReward);
        if (getReward)
        {
            title.setText(dbManager.localeString("dialogs", "storePromotions", "getRewardTitle"));
            getRewardPage.show();
            confirmBtn.show();
        }
        else
        {
            // Types 1 and 4 format the goal's condition value into the localized refill or
            // spending title; types 2, 3 and any other type use the event's own title.
            switch (storeEventStaticInfoObject.type)
            {
                case 1:
                    title.setText(string.Format(dbManager.localeString("dialogs", "storePromotions", "accumulatedRefill"), storeEventStaticInfoObject.condictions[rewardID]));
                    break;
                case 2:
                case 3:
                    title.setText(storeEventStaticInfoObject.title);
                    break;
                case 4:
                    title.setText(string.Format(dbManager.localeString("dialogs", "storePromotions", "accumulatedSpending"), storeEventStaticInfoObject.condictions[rewardID]));
                    break;
                default:
                    title.setText(storeEventStaticInfoObject.title);
                    break;
            }
            getRewardPage.hide();
            confirmBtn.hide();
        }
    }

    public IEnumerator open(StoreEventStaticInfoObject storeEventStaticInfoObject, int rewardID, bool getReward)
    {
        this.storeEventStaticInfoObject = storeEventStaticInfoObject;
        this.rewardID = rewardID;
        this.getReward = getReward;
        result = -1;
        show();

        // A new `BouncyEffect` component is added on each open to play the entrance animation.
        gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -.1f);
        SFXspeaker.play(gameObject, "SE_Fuse", .5f);
        // Polls once per frame until a button press sets `result` to 1.
        while (true)
        {
            if (result == 1)
            {
                break;
            }
            yield return null;
        }
        close();
    }

    /// <summary>
    /// Content is refreshed before the dialog becomes visible, so `open` must store its arguments
    /// before calling this.
    /// </summary>
    public override void show()
    {
        updateInfo();
        base.show();
    }

    public void close()
    {
        hide();
    }

    public override void hide()
    {
        // The received-reward page and confirm button are hidden explicitly, so the next
        // non-received view starts without them.
        getRewardPage.hide();
        confirmBtn.hide();
        base.hide();
    }

    public void onExit(GameObject go)
    {
        result = 1;
    }
}
