/*
 * Draws a house's occupancy as a row of segments: a left cap, maxCapacity minus 2 middle pieces
 * and a right cap, each with a PeopleNumberDot child lit per resident. updatePeopleNumber rebuilds
 * the layout only when capacity changes while the bar is shown, and relights dots only when the
 * count changes. hide and show toggle the segment renderers and reset the cached count to force a
 * relight. initialize must run first, as it reads the house from the parent SLGHouse.
 */
using UnityEngine;
using System.Collections.Generic;

public class PeopleNumberBar : MonoBehaviour {
	private const float sideLength = 0.22f;
	private const float midLength = 0.18f;

	private House house;
	public Transform pnbarLeft;
	public Transform pnbarMidPrefab;
	private List<Transform> pnbarMid = new List<Transform>();
	public Transform pnbarRight;
	
	private bool isHiding = false;
	
	private int prvMaxCapacity = -1;
	private int prvPeopleCount = -1;
	
	public void initialize(){
		house = transform.parent.gameObject.GetComponent<SLGHouse>().house;
		// The scene's own middle piece is entry 0 and is also the clone source for further pieces.
		pnbarMid.Add(pnbarMidPrefab);
		
		// hide when the house's maxCapacity < 3;
		if(house == null || house.maxCapacity < 3){
			hide();
		}else{
			updatePeopleNumber();
		}
	}

	//Update the number of miner on the peopleNumberBar
	public void updatePeopleNumber(){
		int i;
		int currentMaxCapacity = (house != null)? house.maxCapacity : -1;
		int currentPeopleCount = (house != null)? house.peopleInHouse.Count : -1;
		
		//MaxCapacity changed
		if(currentMaxCapacity != prvMaxCapacity && !isHiding){
			prvMaxCapacity = currentMaxCapacity;
			// Resetting to -1 forces the dot pass below for any real count after a relayout.
			prvPeopleCount = -1;
			
			int requireMidCount = prvMaxCapacity - 2;
			if(pnbarMid.Count > requireMidCount ){
				for(i = pnbarMid.Count-1;i >= requireMidCount;i--){
					Transform pnbarMidInstance = pnbarMid[i];
					pnbarMid.Remove(pnbarMidInstance);
					Destroy(pnbarMidInstance.gameObject);
				}
			}else{
				for(i = pnbarMid.Count;i < requireMidCount;i++){
					Transform pnbarMidInstance = (Transform)Instantiate(pnbarMidPrefab);
					pnbarMidInstance.parent = transform;
					pnbarMid.Add(pnbarMidInstance);
				}
			}
			
			// With 3 middle pieces the bar is 0.98 long: the left cap sits at -0.27, the middles
			// at -0.27, -0.09 and 0.09, and the right cap at 0.27.
			float totalLength = sideLength + midLength*pnbarMid.Count + sideLength;
			float pnbarLeftPosition = - totalLength/2 + sideLength;
			
			pnbarLeft.localPosition = Vector3.right*pnbarLeftPosition;
			pnbarRight.localPosition = Vector3.right*(totalLength/2 - sideLength);
			for(i = 0; i < pnbarMid.Count; i++){
				pnbarMid[i].localPosition = Vector3.right*(pnbarLeftPosition + midLength*i);
			}
		}
		
		//PeopleCount changed
		if(currentPeopleCount != prvPeopleCount){
			prvPeopleCount = currentPeopleCount;
			
			pnbarLeft.Find("PeopleNumberDot").GetComponent<Renderer>().enabled = isHiding? false : prvPeopleCount > 0;
			pnbarRight.Find("PeopleNumberDot").GetComponent<Renderer>().enabled = isHiding? false : prvPeopleCount >= prvMaxCapacity;
			
			for(i = 0; i < pnbarMid.Count; i++){
				// Dots fill left to right: with capacity 5 and 3 people, the left cap and middles
				// 0 and 1 light up. The right cap lights only when the house is full.
				pnbarMid[i].Find("PeopleNumberDot").GetComponent<Renderer>().enabled = isHiding? false : i+1 < prvPeopleCount;
			}
		}
	}
	
	public void show(){
		// if the house is null or its maxCapacity < 3, don't show
		if(house == null || house.maxCapacity < 3) return;
		
		if(!isHiding) return;
		
		isHiding = false;
		
		pnbarLeft.GetComponent<Renderer>().enabled = 		true;
		foreach(Transform i in pnbarMid){
			i.GetComponent<Renderer>().enabled = 		true;
		}
		pnbarRight.GetComponent<Renderer>().enabled = 		true;
		
		prvPeopleCount = -1;
		updatePeopleNumber();
	}
	
	public void hide(){
		if(isHiding) return;
		
		isHiding = true;
		
		pnbarLeft.GetComponent<Renderer>().enabled = false;
		foreach(Transform i in pnbarMid){
			i.GetComponent<Renderer>().enabled = false;
		}
		pnbarRight.GetComponent<Renderer>().enabled = false;
		
		prvPeopleCount = -1;
		updatePeopleNumber();
	}
}
