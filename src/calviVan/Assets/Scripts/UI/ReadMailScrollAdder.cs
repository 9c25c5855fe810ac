/*
 * Lays out gift icons in a grid below a mail's text inside a scroll field and sizes the scrolling
 * content to fit. getGiftList stores the gifts and the text height, then calls updateInfo.
 * updateInfo creates any missing icons, positions and shows one icon per gift, and hides the rest.
 * It then recomputes the content height. Icons are kept for reuse rather than destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReadMailScrollAdder : UIScrollFieldAdder
{
	public Transform giftDisplayPrefab;

	private float mailSize;

	public int itemInRow = 5;
	List<Transform> items = new List<Transform>();
	List<ItemInfoObject> giftList = new List<ItemInfoObject>();

	float adjustSize = 0.7f;

	public override void initializingAdder()
	{
		base.initializingAdder();
	}

	public override void updateScrollFieldElements()
	{
	}

	public override void updateInfo()
	{
		if(items.Count < giftList.Count)
		{
			for( int i = items.Count; i < giftList.Count; i ++ )
			{

				createNewElement(i);
			}
		}

		if( giftList.Count > 0 )
		{
			float itemSizeY = items[0].GetComponent<UIComponent>().height * adjustSize;

			float contentPaddingY = padding.y + padding.w + (itemSizeY + margin.y + margin.w);

			// When the text is short, mailSize is raised so that the text area plus one row of
			// icons fills the visible field.
			if( mailSize < (scrollField.height - contentPaddingY) )
			{
				mailSize = scrollField.height - contentPaddingY;
			}

			for( int i = 0; i < items.Count; i ++ )
			{
				if( i < giftList.Count )
				{
					items[i].GetComponent<ItemDisplay>().setItem( giftList[i] );
					items[i].localPosition = setGiftPosition( i );
					showAnItem(items[i]);
				}
				else
				{
					hideAnItem(items[i]);
				}
			}

			// The row count comes from every created icon, hidden ones included; for example, 6
			// icons with 5 per row give 2 rows.
			int column = Mathf.CeilToInt( (float)items.Count / (float)itemInRow );

			content.height = mailSize;
			content.height += padding.y + padding.w;
			content.height += ( items[0].GetComponent<UIComponent>().height * adjustSize + margin.y + margin.w ) * column;
		}
		else
		{
			foreach( Transform item in items )
			{
				hideAnItem(item);
			}

			content.height = mailSize;
			content.height += padding.y + padding.w;
		}

		content.transform.localPosition = new Vector3(0,0,0);

		content.width = scrollField.width;

		if( content.height < scrollField.height)
		{
			content.height = scrollField.height;
		}
	}

	public void getGiftList( ItemInfoObject[] gifts, float mailSize )
	{

		giftList.Clear();
		giftList.AddRange( gifts );
		this.mailSize = mailSize;
		
		updateInfo();
	}

	protected override void createNewElement (int i)
	{
		Transform newGift = (Transform) Instantiate( giftDisplayPrefab );
		// Icons shrink to 0.7 of the prefab scale while the ItemInfo child is divided by the same
		// factor, so that child keeps its original overall size.
		newGift.localScale *= adjustSize;
		Transform itemInfoTransform = newGift.Find( "ItemInfo" );
		itemInfoTransform.localScale /= adjustSize;
		
		newGift.GetComponent<ItemDisplay>().initialize(true);
		
		// The icon is added before positioning because setGiftPosition reads the size of items[0],
		// which must exist even when i is 0.
		items.Add( newGift );
		
		content.addChild( newGift.GetComponent<UIIcon>() );
		newGift.localPosition = setGiftPosition( i );
		
	}

	/// <summary>
	/// Positions build on earlier icons, so they must be set in increasing index order. With 5 per
	/// row, index 7 is column 2, row 1. Its x is one icon width plus the horizontal margins to the
	/// right of index 6. Its y is one icon height plus the vertical margins below index 2. The
	/// first row starts below mailSize.
	/// </summary>
	Vector3 setGiftPosition( int i )
	{
		Vector3 itemPosition = new Vector3(0, 0, -0.1f);
		float width = items[0].GetComponent<UIComponent>().width * adjustSize;
		float height = items[0].GetComponent<UIComponent>().height * adjustSize;
		int column = i % itemInRow;
		int row = i / itemInRow;

		if( column == 0)
		{
			itemPosition.x =  padding.x + margin.x + width / 2;
		}
		else
		{
			itemPosition.x = items[i-1].localPosition.x;
			itemPosition.x += width + margin.z + margin.x;
		}
		if( row == 0)
		{
			itemPosition.y -= mailSize + ( padding.y + margin.y + height / 2 );
		}
		else
		{
			itemPosition.y = items[i - itemInRow].localPosition.y;
			itemPosition.y -= height + margin.y + margin.w;
		}


		return itemPosition;
	}
}
