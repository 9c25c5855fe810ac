/*
 * Builds a vertical scroll list of store promotion banners from the shop data. updateInfo first
 * rebuilds storeEventList, keeping only events whose static info exists, whose time window
 * contains DatabaseManager.now and whose title is non-empty, and sets the hint text to match.
 * Display objects are then created only when more are needed and are never destroyed; extra ones
 * are hidden instead. Each visible item receives its event info and a banner fetched by a
 * coroutine, and the content area is resized to fit. initializingAdder must run first, because it
 * sets dbManager and hint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StorePromotionScrollAdder : UIScrollFieldAdder {
	private DatabaseManager dbManager;
	private TextMeshEx hint;

	public Transform storePromotionDisplayPrefab;

	/// <summary>
	/// Pooled display instances that only grow; while shown, index i holds the display for
	/// storeEventList[i].
	/// </summary>
	private List<Transform> items = new List<Transform>();
	private List<StoreEventStaticInfoObject> storeEventList = new List<StoreEventStaticInfoObject>();

	public override void initializingAdder() {
		dbManager = DatabaseManager.getRuntime();

		hint = transform.Find("Content/Hint").GetComponent<TextMeshEx>();

		base.initializingAdder();
	}

	public override void updateInfo() {
		getStorePromotionInfo();

		// New items are created in ascending index order because createNewElement places each one
		// relative to items[i - 1].
		if (items.Count < storeEventList.Count) {	// 新增顯示物件
			for (int i = items.Count; i < storeEventList.Count; ++i) {
				createNewElement(i);
			}
		}

		for (int i = 0; i < items.Count; ++i) {
			if (i < storeEventList.Count) {
				StorePromotionDisplay display = items[i].GetComponent<StorePromotionDisplay>();
				display.setPromotionInfo(storeEventList[i]);
				// The banner arrives asynchronously; the lambda captures this iteration's display,
				// so the sprite is applied to the matching item.
				StartCoroutine(storeEventList[i].fetchBannerImageToSprite((res) => {
					display.eventBgPromotion.sprite = res;
				}));

				showAnItem(items[i]);
			} else {
				hideAnItem(items[i]);
			}
		}

		// Resets the scroll position to the top after the list changes.
		content.transform.localPosition = Vector3.zero;

		content.width = scrollField.width;

		// This branch tests the pooled item count, not the event count, so a pool of two or more
		// items is sized by the events even when fewer are visible.
		if (items.Count < 2) {
			content.height = scrollField.height;
		} else {
			// Example: 3 events, item height 2, padding.y and padding.w 0.5 each, margin.y and
			// margin.w 0.1 each, gives 1 + 6 + 0.6 = 7.6.
			content.height = padding.y + padding.w;
			content.height += items[0].GetComponent<UIComponent>().height * storeEventList.Count;
			content.height += (margin.y + margin.w) * storeEventList.Count;
		}
	}

	private void getStorePromotionInfo() {
		storeEventList.Clear();

		StoreEventStaticInfoObject storeEventStaticInfoObject;

		foreach (StoreEventDynamicInfoObejct storeEventDynamicInfoObejct in dbManager.shop.storeEvents) {
			if (dbManager.shop.storeEventData.ContainsKey(storeEventDynamicInfoObejct.id)) {
				storeEventStaticInfoObject = dbManager.shop.storeEventData[storeEventDynamicInfoObejct.id];

				// Both comparisons are strict, so an event is excluded at exactly its startTime or
				// endTime.
				if (storeEventStaticInfoObject.startTime < DatabaseManager.now && DatabaseManager.now < storeEventStaticInfoObject.endTime && !string.IsNullOrEmpty(storeEventStaticInfoObject.title)) {
					storeEventList.Add(storeEventStaticInfoObject);
				}
			}
		}

		// The hint is cleared when any event qualifies and shows a localized message when none do.
		if (storeEventList.Count > 0) {
			hint.setText(string.Empty);
		} else {
			hint.setText(dbManager.localeString("dialogs", "storePromotions", "checkRewardHint"));
		}
	}

	protected override void createNewElement(int i) {
		Transform prefab = Instantiate(storePromotionDisplayPrefab);
		prefab.GetComponent<StorePromotionDisplay>().initialize();
		items.Add(prefab);
		content.addChild(prefab.GetComponent<UIIcon>());

		// x and z are fixed offsets; only y is computed from the item's index.
		Vector3 topPosition = new Vector3(3.54f, 0, -0.1f);
		float height = prefab.GetComponent<UIComponent>().height;

		switch (i) {
		case 0:
			// Example: padding.y 0.5, margin.y 0.1 and height 2 place the first item's center at y
			// = -1.6.
			topPosition.y = 0 - (padding.y + margin.y + height / 2);
			break;
		default:
			// Steps down from the previous item using the new item's height, which assumes all
			// items are the same height; with margin.w 0.1 the second item in the example lands at
			// -1.6 - 2.2 = -3.8.
			topPosition.y = items[i - 1].localPosition.y;
			topPosition.y -= height + margin.w + margin.y;
			break;
		}

		prefab.localPosition = topPosition;
	}
}
