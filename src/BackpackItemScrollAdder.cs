/*
 * Lays out the backpack as a vertical grid with itemInRow items per row. updateInfo scrolls back
 * to the top, filters tribeInfo.backpack by a positive amount and by the dialog's type range,
 * grows a pool of ItemDisplay instances, binds items, hides spare displays and sets the content
 * height.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackpackItemScrollAdder : UIScrollFieldAdder {
	private DatabaseManager dbManager;
	private BackpackDialog backpackDialog;
	
	public Transform backpackItemDisplayPrefab;
	public int itemInRow = 7; 
	
	List<ItemInfoObject> backpackList = new List<ItemInfoObject>();
	List<Transform> items = new List<Transform>();
	
	
	public override void initializingAdder() {
		this.dbManager = DatabaseManager.getRuntime();
		// The BackpackDialog must be on the parent object; its sortingOption drives getItemList.
		this.backpackDialog = this.transform.parent.GetComponent<BackpackDialog>();
		
		base.initializingAdder();
	}
	
	/// <summary>
	/// Left empty on purpose so the base element update does not run.
	/// </summary>
	public override void updateScrollFieldElements() {
	}
	
	public override void updateInfo() {
		//reset spot
		this.content.transform.localPosition = new Vector3(0, 0, this.content.transform.localPosition.z);
		
		this.getItemList();
		
		if (this.items.Count < this.backpackList.Count) {
			for (int i=this.items.Count; i<this.backpackList.Count; i++) {
				this.createNewElement(i);
			}
		}
		
		for (int i=0; i<this.items.Count; i++) {
			if (i < this.backpackList.Count) {
				this.items[i].GetComponent<ItemDisplay>().setItem(this.backpackList[i]);
				this.showAnItem(this.items[i]);
			}
			else {
				this.hideAnItem(this.items[i]);
			}
		}
		
		this.content.width = this.scrollField.width;
		// Up to 21 items (three rows of seven by default) the content matches the field. Beyond
		// that, rows = ceil(count/itemInRow); for example, 22 items make 4 rows, each adding item
		// height plus both vertical margins.
		if (this.backpackList.Count <= 21) {
			this.content.height = this.scrollField.height;
		}
		else {
			this.content.height = this.padding.y + this.padding.w;
			this.content.height += this.items[0].GetComponent<UIComponent>().height * Mathf.Ceil((float)this.backpackList.Count/(float)this.itemInRow);
			this.content.height += (this.margin.x + this.margin.z) * Mathf.Ceil((float)this.backpackList.Count/(float)this.itemInRow);
		}
	}
	
	private void getItemList(){
		this.backpackList.Clear();
		foreach(ItemInfoObject item in this.dbManager.tribeInfo.backpack) {
			// Items with zero or negative amount are never listed.
			if(item.amount <= 0) 
				continue;

			// Type ranges: 1 is below 100, 2 is 100 to 500, 3 is 501 to 999, 4 is 1000 and up; any
			// other option lists everything.
			switch (this.backpackDialog.sortingOption) {
			case 1:
				if(item.type < 100) 
					this.backpackList.Add(item);
				break;
			case 2:
				if(100<=item.type && item.type<501) 
					this.backpackList.Add(item);
				break;
			case 3:
				if(501<=item.type && item.type<1000)
					this.backpackList.Add(item);
				break;
			case 4:
				if(1000<=item.type)
					this.backpackList.Add(item);
				break;
			default:
				this.backpackList.Add(item);
				break;
			}
		}
	}
	
	protected override void createNewElement(int i) {
		//instantiate
		Transform newItem = GameObject.Instantiate(this.backpackItemDisplayPrefab) as Transform;
		newItem.GetComponent<ItemDisplay>().initialize(true);
		this.items.Add(newItem);
		this.content.addChild(newItem.GetComponent<UIIcon>());
		
		//setting
		Vector3 position = new Vector3(0f,0f,-0.1f);
		float itemWidth = newItem.GetComponent<UIComponent>().width;
		float itemHeight = newItem.GetComponent<UIComponent>().height;
		
		//step
		int xStep = i % this.itemInRow;
		int yStep = i / this.itemInRow;
		
		//position
		if (xStep == 0) {
			// The first column starts after padding and margin. Later columns offset from the
			// previous item, and later rows from the item one row above, so elements must be
			// created in index order.
			position.x = this.padding.x + this.margin.x + itemWidth/2;
		}
		else {
			position.x = this.items[i-1].localPosition.x;
			position.x += itemWidth + this.margin.z + this.margin.x;
		}
		if (yStep == 0) {
			position.y = -(this.padding.y + this.margin.y + itemHeight/2);
		}
		else {
			position.y = this.items[i-this.itemInRow].localPosition.y;
			position.y -= itemHeight + this.margin.w + this.margin.y;
		}
		newItem.localPosition = position;
	}
}
