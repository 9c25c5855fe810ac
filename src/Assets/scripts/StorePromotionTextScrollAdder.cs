/*
 * Fills one scrollable text block for a store promotion, either with a localized completion
 * message chosen by event type or with the event description. The content height then follows the
 * rendered text, but never drops below the viewport. initializingAdder must run before setText.
 */
using UnityEngine;

public class StorePromotionTextScrollAdder : UIScrollFieldAdder {
	DatabaseManager dbManager;
	private TextMeshEx text;

	public override void initializingAdder() {
		dbManager = DatabaseManager.getRuntime();

		text = transform.Find("Content/Hint").GetComponent<TextMeshEx>();

		base.initializingAdder();
	}

	/// <summary>
	/// When getReward is true, the message template depends on the event type. Accumulated refill
	/// and accumulated spend insert condictions[rewardID] after the title, daily and weekly refill
	/// insert only the title, and any other type leaves the previous text unchanged.
	/// </summary>
	public void setText(StoreEventStaticInfoObject storeEventStaticInfoObject, int rewardID, bool getReward) {
		if (getReward == true) {
			if (storeEventStaticInfoObject.type == UTCEventType.ACCUMULATED_REFILL) {
				text.setText(string.Format(dbManager.localeString("dialogs", "storePromotions", "finishAccumulatedRefill"), storeEventStaticInfoObject.title, storeEventStaticInfoObject.condictions[rewardID]));
			} else if (storeEventStaticInfoObject.type == UTCEventType.DAILY_REFILL || storeEventStaticInfoObject.type == UTCEventType.WEEKLY_REFILL) {
				text.setText(string.Format(dbManager.localeString("dialogs", "storePromotions", "finishSingleRefill"), storeEventStaticInfoObject.title));
			} else if (storeEventStaticInfoObject.type == UTCEventType.ACCUMULATED_SPEND) {
				text.setText(string.Format(dbManager.localeString("dialogs", "storePromotions", "finishAccumulatedSpending"), storeEventStaticInfoObject.title, storeEventStaticInfoObject.condictions[rewardID]));
			}
		} else {
			text.setText(storeEventStaticInfoObject.desc);
		}

		content.width = scrollField.width;
		// Example: padding.x 0.2, padding.z 0.2 and text 3 units tall give 3.4; a viewport of 5
		// raises this to 5.
		content.height = padding.x + padding.z + text.renderer.bounds.size.y;

		if (content.height < scrollField.height) {
			content.height = scrollField.height;
		}
	}
}
