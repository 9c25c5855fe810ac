/*
 * Shows the result of an exploration. open adds every result item to the tribe, fills a main
 * reward and six bonus slots, and shows the dialog with a bounce. It then waits as a coroutine
 * until Confirm turns on the trigger, and hides. A caller yielding on open resumes once the player
 * confirms.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ExploreRewardsDialog : UIDialog {

    private DatabaseManager dbManager;

    private TextMeshEx rewardName;
    private SpriteRenderer mainReward;
    private TextMeshEx rewardDesc;
    public PvEGiftDisplay[] rewards;

    /// <summary>
    /// Turned on by the Confirm button and reset at each open, so an earlier confirm cannot end a
    /// new wait.
    /// </summary>
    public CoroutineUtility.Trigger confirm = new CoroutineUtility.Trigger();

    public ExploreRewardsDialog() {}

    public override void initialize() {
        dbManager = DatabaseManager.getRuntime();

        rewardName = transform.Find("RewardName").GetComponent<TextMeshEx>();
        mainReward = transform.Find("MainReward").GetComponent<SpriteRenderer>();
        rewardDesc = transform.Find("RewardDesc").GetComponent<TextMeshEx>();
        for (int i = 0; i < rewards.Length; i++) {
            rewards[i].initialize();
        }

        transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "exploreReward", "title"));
        transform.Find("GetThisTime").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "exploreReward", "getThisTime"));
        transform.Find("Bonus").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "exploreReward", "bonus"));
        transform.Find("Confirm/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "confirm"));
        //*Listeners
        UIEventListener evtLs = transform.Find("Confirm").GetComponent<UIEventListener>();
        evtLs.OnTapDelegateList += confirm.turnOn;
        evtLs.OnPressEndDelegateList += confirm.turnOn;

        hide();
    }

    /// <summary>
    /// Open specified item in formatted list.
    /// </summary>
    public IEnumerator open(ItemInfoObject[] resultItem) {
        for (int i = 0; i < resultItem.Length; i++) {
            // Items are added before the dialog shows, whether or not the player confirms.
            resultItem[i].addToTribe(dbManager.tribeInfo);
        }
        confirm.reset();
        updateInfo(resultItem);
        show();

        gameObject.AddComponent<BouncyEffect>().begin(.4f, 1.5f, 1.5f, .05f, -.1f);
        SFXspeaker.play(gameObject, "SE_Fuse", .5f);//*SE

        // Polls the trigger once per frame; yield return null resumes on the next frame.
        while (true) {
            if (confirm.isOn()) {
                break;
            }
            yield return null;
        }
        hide();
    }

    private void updateInfo(ItemInfoObject[] resultItem) {
        List<ItemInfoObject> itemList = new List<ItemInfoObject>();
        itemList.AddRange(resultItem);
        // The main reward is the first item with type 500 or more; it is removed so the rest fill
        // the bonus slots.
        ItemInfoObject mainItem = itemList.Find(x => x.type >= 500);
        rewardName.setText(dbManager.localeString("items", ((DatabaseManager.ItemType)mainItem.type).ToString(), "name"));
        mainReward.sprite = dbManager.getItemIcon(mainItem.type);
        rewardDesc.setText(dbManager.localeString("items", ((DatabaseManager.ItemType)mainItem.type).ToString(), "desc"));

        itemList.Remove(mainItem);
        // Fills exactly six slots, so rewards needs at least six entries; leftover slots get null
        // and items past six are not shown, e.g. four items with one main reward fill slots 0-2
        // and clear 3-5.
        for (int i = 0; i < 6; i++) {
            if (i < itemList.Count) {
                rewards[i].setGift(itemList[i]);
            } else {
                rewards[i].setGift(null);
            }
        }
    }
}
