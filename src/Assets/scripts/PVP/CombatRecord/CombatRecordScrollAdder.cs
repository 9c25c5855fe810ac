/*
 * Keeps one CombatRecordDisplay row per entry of the runtime pvpLogs list and sizes the scroll
 * content to fit them. initializingAdder must run first to bind the list and the dialog.
 * updateInfo then creates any missing rows, hands each row its entry, and hides rows beyond the
 * list length, since rows are never destroyed.
 */
using UnityEngine;
using System.Collections.Generic;


public class CombatRecordScrollAdder : UIScrollFieldAdder
{
	CombatRecordDialog combatRecordDialog;

	public Transform combatRecordDisplayPrefab;

	/// <summary>
	/// Holds a reference to DatabaseManager's pvpLogs list itself, so entries added to it appear on
	/// the next updateInfo.
	/// </summary>
	List<PvPlogSummaryInfoObject> logs;

	public void initializingAdder(CombatRecordDialog combatRecordDialog)
	{
		logs = DatabaseManager.getRuntime().pvpLogs;
		this.combatRecordDialog = combatRecordDialog;
		base.initializingAdder();
	}

	List<Transform> items = new List<Transform>();

	public override void updateScrollFieldElements()
	{
		
	}

	public override void updateInfo()
	{
		if (items.Count < logs.Count)
		{
			for (int i = items.Count; i < logs.Count; i++)
			{
				createNewElement(i);
			}
		}

		for (int i = 0; i < items.Count; ++i)
		{
			if (i < logs.Count)
			{
				items[i].GetComponent<CombatRecordDisplay>().setItem(logs[i]);

				showAnItem(items[i]);
			}
			else
			{
				hideAnItem(items[i]);
			}
		}

		content.width = scrollField.width;
		// With up to two rows the content simply matches the visible field. Otherwise, 3 rows of
		// height 100 with padding y and w of 10 and margin y and w of 5 give 20 + 300 + 30 = 350.
		// items[0] exists here because rows were created up to logs.Count.
		if (logs.Count <= 2)
        {
            content.height = scrollField.height;
        }
		else
		{
			content.height = padding.y + padding.w;
	        content.height += items[0].GetComponent<UIComponent>().height * logs.Count;
	        content.height += (margin.y + margin.w) * logs.Count;
		}
	}

	protected override void createNewElement (int i)
	{				
		Transform item = Object.Instantiate(combatRecordDisplayPrefab) as Transform;
		item.GetComponent<CombatRecordDisplay>().initialize(combatRecordDialog);
		
		items.Add(item);
		content.addChild(item.GetComponent<UIIcon>());

		Vector3 position = new Vector3 (4.2f, 0, -0.1f);
		float height = item.GetComponent<UIComponent>().height;
		
		// Rows stack downward. The first sits padding.y + margin.y plus half its height below the
		// top, and each later row sits a full height plus both margins below the previous one, so
		// items[i-1] must already exist.
		if (i == 0)
		{
			position.y = - (padding.y + margin.y + (height /2));
		}
		else 
		{
			position.y = items[i-1].localPosition.y;
			position.y -= (height + margin.w + margin.y);
		}
		item.localPosition = position;
	}
}
