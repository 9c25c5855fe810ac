/*
 * A horizontal carousel of the tribe's dinos whose zoo id is above 0. It pools display items like
 * the grid adder, widens the content so the last dino can still be scrolled to the center, and on
 * each snap rounds the position to an item index. It then stores that dino as centeredDino and
 * reports it to the select dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class DinoSelectScrollAdder : UIScrollFieldAdder {

    private DatabaseManager dbManager;
    private DinoSelectDialog dinoSelectDialog;
    private List<DinoDynamicInfoObject> dinoList = new List<DinoDynamicInfoObject>();
    private List<Transform> items = new List<Transform>();

    public Transform dinoUIPrefab;

    private float itemWidth;

    public DinoDynamicInfoObject centeredDino;

    public void initializingAdder(DinoSelectDialog dinoSelectDialog) {
        dbManager = DatabaseManager.getRuntime();
        this.dinoSelectDialog = dinoSelectDialog;
        base.initializingAdder();
        updateScrollFieldElements();
    }

    public override void updateScrollFieldElements () {

        getDinoList();

        //Create the new one
        if(items.Count < dinoList.Count) {
            for(int i = items.Count; i < dinoList.Count; i ++) {
                createNewElement(i);
            }
        }

        //Change datas
        for(int i = 0; i < items.Count; i ++) {
            if(i < dinoList.Count) {
                // Items receive only the static id, and a display rebuilds its model only when
                // that id changes.
                items[i].GetComponent<DinoUIDisplay>().setDino(dinoList[i].staticDataID);
                showAnItem(items[i]);
            }else {
                hideAnItem(items[i]);
            }

        }

        // With more than one dino, each extra dino adds one item-plus-margins step: width = field
        // − item + n × (item + left and right margins) − left margin.
        if(dinoList.Count <= 1) {//First dino, scrollview should not move
            content.width = scrollField.width;
        }else {
            content.width = scrollField.width - itemWidth + (itemWidth + margin.x + margin.z) * dinoList.Count -margin.x;
        }
        content.height = scrollField.height;
    }

    public void resetScroll() {
        dinoList.Clear();
        updateScrollFieldElements();
        // The content is moved back to the origin, and snapping at zero centers the first dino and
        // notifies the dialog.
        content.transform.localPosition = Vector3.zero;
        snapTo(Vector2.zero);
    }

    public override Vector2 snapTo(Vector2 currentPos) {
        // The x position is scaled by the field width and rounded to an index, with the sign
        // flipped because content moves left. For example, −2.4 picks index 2.
        float x = currentPos.x / scrollField.width;
        int centerDino = setCenter(x);

        // With no dinos, the scaled value is returned as it is instead of an item position.
        if(centerDino >= 0) {
            x = (itemWidth + margin.x + margin.z) * -centerDino;
        }

        return new Vector2(x, float.NaN);
    }

    private int setCenter(float x) {
        int centerDino =  (Mathf.RoundToInt(x) * -1);

        // An empty list clears centeredDino without notifying the dialog. An out-of-range index is
        // clamped to the first or last dino.
        if(dinoList.Count == 0) {
            centeredDino = null;
            return -1;
        }else if(centerDino < 0) {
            centerDino = 0;
        }else if(centerDino >= dinoList.Count) {
            centerDino = dinoList.Count - 1;
        }

        centeredDino = dinoList[centerDino];
        dinoSelectDialog.setCenteredDino(centeredDino);
        return centerDino;
    }

    private void getDinoList() {
        dinoList.Clear();
        foreach(DinoDynamicInfoObject each in dbManager.tribeInfo.dinos) {
            if(each.dinoZooID > 0) {
                dinoList.Add(each);
            }
        }
    }

    protected override void createNewElement(int i) {
        Transform target = (Transform)GameObject.Instantiate(dinoUIPrefab);
        target.GetComponent<DinoUIDisplay>().initialize();
        items.Add(target);
        content.addChild(target.GetComponent<UIIcon>());
        // All items sit in one row near the bottom of the field. The first is centered at half the
        // field width, and each later one is one step to the right of the one before it.
        Vector3 pos = new Vector3(0, 0 - scrollField.height + 0.18f, -0.10f);
        // itemWidth is overwritten by every created item, and the width and snap maths rely on it.
        itemWidth = target.GetComponent<UIComponent>().width;
        int c = i;
        if(c == 0) {
            pos.x = scrollField.width / 2f;
        }else {
            pos.x = items[i - 1].localPosition.x + itemWidth + margin.x + margin.z;
        }

        target.localPosition = pos;
    }
}
