/*
 * Lays out a horizontal row of resident slots for the house edit page and grows a pool of slot
 * instances that are only ever added, never destroyed. initializingAdder must run first because it
 * sets dbManager and maxCapacity. setPeopleInHouse then stores the resident ids and the capacity,
 * resets the scroll and calls updateInfo. updateInfo fills each slot with a resident id, 0 for an
 * empty seat, or a negative upgrade level for one extra slot that appears while the house is below
 * maximum capacity.
 */
using UnityEngine;
using System.Collections.Generic;

public class PeopleInHouseScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;

	private HouseEditPage houseEditPage;
	public Transform peopleItem;
	private List<Transform> peopleItems = new List<Transform>();
	
	private bool isMaxLevel;
	private int maxCapacity;
	
	private int capacity;
	private List<int> peopleInHouse;
	
	public override void initializingAdder()
	{
		dbManager = DatabaseManager.getRuntime();
		
		houseEditPage = transform.parent.GetComponent<HouseEditPage>();

		// houseSettings[1] is indexed by level from 1 to Count, so Count is the highest level and
		// its maxCapacity is the largest capacity a house can reach.
		int maxLv = dbManager.houseSettings[1].Count;
		maxCapacity = dbManager.houseSettings[1][maxLv].maxCapacity;
		
		base.initializingAdder();
	}
	
	public void setPeopleInHouse(List<int> peopleInHouse, int capacity)
	{
		this.peopleInHouse = peopleInHouse;
		this.capacity = capacity;

		isMaxLevel = maxCapacity == capacity;
		
		content.transform.localPosition = Vector3.zero;
		updateInfo();
	}
	
	public override void updateScrollFieldElements()
	{
		
	}
	
	public override void updateInfo()
	{
		// For example, capacity 3 below max gives total 4, which is three seats plus one upgrade
		// slot; at max, total stays 3.
		int total = (isMaxLevel) ? capacity : capacity + 1;
		if(peopleItems.Count < total)
		{
			for(int i = peopleItems.Count; i < total; ++i)
			{
				createNewElement(i);
			}
		}
		
		// With 2 residents and capacity 3 below max, slots 0 and 1 get ids, slot 2 gets 0, slot 3
		// gets minus the next upgrade level, and any pooled slot past total is hidden.
		for(int i = 0; i < peopleItems.Count; ++i)
		{
			if(i < peopleInHouse.Count)
			{
				peopleItems[i].GetComponent<PeopleInHouseDisplay>().updateInfo(peopleInHouse[i]);
				showAnItem(peopleItems[i]);
			}
			else if(i < capacity)
			{
				peopleItems[i].GetComponent<PeopleInHouseDisplay>().updateInfo(0);
				showAnItem(peopleItems[i]);
			}
			else if((!isMaxLevel) && (i == total - 1))
			{
				peopleItems[i].GetComponent<PeopleInHouseDisplay>().updateInfo(-1 * findNextUpgradeLv());
				showAnItem(peopleItems[i]);
			}
			else
			{
				hideAnItem(peopleItems[i]);
			}
		}
		content.height = scrollField.height;
		// Five or fewer slots fit the field; otherwise the width is the padding plus, for each
		// slot, its width and both side margins.
		if(total <= 5)
            content.width = scrollField.width;
        else
        {
            content.width = padding.x + padding.z;
            if(peopleItems.Count > 0)
            {
                content.width += peopleItems[0].GetComponent<UIComponent>().width * total;
                content.width += (margin.x + margin.z) * total;
            }
        }
	}
	
	protected override void createNewElement(int i)
	{
		Transform t = (Transform)Instantiate(peopleItem);
		t.GetComponent<PeopleInHouseDisplay>().initialize(houseEditPage, null, i);
		peopleItems.Add(t);
		content.addChild(t.GetComponent<UIIcon>());
		
		Vector3 relativePosition;
		relativePosition = new Vector3();
		
		float width = t.GetComponent<UIComponent>().width;
        float height = t.GetComponent<UIComponent>().height;
		
		// The first centre is at padding.x + margin.x + width / 2, and each next slot sits width +
		// margin.z + margin.x right of the previous one, so this must be called with increasing i.
		if(i == 0)
		{
			relativePosition.x = padding.x + margin.x + width / 2;
		}
		else
		{
			relativePosition.x = peopleItems[i - 1].localPosition.x;
			relativePosition.x += width + margin.z + margin.x;
		}
		relativePosition.y = -(padding.y + margin.y + height/2);
		
		t.localPosition = relativePosition;
	}
	
	private int findNextUpgradeLv()
	{
		// Returns the first level whose maxCapacity is exactly capacity + 1, or 100 when no level
		// matches.
		int nextUpgradeLv = 100;
		for(int i = 1; i <= dbManager.houseSettings[1].Count; ++i)
		{
			if(dbManager.houseSettings[1][i].maxCapacity == capacity + 1)
			{
				nextUpgradeLv = i;
				break;
			}
		}
		return nextUpgradeLv;
	}
}
