/*
 * Builds the scrolling list of PvP log rows from the parent dialog's `data`, one
 * `PvPNotificationDisplay` per record. `updateAnim` is the first fill. It animates up to three
 * rows one after another and takes each record's losses from the tribe's coin and summon points as
 * that row starts. It adds the rest without animation, then takes the remainder so the total taken
 * equals the dialog's `loseCoin` and `loseSP`. `updateInfo` is the later refresh: it reuses rows,
 * creates missing ones and hides extras. `items` and `data` share indices, and rows must be
 * created in index order because each one is placed below the one before it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PvPNotificationScrollAdder : UIScrollFieldAdder {
	private DatabaseManager dbManager ;
	private PvPNotificationDialog pvpNotificationDialog;

	public Transform pvpNotificationPrefab;

	private List<PvPlogSummaryInfoObject> data = new List<PvPlogSummaryInfoObject>();
	private List<Transform> items = new List<Transform>();

	public override void initializingAdder()	{
		pvpNotificationDialog = transform.parent.GetComponent<PvPNotificationDialog>();
		
		base.initializingAdder ();
	}

	public override void updateScrollFieldElements ()	{}

	public IEnumerator updateAnim()	{
		dbManager = DatabaseManager.getRuntime ();

		data = pvpNotificationDialog.data;
		int loseCoin = pvpNotificationDialog.loseCoin;
		int loseSP = pvpNotificationDialog.loseSP;

		content.width = scrollField.width;
		content.height = scrollField.height;

		// At most the first three records get the count-up animation.
		int dataCnt = data.Count<3? data.Count : 3;
	
		for(int i=0; i<dataCnt; i++)	{
			createNewElement( i );

			PvPNotificationDisplay display = items[i].GetComponent<PvPNotificationDisplay>();
			display.setItem(data[i]);
			display.updateInfo();

			// The wallet drops step by step, one record per animated row, before that row's
			// count-up runs.
			dbManager.tribeInfo.coin -= data[i].defLoseCoin;
			dbManager.tribeInfo.summonPoint -= data[i].defLoseSP;

			// The local totals keep what has not been taken yet.
			loseCoin -= data[i].defLoseCoin;
			loseSP -= data[i].defLoseSP;

			// Waits for this row's count-up to finish before adding the next row.
			yield return StartCoroutine( display.rollAnim() );
		}

		for(int i = dataCnt; i<data.Count; i++)	{
			createNewElement( i );

			PvPNotificationDisplay display = items[i].GetComponent<PvPNotificationDisplay>();

			display.setItem( data[i] );
			display.updateInfo();
			display.endRollAnim();
		}

		// Only the animated records were subtracted from the local totals. For example, if
		// `loseCoin` is 500 and three animated records lose 100 each, the remaining 200 is taken
		// here.
		dbManager.tribeInfo.coin -= loseCoin;
		dbManager.tribeInfo.summonPoint -= loseSP;

		setContentDimension();
	}

	public override void updateInfo ()	{
		data = pvpNotificationDialog.data;

		// Rows already built are kept, so only the missing indices are instantiated.
		if(items.Count < data.Count)	{
			for(int i= items.Count; i<data.Count; i++)	{
				createNewElement(i);
			}
		}

		for(int i=0; i<items.Count; i++)	{
			if(i < data.Count)	{
				PvPNotificationDisplay display = items[i].GetComponent<PvPNotificationDisplay>();

				display.setItem(data[i]);
				display.updateInfo();
				display.endRollAnim();

				showAnItem(items[i]);
			}else	{
				hideAnItem(items[i]);
			}
		}

		setContentDimension();
	}

	/// <summary>
	/// Places new rows in a column. Row 0's centre sits padding.y + margin.y + half a row below the
	/// top, and each later row is one row height plus margin.w + margin.y below `items[i-1]`.
	/// </summary>
	protected override void createNewElement (int i)	{
		Transform item;

		item = Instantiate(pvpNotificationPrefab) as Transform;

		item.GetComponent<PvPNotificationDisplay>().initialize( pvpNotificationDialog );

		this.items.Add( item );

		content.addChild(item.GetComponent<UIIcon>());

		Vector3 itemPos = new Vector3(3.5f, 0f, -0.1f);
		float itemHeight = item.GetComponent<UIComponent>().height;

		if(i == 0)	{
			itemPos.y = 0f - (padding.y + margin.y + itemHeight/2);
		}else	{
			itemPos.y = items[i-1].localPosition.y;
			itemPos.y -= itemHeight + margin.w + margin.y;
		}
		
		item.localPosition = itemPos;
	}

	/// <summary>
	/// Three or fewer records fit the field, so the content matches it. Above that, the height is
	/// top and bottom padding plus (row height + margin.y + margin.w) for each record, using the
	/// first row's height for all.
	/// </summary>
	private void setContentDimension()	{
		content.width = scrollField.width; 

		if(data.Count <= 3)
		{
			content.height = scrollField.height; 
		}else	{
			content.height = padding.y + padding.w;

			content.height += items[0].GetComponent<UIComponent>().height * data.Count;
			content.height += (margin.y + margin.w) * data.Count;
		}
	}

	/// <summary>
	/// Empties both lists and removes the content's children, so the next fill starts again from
	/// index 0.
	/// </summary>
	public void clearAllElement()	{
		data.Clear ();
		items.Clear ();
		content.removeAllChildern ();
	}
}
