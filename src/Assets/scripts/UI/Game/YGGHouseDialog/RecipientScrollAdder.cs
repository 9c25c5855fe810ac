/*
 * Builds the two-column list of friends who can still receive a clover gift or request today,
 * depending on the outbox page's mode. initializingAdder must run first to set dbManager and
 * outboxPage. updateInfo filters the friend list, grows a pool of RecipientDisplay rows, binds or
 * hides each row and sizes the content for vertical scrolling.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class RecipientScrollAdder : UIScrollFieldAdder {

	private	DatabaseManager dbManager;

	private OutboxPage outboxPage;

	public Transform recipientDisplay;
	
	private List<FriendInfoObject> data = new List<FriendInfoObject>();
	public List<Transform> items = new List<Transform>();
	public int totalData = 0;
	public int itemInRow = 2;

	public override void initializingAdder()
	{
		dbManager = DatabaseManager.getRuntime();
		outboxPage = transform.parent.GetComponent<OutboxPage>();
		
		base.initializingAdder();
	}

	public override void updateScrollFieldElements()
	{
	}

	public override void updateInfo()
	{
		getFriendList();

		if(items.Count < data.Count)
		{
			for(int i = items.Count; i < data.Count; ++i)
			{
				createNewElement(i);
			}
		}

		for(int i = 0; i < items.Count; ++i)
		{
			if(i < data.Count)
			{
				items[i].GetComponent<RecipientDisplay>().setItem(data[i]);
				showAnItem(items[i]);
				// After the loop, totalData equals the number of shown rows; when no friend is
				// listed, it keeps its old value.
				totalData = i + 1;
			}
			else
			{
				hideAnItem(items[i]);
			}
		}

		content.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		content.width = scrollField.width;
		// Up to eight friends fit the field. Beyond that the height grows per row of two, so nine
		// friends give Ceil(4.5) = 5 rows.
		if(data.Count <= 8)
			content.height = scrollField.height;
		else
		{
			content.height = padding.y + padding.w;
			content.height += items[0].GetComponent<UIComponent>().height * Mathf.Ceil(data.Count / 2.0f);
			content.height += (margin.x + margin.z) * Mathf.Ceil(data.Count / 2.0f) + 0.50f;
		}
	}
	
	private void getFriendList()
	{
		// DatabaseManager.now is in milliseconds and a TimeSpan tick is 100 nanoseconds, hence the
		// factor 10000. Date then drops the time of day, so timeInLocal is the millisecond value
		// of that day's midnight.
		System.DateTime	timeInLocalZone = DatabaseManager.Jan1st1970 + new System.TimeSpan (DatabaseManager.now * 10000);
		timeInLocalZone = timeInLocalZone.Date;
		long timeInLocal = (long)(timeInLocalZone - DatabaseManager.Jan1st1970).TotalMilliseconds;

		data.Clear();
		
		// A friend is listed when the last send (gift mode) or the last ask (request mode)
		// happened before that midnight, that is, not yet on the current day.
		if(outboxPage.currentMode == OutboxPage.OutboxMode.giftClover)
		{
			foreach(FriendInfoObject fd in dbManager.socialHub.myFriendList)
			{
				if(fd.lastSendCloverTime < timeInLocal)
				{
					data.Add(fd);
				}
			}
		}
		else
		{
			foreach(FriendInfoObject fd in dbManager.socialHub.myFriendList)
			{
				if(fd.lastAskCloverTime < timeInLocal)
				{
					data.Add(fd);
				}
			}
		}
		// When no friend is eligible, a hint replaces the list and the select button is disabled.
		if(data.Count > 0)
		{
			outboxPage.hint.setText(string.Empty);
			outboxPage.selectBtn.enabled = true;
		}
		else
		{
			if(outboxPage.currentMode == OutboxPage.OutboxMode.giftClover)
				outboxPage.hint.setText(dbManager.localeString(new string[]{"dialogs", "mail", "allCloverSend"}));
			else
				outboxPage.hint.setText(dbManager.localeString(new string[]{"dialogs", "mail", "allCloverRequestSend"}));
			outboxPage.selectBtn.enabled = false;
		}
	}



	protected override void createNewElement(int i)
	{
		Transform t = (Transform)Instantiate(this.recipientDisplay);
		
		t.GetComponent<RecipientDisplay>().initialize();
		items.Add(t);
		content.addChild(t.GetComponent<UIIcon>());

		Vector3 relativePosition;
		relativePosition = new Vector3(0.0f, 0.0f, -0.1f);

		float width = t.GetComponent<UIComponent>().width;
		float height = t.GetComponent<UIComponent>().height;

		int division = i / itemInRow;
		// Even indices go to the left column. Odd indices go to the right column, one width plus
		// margin.z + margin.x further right.
		if(i % 2 == 0)
		{
			relativePosition.x = padding.x + margin.x + width / 2;
		}
		else
		{
			relativePosition.x = padding.x + margin.x * 2 + margin.z + width + width / 2;
		}
		
		if(division == 0)
		{
			relativePosition.y = -(padding.y + margin.y + height / 2);
		}
		else
		{
			// Later rows copy y from the item one row above and move down by height + margin.w +
			// margin.y; for example, item 3 sits below item 1.
			relativePosition.y = items[i - itemInRow].localPosition.y;
			relativePosition.y -= height + margin.w + margin.y;	
		}
		
		t.localPosition = relativePosition;
	}
}
