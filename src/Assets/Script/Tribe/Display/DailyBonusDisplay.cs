/*
 * Shows one day slot in the daily bonus grid: its item, a DayNN title and masks that mark it as
 * received. setDailyBonus only stores data, and the view is rebuilt when show calls updateInfo.
 * getDailyBonus is the claim animation: a footprint flies from the camera position into the slot,
 * and then the slot switches to received. setCutoff passes clipping on to the child icons, and
 * includes the footprint only once the day is received.
 */
using UnityEngine;
using System.Collections;

public class DailyBonusDisplay : UIIcon
{
    /// <summary>
    /// Day label
    /// </summary>
    private TextMeshEx title;

    /// <summary>
    /// mask
    /// </summary>
    private UIIcon titleMask;

    private UIIcon itemMask;

    private UIIcon checkIcon;

    private UIIcon footprintIcon;

    /// <summary>
    /// Item display
    /// </summary>
    private ItemDisplay item;

    private ItemInfoObject dailyBonus;

    private int date;
    private bool isGet;

    /// <summary>
    /// Initialize
    /// </summary>
    public void initialize()
    {
        title = transform.Find("DayTitle/Label").GetComponent<TextMeshEx>();
        titleMask = transform.Find("DayTitle/DayTitleCover").GetComponent<UIIcon>();
        itemMask = transform.Find("ItemMask").GetComponent<UIIcon>();
        checkIcon = itemMask.transform.Find("Check").GetComponent<UIIcon>();
        footprintIcon = itemMask.transform.Find("Footprint").GetComponent<UIIcon>();

        item = transform.Find("ItemDisplay").GetComponent<ItemDisplay>();
        item.initialize(true);
    }

    public void setDailyBonus(ItemInfoObject dailyBonus, int date, bool isGet)
    {
        this.dailyBonus = dailyBonus;
        this.date = date;
        this.isGet = isGet;
    }

    /// <summary>
    /// Update info
    /// </summary>
    private void updateInfo()
    {
        // If setDailyBonus has not supplied data, show leaves the previous visuals as they are.
        if (dailyBonus == null)
        {
            return;
        }

        item.setItem(dailyBonus);
        // date is one-based and padded to two digits, so 7 gives "Day07".
        title.setText("Day" + date.ToString("00"));

        if (isGet) {
            titleMask.show();
            itemMask.show();
            checkIcon.show();
        }
        else {
            titleMask.hide();
            itemMask.hide();
            checkIcon.hide();
        }
        // Every rebuild hides the footprint; within this class, only getDailyBonus shows it.
        footprintIcon.hide ();
    }

    public override void show()
    {
        updateInfo();
        base.show();
    }

    public override void hide()
    {
        titleMask.hide();
        itemMask.hide();
        checkIcon.hide();
        footprintIcon.hide();

        base.hide();
    }
    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
        titleMask.setCutoff(_cutoff, _cutoffArea);
        itemMask.setCutoff(_cutoff, _cutoffArea);
        checkIcon.setCutoff (_cutoff, _cutoffArea);
        if (isGet) {
            footprintIcon.setCutoff(_cutoff, _cutoffArea);
        }

        base.setCutoff (_cutoff, _cutoffArea);
    }
    public IEnumerator getDailyBonus() {
        // The footprint starts at the camera's position at 20 times its scale, 0.1 in front of its
        // own z, and shrinks to scale 1 at its original local position.
        Vector3 startPos = CameraControl.getRuntime ().transform.position;
        Vector3 endPos = footprintIcon.transform.localPosition;
        startPos.z = footprintIcon.transform.position.z - 0.1f;
        footprintIcon.transform.position = startPos;
        footprintIcon.transform.localScale = Vector3.one * 20f;
        footprintIcon.show ();
        
        yield return StartCoroutine(AnimationManager.smoothMove(footprintIcon.transform, endPos, Vector3.one, 0.5f, 0.9f));

        isGet = true;
        // Reapplying the cutoff after isGet becomes true extends clipping to the footprint, which
        // setCutoff skips for days not yet received.
        setCutoff (true, cutoffArea);
        titleMask.show ();
        itemMask.show ();
    }

    
}
