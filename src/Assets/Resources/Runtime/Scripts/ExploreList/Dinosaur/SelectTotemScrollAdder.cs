/*
 * Horizontal scroll list of totem skins. updateInfo collects every ID marked true in dinoBookList
 * and grows the pool of SelectTotemDisplay items to that count. The pool never shrinks, so surplus
 * items are hidden rather than destroyed. It then assigns the IDs in order and sizes the content.
 * initializingAdder(ChangeTotemSkinPage) must come first, because new items are initialized with
 * that page.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SelectTotemScrollAdder : UIScrollFieldAdder
{
	private DatabaseManager dbManager;
	private ChangeTotemSkinPage changeTotemSkinPage;
	
	public Transform selectTotemDisplayPrefab;
	private List<int> availableSkins = new List<int>();
	private List<Transform> items = new List<Transform>();

	
	
	public void initializingAdder(ChangeTotemSkinPage changeTotemSkinPage)
	{
		dbManager = DatabaseManager.getRuntime();
		this.changeTotemSkinPage = changeTotemSkinPage;
		base.initializingAdder();
	}
	
	public override void updateScrollFieldElements()
	{
		
	}
	
	public override void updateInfo()
	{
		getAvailableSkins();
		
		if(this.items.Count < availableSkins.Count)
		{
			for(int i = this.items.Count; i < availableSkins.Count; ++i)
			{
				this.createNewElement(i);
			}
		}
		
		for(int i = 0; i < this.items.Count; ++i)
		{
			if(i < availableSkins.Count)
			{
				this.items[i].GetComponent<SelectTotemDisplay>().setDino(availableSkins[i]);
				showAnItem(this.items[i]);
			}
			else
			{
				hideAnItem(this.items[i]);
			}
		}		
		
		content.height = scrollField.height;
		
		// Up to three skins fit in the view, so the content matches the field width. With more
		// skins the width is the horizontal padding plus, for every pooled item including hidden
		// ones, the item width and both margins. For example, padding 0.1+0.1, width 1, margins
		// 0.05+0.05 and 5 items give 0.2+5+0.5=5.7.
		if(availableSkins.Count <= 3)	{ content.width = scrollField.width;	}	
		else
		{	
			content.width = padding.x + padding.z;
			if(this.items.Count > 0)
			{
				content.width = content.width + this.items[0].GetComponent<UIComponent>().width * this.items.Count;
				content.width = content.width + (margin.x + margin.z) * this.items.Count;
			}
		}
	}
		
	private void getAvailableSkins()
	{
		this.availableSkins.Clear();
		
		// IDs are listed in the enumeration order of dinoBookList.
		foreach(KeyValuePair<int, bool> skin in dbManager.dinoBookList)	{		if(skin.Value == true)	{ 		this.availableSkins.Add(skin.Key);	}				}
	}
	
	protected override void createNewElement(int i)
	{
		SelectTotemDisplay item = (GameObject.Instantiate(selectTotemDisplayPrefab) as Transform).GetComponent<SelectTotemDisplay>();
		// The index is passed as the position, which selects the item's background.
		item.initialize(changeTotemSkinPage, i);
		items.Add(item.transform);
		content.addChild(item);
		
		Vector3 position = new Vector3();
		
		float w = item.GetComponent<UIComponent>().width;
		float h = item.GetComponent<UIComponent>().height;
		
		// The first item is centred after the left padding and margin. Each later item adds the
		// width and both margins to the previous item's x, so items must be created in index
		// order.
		if(i == 0)
		{
			position.x = padding.x + margin.x + w/2;
		}
		else
		{
			position.x = items[i-1].transform.localPosition.x;
			position.x += w + margin.z + margin.x;
		}

		position.y = 0f - (padding.y + margin.y + h/2);
		
		item.transform.localPosition = position;
	}
}
