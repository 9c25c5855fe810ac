/*
 * Displays one backpack item as a row with a name, a description, an amount and an icon.
 * initialize must run first, because it fetches the database and the child labels. setItem stores
 * the item and refreshes the row, and show refreshes again from the same stored item before
 * becoming visible.
 */
using UnityEngine;

public class BackpackRuneDisplay : UIIcon {

	DatabaseManager dbManager;

	TextMeshEx nameLabel;
	TextMeshEx descLabel;
	TextMesh amountLabel;
	UIIcon itemIcon;

	ItemInfoObject data = null;
	
	public void initialize() {
		dbManager = DatabaseManager.getRuntime();

		nameLabel = transform.Find("Name").GetComponent<TextMeshEx>();
		descLabel = transform.Find("Desc").GetComponent<TextMeshEx>();
		amountLabel = transform.Find("Amount").GetComponent<TextMesh>();
		itemIcon = transform.Find("ItemIcon").GetComponent<UIIcon>();
		hide();
	}

	public void setItem(ItemInfoObject item) {
		data = item;
		updateInfo();
	}

	public ItemInfoObject getItem() {
		return data;
	}

	void updateInfo() {
		// Nothing is drawn until an item has been set.
		if (data == null) {return;}

		ItemStaticInfoObject itemStaticInfo = dbManager.itemSettings[data.type];

		string itemLocaleKey;

		// Types above 500 use their own enum name as the locale key. Otherwise the static info's
		// type picks the key, and static types below 10 are shifted up by 10, so static type 3
		// reads the ItemType name for 13.
		if (data.type > 500) {
			itemLocaleKey = ((DatabaseManager.ItemType)data.type).ToString();
		}else{
			if (itemStaticInfo.type < 10) {
				itemLocaleKey = ((DatabaseManager.ItemType)(itemStaticInfo.type + 10)).ToString();
			}else{
				itemLocaleKey = ((DatabaseManager.ItemType)itemStaticInfo.type).ToString();
			}
		}

		string name = dbManager.localeString("items", itemLocaleKey, "name");
		// Static types 100 through 139 get the level appended, so level 2 gives the name followed
		// by LV2.
		if (itemStaticInfo.type >= 100 && itemStaticInfo.type < 140) {
			name = name + "LV" + itemStaticInfo.level;
		}
		nameLabel.setText(name);

		// The localized description is a format string whose {0} is filled with the item's
		// parameter.
		descLabel.setText(string.Format(dbManager.localeString("items", itemLocaleKey, "desc"), itemStaticInfo.parameter));
		
		amountLabel.text = data.amount.ToString();
		itemIcon.GetComponent<SpriteRenderer>().sprite = dbManager.getItemIcon(data.type);
	}

	public override void show() {
		updateInfo();
		base.show();
	}
}
