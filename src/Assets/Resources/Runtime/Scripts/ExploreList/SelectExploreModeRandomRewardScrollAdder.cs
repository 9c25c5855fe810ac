/*
 * Scroll list of the random rewards for one exploration region. getRewardList takes the rewards of
 * the gift entry whose exploreID is 501+id*10; if several match, the last one wins, and if none
 * match, the previous list stays. It then calls updateInfo, which pools ItemDisplay items, assigns
 * and scales them, hides the surplus and sizes the content. initializingAdder must run first,
 * since the lookup uses dbManager.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SelectExploreModeRandomRewardScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;
	
	public Transform rewardPrefab;
	public int itemInRow;
	List<ItemInfoObject> randomRewardList = new List<ItemInfoObject>();
	
	public List<Transform> items = new List<Transform>();
	
	
	
	public override void initializingAdder()
	{
		this.dbManager = DatabaseManager.getRuntime();
		base.initializingAdder();
	}
	
	public override void updateScrollFieldElements()
	{
	}
	
	
	public override void updateInfo()
	{
		if(this.items.Count < randomRewardList.Count)
		{
			for(int i = this.items.Count; i < randomRewardList.Count; ++i)
			{
				this.createNewElement(i);
			}
		}
		for(int i = 0; i < this.items.Count; ++i)
		{
			if(i < randomRewardList.Count)
			{
				this.items[i].GetComponent<ItemDisplay>().setItem(randomRewardList[i]);
				
				// The item is shown at half scale, while its ItemInfo child is doubled, so that
				// child ends up at full size.
				items[i].transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				items[i].transform.Find("ItemInfo").localScale = new Vector3(2.0f, 2.0f, 2.0f);
				showAnItem(this.items[i]);
			}
			else
			{
				hideAnItem(this.items[i]);
			}
		}		
		// The content is moved back to its local origin on every refresh.
		content.transform.localPosition = new Vector3 (0,0,0);
		content.height = scrollField.height;
		
		// Width is computed from item height: padding plus count × (height + both margins). For
		// example, 6 rewards with padding 0.1+0.1, height 0.8 and margins 0.05+0.05 give
		// 0.2+4.8+0.6=5.6.
		if(randomRewardList.Count <= itemInRow)	{	content.width = scrollField.width;	}	
		else
		{
			content.width = padding.x + padding.z;
			content.width = content.width + this.items[0].GetComponent<UIComponent>().height * randomRewardList.Count;
			content.width = content.width + (margin.x + margin.z) * randomRewardList.Count;
		}
	}

	
	public void getRewardList(int id)
	{
		foreach(KeyValuePair<int, ExploreGiftsStaticInfo> entry in dbManager.exploreGiftsStaticInfo)
		{
			if(entry.Value.exploreID == 501 + id*10)
			{
				randomRewardList = entry.Value.rewards;
			}
		}
		updateInfo();
	}
	
	protected override void createNewElement(int i)
	{
		Transform item = GameObject.Instantiate(rewardPrefab) as Transform;
		item.GetComponent<ItemDisplay>().initialize(true);
		items.Add(item);
		
		content.addChild(item.GetComponent<UIIcon>());
		
		// Every item sits at y -0.37. Because h is zeroed, the x steps come from the margins
		// alone: the first item is at padding.x+margin.x, and each later one adds
		// margin.x+margin.z.
		Vector3 position = new Vector3(0, -0.37f, 0);
		float h = item.GetComponent<UIComponent>().width;
		h = 0;
		if(i == 0)
		{
			position.x = padding.x + margin.x + h/2;
		}
		else
		{
			position.x = items[i-1].localPosition.x;
			position.x += (h + margin.x + margin.z);
		}
		
		item.localPosition = position;
	}
}
