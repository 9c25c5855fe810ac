/*
 * Fills a scroll field with a grid of dinosaur entries, itemInRow per row, one per entry in
 * dbManager.dinoSettings, sorted by id. The first updateInfo creates and places the missing
 * elements. Later calls reuse those elements, rebind their data and scroll back to the top. Each
 * call then resizes content to fit all rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class DinoBookListScrollAdder : UIScrollFieldAdder {
	private DatabaseManager dbManager;
	private DinoBookListDialog dinoBookListDialog;

	public Transform dinoBookListDisplayPrefab;
	public int itemInRow = 6;
	private List<DinoStaticInfoObject> dinoStaticList = new List<DinoStaticInfoObject>();

	private Dictionary<int, DinoStaticInfoObject> dinoSettings;
	public List<Transform> items = new List<Transform>();

	private bool dinoBookListOpened = false; // 圖鑑是否此次有打開過的更新

	public void initializingAdder(DinoBookListDialog dinoBookListDialog) {
		dbManager = DatabaseManager.getRuntime();
		this.dinoBookListDialog = dinoBookListDialog;
		dinoSettings = dbManager.dinoSettings;
		// The list must be built and sorted before the base setup and the first element pass.
		getDinoStaticList();
		base.initializingAdder();
		updateScrollFieldElements();
	}

	public override void updateInfo() {
		if (!dinoBookListOpened) {
			// Elements are created in index order because createNewElement places each one
			// relative to items[i - 1] and items[i - itemInRow].
			for (int i = items.Count; i < dinoSettings.Count; i++) {
				createNewElement(i);
				items[i].GetComponent<DinoBookListDisplay>().setDino(dinoStaticList[i]);
			}
			dinoBookListOpened = true;
		} else {
			for (int i = 0; i < dinoSettings.Count; i++) {
				items[i].GetComponent<DinoBookListDisplay>().setDino(dinoStaticList[i]);
			}

			content.transform.localPosition = new Vector3(0f, 0f, 0f); // 回到最上層
		}

		content.width = scrollField.width;

		content.height = padding.y + padding.w;
		// Every row uses the first item's height, so at least one item must exist. For example, 20
		// items at 6 per row give 4 rows: height = padding.y + padding.w + 4 * itemHeight + 4 *
		// (margin.y + margin.w).
		int yIndex = Mathf.CeilToInt((float)items.Count / (float)itemInRow);
		content.height += items[0].GetComponent<UIComponent>().height * yIndex;
		content.height += (margin.y + margin.w) * yIndex;
	}

	protected override void createNewElement(int i) {
		Transform element = (Transform)Instantiate(dinoBookListDisplayPrefab);
		element.GetComponent<DinoBookListDisplay>().initialize(dinoBookListDialog);
		items.Add(element);

		content.addChild(element.GetComponent<UIIcon>());

		Vector3 vec3 = new Vector3(0f, 0f, -0.1f);
		float itemWidth = element.GetComponent<UIComponent>().width;
		float itemHeight = element.GetComponent<UIComponent>().height;
		int xIndex = i % itemInRow;
		int yIndex = i / itemInRow;

		// The first column starts at the left padding; later columns step right from the previous
		// item. With itemInRow 6, i = 7 is column 1, row 1, so x = items[6].x + itemWidth +
		// margin.z + margin.x and y = items[1].y - (itemHeight + margin.w + margin.y).
		if (xIndex == 0) {
			vec3.x = padding.x + margin.x + itemWidth / 2f;
		} else {
			vec3.x = items[i - 1].localPosition.x;
			vec3.x += itemWidth + margin.z + margin.x;
		}
		if (yIndex == 0) {
			vec3.y = 0f - (padding.y + margin.y + itemHeight / 2f);
		} else {
			vec3.y = items[i - itemInRow].localPosition.y;
			vec3.y -= itemHeight + margin.w + margin.y;
		}

		element.localPosition = vec3;
	}

	/// <summary>
	/// 恐龍依照ID排序
	/// </summary>
	private void getDinoStaticList() {
		foreach (var tmpDic in dinoSettings) {
			dinoStaticList.Add(tmpDic.Value);
		}

		// Sorted by id ascending so element i shows the i-th smallest id, whatever the
		// dictionary's enumeration order.
		dinoStaticList.Sort(delegate(DinoStaticInfoObject x, DinoStaticInfoObject y) { // 依id排序
			return x.id.CompareTo(y.id);
		});
	}
}
