/*
 * Lays out the daily bonus list as bars, one per row of itemInRow slots. updateInfo copies
 * dbManager.dailyBonusList and creates any missing bars before any missing slots, because slots
 * take their y from their bar. It then gives each slot its bonus, its one-based day and its
 * received flag, sizes the content from the bar count and scrolls to the current row. Instances
 * are created only when the list grows and are never destroyed; surplus slots are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyBonusScrollAdder : UIScrollFieldAdder 
{
    /// <summary>
    /// DB manager
    /// </summary>
    private DatabaseManager dbManager;

    /// <summary>
    /// The dailyBonus display prefab.
    /// </summary>
    public Transform dailyBonusDisplayPrefab;

    /// <summary>
    /// The dailyBonus bar prefab.
    /// </summary>
    public Transform dailyBonusBarPrefab;

    /// <summary>
    /// Items
    /// </summary>
    private List<DailyBonusStaticInfo> dailyBonusList = new List<DailyBonusStaticInfo>();

    /// <summary>
    /// Public so DailyBonusDialog can reach a slot by its day index; index i holds day i + 1.
    /// </summary>
    public List<Transform> items = new List<Transform>();
    private List<Transform> barItems = new List<Transform>();

    private float specialBonusScale = 1.33f;

    /// <summary>
    /// Item in row
    /// </summary>
    public int itemInRow = 5;

    private float spacingGapX = 0.04f;
    private float spacingGapY = 0.16f;
    private float topBarPositionX = 4.55f;

    /// <summary>
    /// Initializing Script (if awake timing is not correct)
    /// </summary>
    public override void initializingAdder()
    {
        dbManager = DatabaseManager.getRuntime();
        base.initializingAdder();
    }

    /// <summary>
    /// Updates the item information.
    /// </summary>
    public override void updateInfo()
    {
        getItemList();

        // create new bar
        int barCount = Mathf.CeilToInt ((float)dailyBonusList.Count / (float)itemInRow);
        if (barItems.Count < barCount) {
            for(int i = barItems.Count ; i < barCount ; i ++) {
                createNewBar(i);
            }
        }

        // create new elements if its count is less then daily bonus count
        if (items.Count < dailyBonusList.Count)
        {
            for (int i = items.Count; i < dailyBonusList.Count; i ++)
            {
                createNewElement(i);
            }
        }

        // each element update
        for(int i = 0 ; i < items.Count ; i ++) {
            if (i < dailyBonusList.Count)
            {
                // A day counts as received when its zero-based index is below dailyBonusTimes, so
                // with 3 claims days 1 to 3 are marked.
                items[i].GetComponent<DailyBonusDisplay>().setDailyBonus(dailyBonusList[i].bonus , i + 1, (dbManager.tribeInfo.dailyBonusTimes > i ? true : false));
                showAnItem(items[i]);
            }
            else {
                hideAnItem(items[i]);
            }
        }

        // content size
        content.width = scrollField.width;
        content.height = padding.y + padding.w;
        content.height += barItems [0].GetComponent<UIComponent> ().height * barCount;
        content.height += (margin.y + margin.w) * barCount;
        // Integer division gives the row of the next bonus. With 5 per row, 12 claims give row 2,
        // which needs no scrolling, while 17 give row 3, which scrolls down by (row - 1) bar
        // heights plus margins.
        if (dbManager.tribeInfo.dailyBonusTimes / itemInRow < 3) {
            // first rows need no scrolling
            content.transform.localPosition = new Vector3 (0, 0, 0);
        }
        else {
            // change start position to current dailyBonus age
            float posY = padding.y + padding.w;
            posY += barItems [0].GetComponent<UIComponent> ().height * (dbManager.tribeInfo.dailyBonusTimes / itemInRow - 1);
            posY += (margin.y + margin.w) * (dbManager.tribeInfo.dailyBonusTimes / itemInRow - 1);
            // Clamps the offset so the view never scrolls past the bottom of the content.
            if (posY > content.height - scrollField.height) {
                content.transform.localPosition = new Vector3 (0, content.height - scrollField.height , 0);
            }
            else {
                content.transform.localPosition = new Vector3 (0, posY, 0);
            }
        }
    }

    /// <summary>
    /// Get item list
    /// </summary>
    private void getItemList() {
        // go and fetch list
        dailyBonusList.Clear();
        dailyBonusList.AddRange(dbManager.dailyBonusList);
    }

    /// <summary>
    /// Create new element
    /// </summary>
    protected override void createNewElement(int i)
    {
        Transform tmp = Transform.Instantiate(dailyBonusDisplayPrefab);
        tmp.GetComponent<DailyBonusDisplay>().initialize();
        items.Add(tmp);
        content.addChild(tmp.GetComponent<UIIcon>());

        // set pos
        Vector3 barPos = barItems [i / itemInRow].localPosition;
        Vector3 pos = new Vector3 (0, barPos.y, -0.2f);
        float width = tmp.GetComponent<UIComponent> ().width;
        float height = tmp.GetComponent<UIComponent> ().height;
        // The slot at row index 4 is the special bonus, which matches the default of 5 per row. It
        // is scaled by specialBonusScale, sits spacingGapX closer to the previous slot and
        // spacingGapY higher than a normal slot.
        if (i % itemInRow == 4) {
            // Last
            tmp.localScale = new Vector3(specialBonusScale, specialBonusScale, specialBonusScale);
            // Slots are created in index order, so items[i - 1] already holds the previous slot in
            // this row.
            pos.x = items [i - 1].localPosition.x;
            pos.x += width + margin.z + margin.x - spacingGapX;
            pos.y -= padding.y + margin.y + height / 2f - spacingGapY;

            // reset scale of text & icon
            Transform title = tmp.Find("DayTitle");
            // Dividing by the scale keeps the title and item info at normal size inside the
            // enlarged slot: 1 / 1.33 is about 0.75.
            float newScale = 1 / specialBonusScale;
            tmp.Find ("ItemDisplay/ItemInfo").localScale = new Vector3(newScale, newScale, newScale);
            title.localScale = new Vector3(newScale, newScale, newScale);
            title.localPosition = new Vector3 (0, 0.33f, -0.3f);
        }
        else {
            // The first slot of a row starts at the left padding plus margin plus half its width.
            if (i % itemInRow == 0) {
                // First
                pos.x = padding.x + margin.x + width / 2f;
            }
            else {
                // others 
                pos.x = items [i - 1].localPosition.x;
                pos.x += width + margin.z + margin.x;
            }
            pos.y -= padding.y + margin.y + height / 2f;
        }
        tmp.localPosition = pos;
    }

    /// <summary>
    /// Bars stack downward at x topBarPositionX. Bar 0 sits padding, margin and half its height
    /// below the top, and each later bar sits one height plus the vertical margins below the
    /// previous one.
    /// </summary>
    protected void createNewBar(int i) {
        Transform tmp = Transform.Instantiate(dailyBonusBarPrefab);
        barItems.Add(tmp);
        content.addChild(tmp.GetComponent<UIIcon>());

        // set pos
        Vector3 pos = new Vector3 (topBarPositionX, 0, -0.01f);
        float height = tmp.GetComponent<UIComponent> ().height;
        if (i == 0) {
            pos.y = 0 - (padding.y + margin.y + height / 2f);
            // Only the first bar moves its Shackle child, giving it the bar's own x and y with z
            // 50.
            tmp.transform.Find("Shackle").localPosition = new Vector3(pos.x, pos.y, 50f);
        }
        else {
            pos.y = barItems [i - 1].localPosition.y;
            pos.y -= height + margin.w + margin.y;
        }
        tmp.localPosition = pos;
    }
}
