/*
 * Builds a fixed horizontal list of twelve blessing cards, one for each BlessingID from 1 to 12,
 * and sizes the scroll content to fit them. updateScrollFieldElements refreshes every card and
 * recomputes the width.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseBlessingScrollAdder : UIScrollFieldAdder
{
	public Transform pruchaseBlessingDisplayPrefab;
	private List<Transform> items = new List<Transform>();
	
	public override void initializingAdder()
	{
		base.initializingAdder();
		
		// IDs start at 1 while positions start at 0, so ID 1 is placed at index 0.
		for(int i = 1; i <= 12; ++i)
		{
			createNewElement(i - 1, (DatabaseManager.BlessingID)i);
		}
		updateScrollFieldElements();
	}
	
	public override void updateScrollFieldElements()
	{
		foreach(Transform t in items)
		{
			t.GetComponent<PurchaseBlessingDisplay>().updateInfo();
		}
		
		content.height = scrollField.height;
        // Up to three cards fit the field. Twelve cards of width w need padding.x + padding.z +
        // 12w + 12(margin.x + margin.z).
        if(items.Count <= 3)
            content.width = scrollField.width;
        else
        {
            content.width = padding.x + padding.z;
            if(items.Count > 0)
            {
                content.width += items[0].GetComponent<UIComponent>().width * items.Count;
                content.width += (margin.x + margin.z) * items.Count;
            }
        }
	}
	
	private void createNewElement(int i, DatabaseManager.BlessingID type)
	{
		PurchaseBlessingDisplay newItem = ((Transform)Instantiate(pruchaseBlessingDisplayPrefab)).GetComponent<PurchaseBlessingDisplay>();
		
		newItem.initialize(transform.parent.GetComponent<PurchaseBlessingPage>(), type, i);
		
		items.Add(newItem.transform);
		content.addChild(newItem);
		
		//	setting position
		Vector3 relativePosition;
		relativePosition = new Vector3();
		
		float width = newItem.GetComponent<UIComponent>().width;
        float height = newItem.GetComponent<UIComponent>().height;
		
		// The first centre is at padding.x + margin.x + width / 2. Each next card sits width +
		// margin.z + margin.x right of the previous one, which must already be in items.
		if(i == 0)
		{
			relativePosition.x = padding.x + margin.x + width / 2;
		}
		else
		{
			relativePosition.x = items[i - 1].transform.localPosition.x;
			relativePosition.x += width + margin.z + margin.x;
		}
		relativePosition.y = -(padding.y + margin.y + height / 2);
		
		newItem.transform.localPosition = relativePosition;
	}
}
