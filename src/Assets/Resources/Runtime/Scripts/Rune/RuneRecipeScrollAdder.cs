/*
 * Vertical list of the rune recipes that can be crafted from the backpack.
 * updateScrollFieldElements rebuilds recipeList, grows the pool of RuneRecipeDisplay items,
 * assigns recipes in order, hides the surplus and sizes the content height.
 * initializingAdder(CraftRunePage) must run first, because new items are initialized with that
 * page.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuneRecipeScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;
	private CraftRunePage craftRunePage;

	public Transform recipeDisplayPrefab;
	List<ItemStaticInfoObject> recipeList = new List<ItemStaticInfoObject>();
	List<Transform> items = new List<Transform>();
	
	
	public void initializingAdder(CraftRunePage craftRunePage)
	{
		this.dbManager = DatabaseManager.getRuntime();
		this.craftRunePage = craftRunePage;
		base.initializingAdder();
	}
	
	public override void updateScrollFieldElements()
	{
		getRecipeList();
		
		if(this.items.Count < recipeList.Count)
		{
			for(int i = this.items.Count; i < recipeList.Count; ++i)
			{
				this.createNewElement(i);
			}
		}
		
		for(int i = 0; i < this.items.Count; ++i)
		{
			if(i < recipeList.Count)
			{
				this.items[i].GetComponent<RuneRecipeDisplay>().setTargetItem(recipeList[i]);
				showAnItem(this.items[i]);
			}
			else
			{
				hideAnItem(this.items[i]);
			}
		}		
		
		content.width = scrollField.width;
		
		// Up to three recipes fit, so the content matches the field height. With more, the height
		// is the vertical padding plus count × (height + margin.x + margin.z) plus 0.14. For
		// example, 5 items of height 1 with all paddings and margins 0.1/0.05 give
		// 0.2+5+0.5+0.14=5.84.
		if(recipeList.Count <= 3)	{ content.height = scrollField.height;	}	
		else
		{
			content.height = padding.y + padding.w;
			content.height = content.height + this.items[0].GetComponent<UIComponent>().height * recipeList.Count;
			content.height = content.height + (margin.x + margin.z) * recipeList.Count + 0.14f;
		}
	}
	
	
	private void getRecipeList()
	{
		recipeList.Clear();
		
		foreach(ItemInfoObject i in dbManager.tribeInfo.backpack)
		{
			// A backpack entry qualifies if its type is in [100, 501), does not end in 9, and has
			// more than one unit. The recipe is the item type+1: four of type 123 list recipe 124.
			// Each qualifying entry adds one recipe, so two entries of the same type list it
			// twice.
			if(i.type >= 100 && i.type < 501 && i.type % 10 != 9 && i.amount > 1)
			{
				recipeList.Add(dbManager.itemSettings[i.type + 1]);
			}
		}
		
		// Sorting by id makes the order independent of the backpack order.
		recipeList.Sort((x, y) => x.id.CompareTo(y.id));
	}
	
	protected override void createNewElement(int i)
	{
		Transform item = GameObject.Instantiate(recipeDisplayPrefab) as Transform;
		item.GetComponent<RuneRecipeDisplay>().initialize(craftRunePage);
		items.Add(item);
		
		content.addChild(item.GetComponent<UIIcon>());
		
		// Items sit at z -0.1. The first starts below the top padding and margin, and each later
		// one steps down by the height plus margin.w and margin.y from the previous one.
		Vector3 position = new Vector3(0, 0, -0.1f);
		float h = item.GetComponent<UIComponent>().height;
		if(i == 0)
		{
			position.y = -(padding.y + margin.y);
		}
		else
		{
			position.y = items[i-1].localPosition.y;
			position.y -= (h + margin.w + margin.y);
		}
		
		item.localPosition = position;
	}
}
