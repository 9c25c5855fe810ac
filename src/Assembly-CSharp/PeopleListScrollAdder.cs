/*
 * Builds the horizontal people list for PeopleListDialog. updateInfo collects person IDs in the
 * order chosen by the dialog's sortingOption and grows a pool of PeopleInHouseDisplay rows to
 * match. It then binds or hides each pooled row and widens the content when the rows overflow.
 * Rows are reused and never destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PeopleListScrollAdder : UIScrollFieldAdder {
	private DatabaseManager dbManager;
	private HouseManager houseManager;
	private PeopleListDialog peopleListDialog;
	public Transform peopleInHouseDisplayPrefab;
	private List<int> peopleIDs = new List<int>();
	private List<Transform> items = new List<Transform>();

	public override void initializingAdder() {
		dbManager = DatabaseManager.getRuntime();
		houseManager = GameObject.Find("Managers").GetComponent<HouseManager>();
		peopleListDialog = transform.parent.GetComponent<PeopleListDialog>();
		// old start
		base.initializingAdder();
	}

	// override
	public override void updateScrollFieldElements() {
	}

	public override void updateInfo() {
		getPeopleList();
		// create new items
		if (items.Count < peopleIDs.Count) {
			for (int i = items.Count; i < peopleIDs.Count; i++) {
				createNewElement(i);
			}
		}
		// update items
		for (int i = 0; i < items.Count; i++) {
			if (i < peopleIDs.Count) {
				items[i].GetComponent<PeopleInHouseDisplay>().updateInfo(peopleIDs[i]);
				showAnItem(items[i]);
			}
			else {
				hideAnItem(items[i]);
			}
		}
		// format
		content.height = scrollField.height;
		// Fewer than seven entries use the field width. Otherwise the width is padding plus one
		// item width and both horizontal margins per entry. For example, 8 items 100 wide with
		// padding 10 + 10 and margins 5 + 5 give 20 + 800 + 80 = 900.
		if (peopleIDs.Count < 7) {
			content.width = scrollField.width;
		}
		else {
			content.width = padding.x + padding.z;
			content.width += items[0].GetComponent<UIComponent>().width * peopleIDs.Count;
			content.width += (margin.x + margin.z) * peopleIDs.Count;
		}
	}
	private void getPeopleList() {
		peopleIDs.Clear();
		// Option 0 lists people house by house, in each house's stored order. The other options
		// sort the tribe's people list itself in place, so that list keeps the new order after the
		// dialog closes.
		if (peopleListDialog.sortingOption == 0) {
			foreach (House house in houseManager.houses) {
				peopleIDs.AddRange(house.peopleInHouse);
			}
		}
		else {
			switch (peopleListDialog.sortingOption) {
				case 1:
					// Sorts descending by max HP. List.Sort is unstable, so people with equal
					// values have no guaranteed order.
					dbManager.tribeInfo.people.Sort(delegate(PeopleInfoObject x, PeopleInfoObject y) {
						return y.maxHP.CompareTo(x.maxHP);
					});
					break;
				case 2:
					dbManager.tribeInfo.people.Sort(delegate(PeopleInfoObject x, PeopleInfoObject y) {
						return y.atk.CompareTo(x.atk);
					});
					break;
				case 3:
					dbManager.tribeInfo.people.Sort(delegate(PeopleInfoObject x, PeopleInfoObject y) {
						// Sorts ascending by attack skill ID, unlike the descending HP and ATK
						// tabs.
						return x.attackSkill_ID.CompareTo(y.attackSkill_ID);
					});
					break;
			}
			foreach (PeopleInfoObject pio in dbManager.tribeInfo.people) {
				peopleIDs.Add(pio.id);
			}
		}
	}
	// override
	protected override void createNewElement(int i) {
		Transform item = Instantiate(peopleInHouseDisplayPrefab) as Transform;
		// Each row gets a null first argument, this dialog and its pool index.
		item.GetComponent<PeopleInHouseDisplay>().initialize(null, peopleListDialog, i);
		items.Add(item);
		content.addChild(item.GetComponent<UIIcon>());
		Vector3 temp = new Vector3();
		float width = item.GetComponent<UIComponent>().width;
		float height = item.GetComponent<UIComponent>().height;
		// The first row starts after the left padding and margin, centred on its width. Each later
		// row sits one width plus both margins right of the previous one, so rows must be created
		// in index order. All rows share one y below the top padding.
		if (i == 0) {
			temp.x = padding.x + margin.x + width / 2f;
		}
		else {
			temp.x = items[i - 1].localPosition.x;
			temp.x += width + margin.z + margin.x;
		}
		temp.y = 0f - (padding.y + margin.y + height / 2f);
		item.localPosition = temp;
	}
}
