// Stands in for the game's prefab files (Unity's .prefab data is not here) where a blank placeholder would not do:
// a prefab that the code asks for a base class carries its own script (HouseDialogs.createDialog asks each dialog
// prefab of UI/HouseDialog for its UIDialog, HouseManager the workshop's for its House: the prefab and its script
// share the name); the building choices of ChooseBuildingDialog (the tutorial looks up "ChooseHouse"), and the item
// displays of the workshop (relics 11..15) and of the watchtower (regions 0..3), told apart by their UIComponent id,
// how many random rewards of an exploration show in a row, the signed float texts of a number that changes, and the
// size of a scroll list.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class Prefabs
	{
		static readonly Assembly game = Assembly.Load("Assembly-CSharp");
		const float viewSize = 5f;	// the main camera's orthographicSize (Scenes.rig keeps the default)

		static readonly string[] houseDialogs = {
			"HouseEditDialog", "TowerEditDialog", "ChooseBuildingDialog", "ZooEditDialog", "EvoWorkshopDialog", "MailboxDialog",
			"WatchtowerDialog", "DinoZoominDialog", "SelectExploreModeDialog", "UpgradeComfirmDialog", "ReadMailDialog",
			"ExploreRewardsDialog", "GameIllustrationDialog" };

		// the buildings ChooseBuildingDialog offers, in its order
		static readonly string[,] buildings = { { "ChooseHouse", "house" }, { "ChooseArrowTower", "arrowTower" },
			{ "ChooseEggTower", "eggTower" }, { "ChooseWall", "wall" } };

		// once after EngineLoop.Reset (the templates live until then)
		public static void register()
		{
			foreach (string name in houseDialogs)
				Resources.Load<GameObject>("UI/HouseDialog/" + name).AddComponent(game.GetType(name));
			Resources.Load<GameObject>("Houses/EvoWorkshop_001").AddComponent<EvoWorkshop>();

			GameObject choose = Resources.Load<GameObject>("UI/HouseDialog/ChooseBuildingDialog");
			ChooseBuildingDialog dialog = choose.GetComponent<ChooseBuildingDialog>();
			dialog.displays = new List<ChooseBuildingDisplay>();
			for (int i = 0; i < buildings.GetLength(0); i++)
			{
				ChooseBuildingDisplay display = choose.transform.Find(buildings[i, 0]).gameObject.AddComponent<ChooseBuildingDisplay>();
				display.type = (DatabaseManager.HouseType)Enum.Parse(typeof(DatabaseManager.HouseType), buildings[i, 1]);
				dialog.displays.Add(display);
			}
			dropBlank(dialog, "displays");

			Transform page = Resources.Load<GameObject>("UI/HouseDialog/EvoWorkshopDialog").transform.Find("ProductPage");
			EvoItemProductPage products = page.gameObject.AddComponent<EvoItemProductPage>();
			products.evoItemDisplays = displays<EvoItemDisplay>(page.Find("ScrollField/Content"), "EvoItem", 11, 12, 13, 14, 15);	// in the page's scroll field
			dropBlank(products, "evoItemDisplays");

			WatchtowerDialog tower = Resources.Load<GameObject>("UI/HouseDialog/WatchtowerDialog").GetComponent<WatchtowerDialog>();
			tower.exploreDisplays = displays<ExploreDisplay>(tower.transform, "Explore", 0, 1, 2, 3);
			dropBlank(tower, "exploreDisplays");
			Resources.Load<GameObject>("UI/HouseDialog/SelectExploreModeDialog").transform.Find("RandomRewardScrollAdder")
				.gameObject.AddComponent<SelectExploreModeRandomRewardScrollAdder>().itemInRow = 5;	// rewards in sight at once

			// a UI part is as big as its sprite (UIComponent.Awake), and the art is missing: a scroll list's blank background
			// spans the screen from the list's top left, so that the list clips nothing in sight and what it lists takes taps
			EngineLoop.placeholderData = c =>
			{
				if (c is UIScrollField)
				{
					SpriteRenderer background = c.GetComponent<SpriteRenderer>();
					background.sprite = Sprite.Create(background.sprite.texture, new Rect(0f, 0f, Screen.width, Screen.height),
						new Vector2(0f, 1f), Screen.height / (2f * viewSize));
				}
			};

			// the float texts of a number that goes up or down are signed (NumberAddAnimation), in green and in red
			Resources.Load<GameObject>("UI/PVPItem/FloatText/NumberAddAnimation").AddComponent<PVPFloatTextController>().imageType = PVPFloatTextController.ImageType.TYPE_3_G;
			Resources.Load<GameObject>("UI/PVPItem/FloatText/NumberReduceAnimation").AddComponent<PVPFloatTextController>().imageType = PVPFloatTextController.ImageType.TYPE_3_R;
		}

		// a child display for each id, named prefix + id (a UI part of the composite above it)
		static T[] displays<T>(Transform parent, string prefix, params int[] ids) where T : UIComponent
		{
			T[] list = new T[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				list[i] = parent.Find(prefix + ids[i]).gameObject.AddComponent<T>();
				list[i].id = ids[i];
			}
			return list;
		}

		// the blank part that the placeholder made up for a field that these prefabs fill goes
		static void dropBlank(UIComponent owner, string field)
		{
			Transform blank = owner.transform.Find(field);
			owner.children.RemoveAll(c => c.transform == blank);
			UnityEngine.Object.Destroy(blank.gameObject);
		}
	}
}
