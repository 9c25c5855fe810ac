/*
 * Draws a bar above its parent EvoWorkshop with one slot per finished or in-progress item, where
 * finished slots show a treasure and the rest a working marker. initialize builds a pool of 15 mid
 * pieces, the prefab itself plus 14 clones, and then calls updateInfo. updateInfo hides every
 * piece, sizes the end caps to the item count and places the first itemDone + itemWorking pieces,
 * so that sum must stay within the 15 pieces.
 */
using UnityEngine;
using System.Collections.Generic;

public class HarvestItemBubble : MonoBehaviour {

    private EvoWorkshop evoWorkshop;

    public Transform itembarMidPrefab;
    public SpriteRenderer itembarLeft;
    public SpriteRenderer itembarRight;
    public SpriteRenderer point;
    private List<Transform> itembarMid = new List<Transform>();

    public float sideLength = 0.5f;
    public float midLength = 0.55f;

    public void initialize() {
        evoWorkshop = transform.parent.GetComponent<EvoWorkshop>();
            
        itembarMid.Add(itembarMidPrefab);
        for (int i=1; i<15; ++i)
        {
            Transform t = Instantiate(itembarMidPrefab) as Transform;
            t.parent = transform;
            itembarMid.Add(t);
        }
        updateInfo();
    }

    public void updateInfo() {
        evoItemHintHide();
        int showBarPieceNum = evoWorkshop.itemDone + evoWorkshop.itemWorking;
        // With no items the end caps and pointer are hidden as well.
        if (showBarPieceNum == 0)
        {
            itembarLeft.enabled = false;
            itembarRight.enabled = false;
            point.enabled = false;
            return;
        }
        itembarLeft.enabled = true;
        itembarRight.enabled = true;
        point.enabled = true;

        // E.g. 3 items: width 0.5 + 3*0.55 + 0.5 = 2.65, left cap at -1.325 + 0.5 = -0.825, right
        // cap at 0.825.
        float barWidth = sideLength + midLength * showBarPieceNum + sideLength;
        float leftStart = barWidth * -0.5f + sideLength;

        Vector3 pos = itembarLeft.transform.localPosition;
        pos.x = leftStart;
        itembarLeft.transform.localPosition = pos;

        pos = itembarRight.transform.localPosition;
        pos.x = barWidth * 0.5f - sideLength;
        itembarRight.transform.localPosition = pos;

        for (int i=0; i<showBarPieceNum; ++i)
        {
            // Piece i is centred (i + 0.5) piece widths right of the left cap, e.g. the first at
            // -0.55, and takes the left cap's z, which undoes the hiding below.
            itembarMid[i].localPosition = itembarLeft.transform.localPosition + Vector3.right * (i + 0.5f) * midLength;

            Transform treasure = itembarMid[i].Find("Treasure");
            Vector3 lp1 = treasure.localPosition;
            Transform working = itembarMid[i].Find("ItemWorking");
            Vector3 lp2 = working.localPosition;
            // The first itemDone slots show the treasure and hide the working marker by pushing it
            // to z 50; the remaining slots swap the two.
            if (i < evoWorkshop.itemDone)
            {
                lp1.z = -0.1f;
                treasure.localPosition = lp1;
                lp2.z = 50f;
                working.localPosition = lp2;
            }
            else
            {
                lp1.z = 50f;
                treasure.localPosition = lp1;
                lp2.z = -0.1f;
                working.localPosition = lp2;
            }
        }
    }

    /// <summary>
    /// Hides every pooled piece by pushing it to z 50.
    /// </summary>
    private void evoItemHintHide() {
        for (int i=0; i<itembarMid.Count; ++i)
        {
            Vector3 pos = itembarMid[i].localPosition;
            pos.z = 50f;
            itembarMid[i].localPosition = pos;
        }
    }
}
