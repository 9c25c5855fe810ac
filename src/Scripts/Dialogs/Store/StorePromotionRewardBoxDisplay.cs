/*
 * One reward box on a promotion's progress bar. `setRewardBox` places the box by its index and
 * picks its sprite by whether the live amount has reached its condition. The current goal's box
 * also reports the goal back to `StorePromotionDisplay` through `lastGotRewardNum`. Tapping a box
 * that is not yet reached asks the owner to show that reward's info.
 */
using UnityEngine;

public class StorePromotionRewardBoxDisplay : UIIcon
{
    private StorePromotionDisplay storePromotionDisplay;
    private SpriteRenderer openRewardBox;
    public Sprite openBox;
    public Sprite normalRewardBox;
    public Sprite lastNormalRewardBox;
    public Sprite gotRewardBox;
    public Sprite gotLastRewardBox;
    private StoreEventStaticInfoObject storeEventData;
    private int rewardID;
    /// <summary>
    /// True once the amount reaches this box's condition; a box in that state ignores taps.
    /// </summary>
    private bool getReward; // 獎勵是否領完

    /// <summary>
    /// Must be called once per box before `setRewardBox`; the index set here decides both the box's
    /// position and which condition it stands for.
    /// </summary>
    public void initialize(int rewardID, StorePromotionDisplay storePromotionDisplay)
    {
        this.storePromotionDisplay = storePromotionDisplay;
        this.rewardID = rewardID;
        openRewardBox = transform.Find("OpenRewardBox").GetComponent<SpriteRenderer>();

        UIEventListener closeEventListener = transform.GetComponent<UIEventListener>();
        closeEventListener.OnTapDelegateList += checkPromotionReward;
        closeEventListener.OnPressEndDelegateList += checkPromotionReward;
    }

    public void setRewardBox(StoreEventStaticInfoObject storeEventData, StoreEventDynamicInfoObejct storeEvent)
    {
        Vector3 p = new Vector3(0, 0, -0.5f);

        // The box sits at (rewardID + 1) / n of twice the parent's width, so the last box lands at
        // the end; for example, width 1, n = 3 and rewardID 0 give x ≈ 0.67.
        float pw = transform.parent.GetComponent<UIIcon>().width;
        float px = p.x + pw * ((rewardID + 1) / (float)storeEventData.condictions.Length) * 2;
        p.x = px;

        transform.localPosition = p;

        // `pre` is the previous index, clamped to 0 for the first box.
        int pre = rewardID - 1 > 0 ? rewardID - 1 : 0;
        // check reward status
        if (rewardID != storeEventData.condictions.Length - 1)
        {
            //reach this goal
            if (storeEvent.amount >= storeEventData.condictions[rewardID])
            {
                transform.GetComponent<SpriteRenderer>().sprite = gotRewardBox;
                openRewardBox.sprite = null;
                getReward = true;
            }
            else
            {
                transform.GetComponent<SpriteRenderer>().sprite = normalRewardBox;

                // The open-box overlay marks the current goal: box 0 when nothing is reached,
                // otherwise the unreached box whose previous condition is already passed. With
                // ascending conditions, that is the first unreached box. That box also sets the
                // owner's `lastGotRewardNum`. An amount exactly equal to the previous condition
                // marks no box.
                if (rewardID == 0)
                {
                    openRewardBox.sprite = openBox;
                    storePromotionDisplay.lastGotRewardNum = rewardID;
                }
                else if (storeEventData.condictions[pre] < storeEvent.amount)
                {
                    openRewardBox.sprite = openBox;
                    storePromotionDisplay.lastGotRewardNum = pre;
                }
                else if (storeEvent.amount <= storeEventData.condictions[pre])
                {
                    openRewardBox.sprite = null;
                }

                getReward = false;
            }
            // Regular boxes show their condition value; the last box shows "Max" instead.
            transform.Find("Label").GetComponent<TextMeshEx>().setText(storeEventData.condictions[rewardID].ToString());
        }
        else
        {
            //reach this goal
            if (storeEvent.amount >= storeEventData.condictions[rewardID])
            {
                transform.GetComponent<SpriteRenderer>().sprite = gotLastRewardBox;
                openRewardBox.sprite = null;
                getReward = true;
            }
            else
            {
                // The last box uses its own sprites but the same goal rules.
                transform.GetComponent<SpriteRenderer>().sprite = lastNormalRewardBox;

                if (rewardID == 0)
                {
                    openRewardBox.sprite = openBox;
                    storePromotionDisplay.lastGotRewardNum = pre;
                }
                else if (storeEventData.condictions[pre] < storeEvent.amount)
                {
                    openRewardBox.sprite = openBox;
                    storePromotionDisplay.lastGotRewardNum = pre;
                }
                else if (storeEvent.amount <= storeEventData.condictions[pre])
                {
                    openRewardBox.sprite = null;
                }

                getReward = false;
            }
            transform.Find("Label").GetComponent<TextMeshEx>().setText("Max");
        }
    }

    /// <summary>
    /// Only boxes not yet reached open the info dialog, always with `getReward` false.
    /// </summary>
    private void checkPromotionReward(GameObject go)
    {
        if (getReward)
        {
            return;
        }

        storePromotionDisplay.showPromotionReward(rewardID, getReward);
    }
}
