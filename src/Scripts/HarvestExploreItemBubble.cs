/*
 * Draws a bar above a watchtower with one slot per explore item: a treasure for each finished item
 * and a searching icon for each item in progress. initialize reads the Watchtower from the parent
 * and fills a pool of five middle segments. updateInfo, which the watchtower calls every frame,
 * first pushes every slot off view, then centres the left cap, the used slots and the right cap
 * around x = 0 and picks each slot's icon by its index.
 */
using UnityEngine;
using System.Collections.Generic;

public class HarvestExploreItemBubble : MonoBehaviour
{
    private Watchtower watchtower = null;

    public SpriteRenderer itembarLeft = null;
    public Transform itembarMidPrefab = null;
    /// <summary>
    /// The pool of middle segments, which holds five after initialize including the prefab instance
    /// itself.
    /// </summary>
    private List<Transform> itembarMid = new List<Transform>();
    public SpriteRenderer itembarRight = null;
    public SpriteRenderer point = null;

    public float sideLength = 0.5f;
    public float midLength = 0.5f;

    #region Functions
    public void initialize()
    {
        watchtower = transform.parent.GetComponent<Watchtower>();

        // The scene's own prefab instance is reused as the first slot, so the loop clones only
        // four more.
        itembarMid.Add(itembarMidPrefab);
        for (int i = itembarMid.Count; i < 5; i++)
        {
            Transform mid = Instantiate(itembarMidPrefab);
            mid.parent = transform;
            itembarMid.Add(mid);
        }

        updateInfo();
    }

    public void updateInfo()
    {
        exploreHintHide();

        var itemCount = watchtower.itemDone + watchtower.itemWorking;
        if (itemCount == 0)
        {
            itembarLeft.enabled = false;
            itembarRight.enabled = false;
            point.enabled = false;
            return;
        }
        else
        {
            itembarLeft.enabled = true;
            itembarRight.enabled = true;
            point.enabled = true;
        }
        
        // Example: side and mid both 0.5 with 3 items give a length of 2.5, the left cap at x
        // -0.75, the right cap at 0.75 and the slots at -0.5, 0 and 0.5.
        var barLength = sideLength + midLength * itemCount + sideLength;
        var barLeftPos = -barLength * 0.5f + sideLength;
        var tempPos = itembarLeft.transform.localPosition;
        tempPos.x = barLeftPos;
        itembarLeft.transform.localPosition = tempPos;

        tempPos = itembarRight.transform.localPosition;
        tempPos.x = barLength * 0.5f - sideLength;
        itembarRight.transform.localPosition = tempPos;

        for (int i = 0; i < itemCount; i++)
        {
            itembarMid[i].localPosition = itembarLeft.transform.localPosition + Vector3.right * (i + 0.5f) * midLength;
            Transform treasure = itembarMid[i].Find("Treasure");
            Vector3 treasurePos = treasure.localPosition;
            Transform itemSearching = itembarMid[i].Find("ItemSearching");
            Vector3 itemSearchingPos = itemSearching.localPosition;
            // The first itemDone slots show the treasure, and the rest show the searching icon.
            // Each icon is switched by moving it to z -0.1 or to z 50 rather than by toggling
            // renderers.
            if (i < watchtower.itemDone)
            {
                treasurePos.z = -0.1f;
                treasure.localPosition = treasurePos;

                itemSearchingPos.z = 50;
                itemSearching.localPosition = itemSearchingPos;
            }
            else
            {
                treasurePos.z = 50f;
                treasure.localPosition = treasurePos;

                itemSearchingPos.z = -0.1f;
                itemSearching.localPosition = itemSearchingPos;
            }
        }
    }

    /// <summary>
    /// Resets every pooled slot to z 50, so slots left over from a larger earlier count drop out of
    /// view before the used ones are placed again.
    /// </summary>
    private void exploreHintHide()
    {
        for (int i = 0; i < itembarMid.Count; i++)
        {
            var temp = itembarMid[i].localPosition;
            temp.z = 50.0f;
            itembarMid[i].localPosition = temp;
        }
    }
    #endregion
}
