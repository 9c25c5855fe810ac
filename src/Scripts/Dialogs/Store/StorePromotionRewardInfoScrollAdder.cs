/*
 * Fills the reward info scroll field with one gift display per item, reusing displays created
 * earlier. `setRewards` replaces the list; `updateInfo` grows the pool, binds or hides each
 * display and sizes the scrollable content. With `itemInRow` at 1, the gifts form a single column.
 */
using System.Collections.Generic;
using UnityEngine;

public class StorePromotionRewardInfoScrollAdder : UIScrollFieldAdder
{
    private int totalPromotionRewardNum;

    private int itemInRow = 1;

    private List<ItemInfoObject> rewards = new List<ItemInfoObject>();

    private List<Transform> items = new List<Transform>();

    public Transform rewardPrefab;

    public override void updateScrollFieldElements()
    {

    }

    public override void updateInfo()
    {
        // The scroll content returns to the top on each update.
        content.transform.localPosition = Vector3.zero;

        if (items.Count < rewards.Count)
        {
            for (int i = items.Count; i < rewards.Count; i++)
            {
                createNewElement(i);
            }
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (i < rewards.Count)
            {
                items[i].GetComponent<PvEGiftDisplay>().setGift(rewards[i]);
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }

        content.width = scrollField.width;
        // Up to four rewards, the content matches the field's height. Beyond that, it is padding
        // plus one item height and (margin.x + margin.z) per row; for example, 6 rewards at height
        // 0.5 with padding 0.2 and margins 0.1 give 0.2 + 3 + 0.6 = 3.8.
        if (rewards.Count <= 4)
        {
            content.height = scrollField.height;
        }
        else
        {
            content.height = padding.y + padding.w;
            // `items[0]` exists here because the pool was grown to at least `rewards.Count`.
            content.height += items[0].GetComponent<UIComponent>().height * Mathf.Ceil(rewards.Count / (float)itemInRow);
            content.height += (margin.x + margin.z) * Mathf.Ceil(rewards.Count / (float)itemInRow);
        }
    }

    public void setRewards(ItemInfoObject[] gifts)
    {
        rewards.Clear();
        rewards.AddRange(gifts);
    }

    /// <summary>
    /// Places item i at column i % itemInRow and row i / itemInRow, starting from the padding or
    /// offsetting from the neighbouring item. Items must therefore be created in index order. With
    /// height 0.5, padding.y 0.1 and margin.y and margin.w 0.05, item 0 sits at y -0.4 and item 1
    /// at -1.0.
    /// </summary>
    protected override void createNewElement(int i)
    {
        Transform item = Object.Instantiate(rewardPrefab) as Transform;
        item.GetComponent<PvEGiftDisplay>().initialize();
        items.Add(item);

        content.addChild(item.GetComponent<UIIcon>());
        Vector3 p = new Vector3(0, 0, -2e-1f);
        float width = item.GetComponent<UIComponent>().width;
        float height = item.GetComponent<UIComponent>().height;
        int nthInARow = i % itemInRow;
        int nthInACol = i / itemInRow;

        if (nthInARow == 0)
        {
            p.x = padding.x + margin.x + width / 2;
        }
        else
        {
            p.x = items[i - 1].localPosition.x;
            p.x += width + margin.z + margin.x;
        }

        if (nthInACol == 0)
        {
            p.y = -(padding.y + margin.y + height / 2);
        }
        else
        {
            p.y = items[i - itemInRow].localPosition.y;
            p.y -= height + margin.w + margin.y;
        }

        item.localPosition = p;
    }
}
