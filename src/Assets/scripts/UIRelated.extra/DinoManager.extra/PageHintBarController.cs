/*
 * Draws a centered row of page-indicator points, one per page, and lights the dot child only on
 * the current page. updateInfo grows a pool of points as needed, spaces the first n evenly around
 * the controller and hides the rest. changePage only moves the lit dot.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageHintBarController : MonoBehaviour{

    private const int maxHintPoint = 2;
    private const float hintPointWidth = 0.24f;
    public Transform hintPoint;

    private int pageNumber = 0;
    private int currentPage = 0;

    private List<Transform> hintPointList = new List<Transform>();
    /// <summary>
    /// Recomputed by every updateInfo call.
    /// </summary>
    private float startMid = -0.5f * 0.24f;

    public void updateInfo(int number) {
        pageNumber = number;

        if(hintPointList.Count < pageNumber) {
            for(int i = hintPointList.Count; i < number; i ++) {
                createNewDisplay();
            }
        }

        // For example, 3 pages gives a bar width of 0.48 and a start of −0.24, so the points sit
        // at −0.24, 0 and 0.24.
        float hintBarWidth = hintPointWidth * (pageNumber - 1);
        startMid = hintBarWidth * -0.5f;
        Vector3 firstPointPos = Vector3.zero;
        firstPointPos.x = startMid;
        for(int i = 0; i < hintPointList.Count; i ++) {
            if(i < pageNumber) {
                if(i == 0) {
                    hintPointList[i].localPosition = firstPointPos;
                }else {
                    hintPointList[i].localPosition = hintPointList[0].localPosition + Vector3.right * i * hintPointWidth;
                }
                hintPointList[i].GetComponent<Renderer>().enabled = true;
                hintPointList[i].Find("PageDot").GetComponent<Renderer>().enabled = (i == currentPage) ? true : false;
            }else {
                hintPointList[i].GetComponent<Renderer>().enabled = false;
                hintPointList[i].Find("PageDot").GetComponent<Renderer>().enabled = false;
            }
        }
    }

    private void createNewDisplay() {
        Transform item = (Transform)GameObject.Instantiate(hintPoint);
        hintPointList.Add(item);
        item.parent = transform;
        item.localPosition = Vector3.zero;
    }

    public void changePage(int currentPageNum) {
        // Asking for the current page returns early. Any other value past the end is clamped to
        // the last page before the dots are updated.
        if(currentPage == currentPageNum) {
            return;
        }
        currentPage = currentPageNum;

        if(currentPage >= pageNumber) {
            currentPage = pageNumber - 1;
        }
        for(int i = 0; i < pageNumber; i ++) {
            hintPointList[i].Find("PageDot").GetComponent<Renderer>().enabled = (i == currentPage) ? true : false;
        }
    }

    public void hide() {
        foreach(Transform each in hintPointList) {
            each.GetComponent<UIIcon>().hide();
        }
    }
}
