/*
 * Shows a level-up preview for one house and reports the player's choice back to a coroutine
 * caller. open fills the labels, shows the dialog and then yields each frame until confirm or
 * cancel changes result from -1 to 1 or 0. It then passes that value to the callback. Ordinary
 * houses show HP-multiplier and capacity growth; every other type shows base HP and DPS growth.
 * Cost and required tribe level are coloured by whether the tribe meets them, but only the level
 * requirement enables or disables confirm.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UpgradeComfirmDialog : UIDialog
{
    private DatabaseManager dbManager;

    /// <summary>
    /// -1 while waiting, 1 after confirm, 0 after cancel; open polls this value.
    /// </summary>
    private int result = -1;
    private House house;

    private UIIcon headIcon;
    private UILabel prvLv;
    private UILabel nxtLv;
    private UILabel capacityGrow;
    private UILabel hpGrow;
    private UILabel dpsGrow;
    private UILabel cost;
    private UILabel requireLv;

    private UIButton confirmBtn;
    private UIButton cancelBtn;

    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();

        headIcon = transform.Find("LittlemanHead").GetComponent<UIIcon>();
        prvLv = transform.Find("PrvLevel").GetComponent<UILabel>();
        nxtLv = transform.Find("NxtLevel").GetComponent<UILabel>();
        capacityGrow = transform.Find("CapacityGrow").GetComponent<UILabel>();
        hpGrow = transform.Find("HPgrow").GetComponent<UILabel>();
        dpsGrow = transform.Find("DPSgrow").GetComponent<UILabel>();
        cost = transform.Find("Cost").GetComponent<UILabel>();
        requireLv = transform.Find("RequireLv").GetComponent<UILabel>();
        confirmBtn = transform.Find("Confirm").GetComponent<UIButton>();
        confirmBtn.GetComponent<UIEventListener>().OnTapDelegateList += confirm;
        cancelBtn = transform.Find("Cancel").GetComponent<UIButton>();
        cancelBtn.GetComponent<UIEventListener>().OnTapDelegateList += cancel;

        transform.Find("CostLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "house", "levelupCost"));
        transform.Find("RequireLvLabel").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "house", "tribeLevel"));
        confirmBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "confirm"));
        cancelBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "cancel"));
        hide();
                
        // The type-specific widgets start hidden, and updateInfo shows the ones that apply.
        headIcon.hide();
        capacityGrow.hide();
        dpsGrow.hide();
    }

    /// <summary>
    /// Must be run as a coroutine, or the callback is never reached. Resetting result first keeps
    /// an earlier answer from ending the wait at once.
    /// </summary>
    public IEnumerator open(House house, Action<int> res)
    {
        this.house = house;
        result = -1;
        updateInfo();
        show();
        while(result == -1)
            yield return null;
        res(result);
    }

    public void updateInfo()
    {
        DatabaseManager.HouseType type = (DatabaseManager.HouseType)house.type;
        // houseSettings is indexed by type, then by level, and the current level must be present.
        // When level+1 is absent, next falls back to current, so every growth is zero and no (+n)
        // suffix appears.
        HouseStaticInfoObject prevHouseStaticInfo = dbManager.houseSettings[house.type][house.level];
        HouseStaticInfoObject nextHouseStaticInfo =
            dbManager.houseSettings[house.type].ContainsKey(house.level + 1) ?
            dbManager.houseSettings[house.type][house.level + 1] : prevHouseStaticInfo;

        prvLv.text = "LV:" + prevHouseStaticInfo.level;
        nxtLv.text = "LV:" + nextHouseStaticInfo.level;
        // Capacity going from 10 to 12 gives a growth of 2, displayed as :12(+2).
        int capacityGrowth = nextHouseStaticInfo.maxCapacity - prevHouseStaticInfo.maxCapacity;
        float hpGrowth = nextHouseStaticInfo.hpMultiplier - prevHouseStaticInfo.hpMultiplier;
        float hpPointGrowth = nextHouseStaticInfo.baseHP - prevHouseStaticInfo.baseHP;
        float dpsPointGrowth = nextHouseStaticInfo.baseAtk - prevHouseStaticInfo.baseAtk;

        if(type == DatabaseManager.HouseType.house)
        {
            // The multiplier is shown with one decimal: going from 1.5 to 1.8 displays
            // HP:1.8X(+0.3).
            string tempText = "<color=#bb0016ff>HP</color>:" + nextHouseStaticInfo.hpMultiplier.ToString("0.0") + "X";
            if (hpGrowth != 0)
                tempText += "<color=#30a930ff>(+" + hpGrowth.ToString("0.0") + ")</color>";
            hpGrow.text = tempText;
            tempText = ":" + nextHouseStaticInfo.maxCapacity;
            if (capacityGrowth != 0)
                tempText += "<color=#30a930ff>(+" + capacityGrowth + ")</color>";
            capacityGrow.text = tempText;

            headIcon.show();
            capacityGrow.show();
            dpsGrow.hide();
        }
        else
        {
            // baseHP and baseAtk are printed as they are, while their growth is rounded to whole
            // numbers.
            string tempText = "<color=#bb0016ff>HP</color>:" + nextHouseStaticInfo.baseHP;
            if (hpPointGrowth != 0)
                tempText += "<color=#30a930ff>(+" + hpPointGrowth.ToString("0") + ")</color>";
            hpGrow.text = tempText;
            tempText = "<color=#ffc600ff>DPS</color>:" + nextHouseStaticInfo.baseAtk;
            if (dpsPointGrowth != 0)
                tempText += "<color=#30a930ff>(+" + dpsPointGrowth.ToString("0") + ")</color>";
            dpsGrow.text = tempText;

            headIcon.hide();
            capacityGrow.hide();
            dpsGrow.show();
        }
        
        string costStr;
        // Gold when the tribe's coins cover the cost, red otherwise; this sets colour only. The
        // ###### format prints no digits for a cost of 0.
        if(dbManager.tribeInfo.coin >= nextHouseStaticInfo.upRequireResource)
            costStr = "<color=#ffc600ff>";
        else
            costStr = "<color=#bb0016ff>";
        costStr += nextHouseStaticInfo.upRequireResource.ToString("######") + "</color>";
        cost.text = costStr;
        
        // Built in pieces onto an emptied label: an opening colour tag, the required level, then
        // the closing tag.
        requireLv.text = string.Empty;
        if(dbManager.tribeInfo.tribalLevel >= nextHouseStaticInfo.upRequireLv)
            requireLv.text += "<color=#ffffffff>";
        else
            requireLv.text += "<color=#bb0016ff>";
        requireLv.text += nextHouseStaticInfo.upRequireLv.ToString() + "</color>";

        // Confirm is enabled only when the tribal level meets the requirement for the next level.
        if(dbManager.tribeInfo.tribalLevel >= nextHouseStaticInfo.upRequireLv)
        {
            confirmBtn.enabled = true;
            confirmBtn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1f, 1f, 1f, 1f);
        }
        else 
        {
            confirmBtn.enabled = false;
            confirmBtn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }

    }

    /// <summary>
    /// Setting result ends the wait loop in open on its next frame. Hiding the dialog and the
    /// type-specific widgets leaves the next open to show only what updateInfo picks; cancel does
    /// the same with 0.
    /// </summary>
    public void confirm(GameObject go)
    {
        result = 1;
        hide();
        headIcon.hide();
        capacityGrow.hide();
        dpsGrow.hide();
    }
    public void cancel(GameObject go)
    {
        result = 0;
        hide();
        headIcon.hide();
        capacityGrow.hide();
        dpsGrow.hide();
    }
}
