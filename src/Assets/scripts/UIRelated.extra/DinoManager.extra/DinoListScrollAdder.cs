/*
 * Fills a grid with the tribe's dinos that pass the list dialog's filter, six per row by default.
 * updateInfo rebuilds the filtered list, creates display items only when more are needed, hands
 * each visible item its dino, hides the surplus, then sizes the content for the number of rows.
 * updateScrollFieldElements is empty, so the content changes only through updateInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class DinoListScrollAdder : UIScrollFieldAdder{
    private TribalManager tribalManager;
    private List<DinoDynamicInfoObject> dinoList = new List<DinoDynamicInfoObject>();
    private List<Transform> items = new List<Transform>();

    private DinoListDialog dinoListDialog;

    public Transform dinoDisplayPrefab;

    public int itemInRow = 6;

    public void initializingAdder(DinoListDialog dinoListDialog, TribalManager tribalManager) {
        this.tribalManager = tribalManager;
        this.dinoListDialog = dinoListDialog;

        base.initializingAdder();

        updateScrollFieldElements();
    }

    public override void updateScrollFieldElements () {

    }

    public override void updateInfo() {
        getDinoList ();

        //Create the new one
        if (items.Count < dinoList.Count) {
            for (int i = items.Count; i < dinoList.Count; i++) {
                createNewElement(i);
            }
        }

        //Change datas
        for (int i = 0; i < items.Count; i++) {
            if(i < dinoList.Count) {
                items[i].GetComponent<DinoListDisplay>().setDino(dinoList[i]);
                showAnItem(items[i]);
            }else {
                hideAnItem(items[i]);
            }
        }

        content.width = scrollField.width;

        // Up to 12 dinos, the content is just the field height. Beyond that it is the vertical
        // padding plus rows × (item height + top and bottom margins) plus a small extra that
        // depends on the dialog action. For example, 13 dinos at 6 per row gives Ceil(13/6) = 3
        // rows.
        if (dinoList.Count <= 12) {
            content.height = scrollField.height;
        }else {
            content.height = padding.y + padding.w;
            content.height += items[0].GetComponent<UIComponent>().height * Mathf.Ceil( ( (float)dinoList.Count ) / ((float)itemInRow) );
            content.height += (margin.x + margin.z) * Mathf.Ceil( ( (float)dinoList.Count ) / ((float)itemInRow) );
            if(dinoListDialog.action == DinoListDialog.DinoListDialogAction.listing) {
                content.height += 0.25f;
            }else {
                content.height += 0.5f;
            }
        }
    }

    private void getDinoList () {
        dinoList.Clear ();
        DinoFilter df = dinoListDialog.dinoFilter;
        foreach(DinoDynamicInfoObject dino in tribalManager.tribe.dinos) {
            // A null filter keeps every dino in the tribe.
            if(df == null) {
                dinoList.Add(dino);
            }else{
                if(df.test(dino)) {
                    dinoList.Add(dino);
                }
            }
        }
    }

    protected override void createNewElement(int i) {
        Transform target = (Transform)GameObject.Instantiate(dinoDisplayPrefab);
        target.GetComponent<DinoListDisplay>().initialize(dinoListDialog, tribalManager);
        items.Add(target);
        content.addChild(target.GetComponent<UIIcon>());
        Vector3 pos = new Vector3(0, 0, -0.10f);
        float iWidth = target.GetComponent<UIComponent>().width;
        float iHeight = target.GetComponent<UIComponent>().height;
        // Column and row come from the index: i = 7 with 6 per row gives column 1, row 1. The x
        // position chains from the previous item and the y position from the item one row up, so
        // items must be created in index order.
        int c = i % itemInRow;
        int r = i / itemInRow;
        if(c == 0) {
            pos.x = padding.x + margin.x + iWidth/2f;
        }else {
            pos.x = items[i-1].localPosition.x;
            pos.x = pos.x + iWidth + margin.z + margin.x;
        }

        if(r == 0) {
            // y is negative, so rows run downward from the top padding.
            pos.y = -(padding.y + margin.y + iHeight/2f);
        }else {
            pos.y = items[i-itemInRow].localPosition.y;
            pos.y = pos.y - iHeight - margin.w - margin.y;
        }

        target.localPosition = pos;
    }


}
