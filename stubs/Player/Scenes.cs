// Stands in for the game's scene files (Unity's .unity data is not here): for each scene that the code loads, the root
// objects that the code finds by name or that carry its scripts. Roots are placeholders (EngineLoop.CreatePlaceholder):
// what the scene would have serialized under them is filled blank. Scripts are named as a scene file names them; one
// that the game's build lacks is reported as Unity reports a missing script and left out.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class Scenes
	{
		static readonly Assembly game = Assembly.Load("Assembly-CSharp");

		// the camera rig's anchors: CameraControl field -> object under UIAnchors
		static readonly string[,] anchors = {
			{ "center", "Center" }, { "topLeft", "TopLeft" }, { "top", "Top" }, { "topRight", "TopRight" }, { "right", "Right" },
			{ "bottomRight", "BottomRight" }, { "bottom", "Bottom" }, { "bottomLeft", "BottomLeft" }, { "left", "Left" } };

		public static void register()
		{
			EngineLoop.RegisterScene("Title", title);
			EngineLoop.RegisterScene("Login", login);
			EngineLoop.RegisterScene("Loading", loading);
			EngineLoop.RegisterScene("Logout", logout);
			EngineLoop.RegisterScene("SLG", slg);
			EngineLoop.RegisterScene("PVE", pve);
			EngineLoop.RegisterScene("PVPTest", pvpTest);
			EngineLoop.RegisterScene("PVPTestDummy", pvpTestDummy);
			Prefabs.register();
		}

		static void title()
		{
			cameraPivot();
			GameObject page = root("TitlePage", "TitlePage");
			// SelectCountryPanel.onClick tells the countries by these names
			for (int i = 1; i <= 3; i++)
				page.transform.Find("countryPanel/country" + i).name = "Country_" + i;
		}

		static void login()
		{
			cameraPivot();
			root("LoginScreen", "LoginScreen");
		}

		static void loading()
		{
			root("LoadingScreen", "LoadingScreen");
		}

		static void logout()
		{
			cameraPivot();
			root("LogoutScreen", "LogoutScreen");
		}

		static void slg()
		{
			child(cameraPivot(), "AudoListener", "SFXPlayer");
			root("SLGgameManager", "SLGgameManager");
			root("AnimationLayer", "AnimationManager");
			root("HouseLayer");
			root("PeopleLayer");
			windowManager("houseDialogs", "dinoDialogs", "pvpDialogs", "menuDialogs", "storeDialogs", "statusBar", "naviBars");
			// the dino dialogs stand just in front of the filter (z -5), behind the tutorial's blocker at z -5.55 that leaves
			// the dino list's parts it brings to z -5.6 to tap (TutorialTutor.moveInDinoSequence)
			Transform dinos = GameObject.Find("CameraPivot/WindowManager/dinoDialogs").transform;
			dinos.position = new Vector3(dinos.position.x, dinos.position.y, -5.3f);
			// the dino info, which DinoDialogs opens over the list after it moves the filter to -6, stands in front of that
			// filter, 1.4 in front of the list (as HouseDialogs.createDialog puts a dialog over another)
			Transform info = dinos.GetComponent<DinoDialogs>().dinoInfoDialog.transform;
			info.localPosition = new Vector3(info.localPosition.x, info.localPosition.y, -1.4f);
		}

		static void pve()
		{
			cameraPivot();
			PvEcaveScene cave = root("PvEcaveScene", "PvEcaveScene").GetComponent<PvEcaveScene>();
			// the stage map: a map for each chapter (5 stages), a button for each stage of pve.dat (6), in place of the blank ones
			foreach (PvEmap blank in cave.maps)
				UnityEngine.Object.Destroy(blank.gameObject);
			cave.maps = new PvEmap[2];
			for (int chapter = 1; chapter <= cave.maps.Length; chapter++)
			{
				PvEmap map = child(cave.gameObject, "Map_" + chapter, "PvEmap").GetComponent<PvEmap>();
				map.chapter = chapter;
				map.transform.localPosition = new Vector3(20f * (chapter - 1), 0f, 0f);
				map.buttons = new PvEstageButtons[Math.Min(5, 6 - (chapter - 1) * 5)];
				for (int i = 0; i < map.buttons.Length; i++)
				{
					map.buttons[i] = child(map.gameObject, "Stage_" + chapter + "-" + (i + 1), "PvEstageButtons").GetComponent<PvEstageButtons>();
					map.buttons[i].stageID = (chapter - 1) * 5 + i + 1;
				}
				cave.maps[chapter - 1] = map;
			}
			root("HouseLayer");
			root("PeopleLayer");
			windowManager("pveDialogs", "storeDialogs", "statusBar");
			// the PvE dialogs stand just in front of their filter (z -5), behind the talk that the tutorial plays 2 in front
			// of the pivot over the dino choice, its bubble 4.2 in front of that (TutorialTutor.firstPvEcombatSequence)
			Transform pveDialogs = GameObject.Find("CameraPivot/WindowManager/pveDialogs").transform;
			pveDialogs.position = new Vector3(pveDialogs.position.x, pveDialogs.position.y, -5.3f);
		}

		static void pvpTest()
		{
			// the managers' object as the scene has it: its scripts in the order their Start must run (PVPGameManager.Start
			// uses what the create managers' Start set up), and the references between them that the scene sets
			GameObject managers = new GameObject("PVPManagers");
			foreach (string s in new[] { "PVPDinoCreateManager", "PVPHouseCreateManger", "PVPSoldierCreateManager",
				"PVPProjectileCreateManager", "PVPEffectCreateManager", "PVPParticleManager", "SFXPlayer", "PVPGameManager" })
				script(managers, s);
			PVPDinoCreateManager dinos = managers.GetComponent<PVPDinoCreateManager>();
			dinos.pvpHouseCreatManager = managers.GetComponent<PVPHouseCreateManger>();
			dinos.pvpSldierCreatManager = managers.GetComponent<PVPSoldierCreateManager>();
			// the points the houses' attack patterns aim at (they follow the first house)
			managers.GetComponent<PVPHouseCreateManger>().sceneAttackPoint = root("SceneAttackPoint").transform;
			// the victory and defeat sounds (missing art: blank)
			managers.GetComponent<SFXPlayer>().clipList = new System.Collections.Generic.List<AudioClip> {
				Resources.Load<AudioClip>("PVP/Sounds/Victory"), Resources.Load<AudioClip>("PVP/Sounds/Defeat") };
			// the dinos' and soldiers' prefabs: what the battle's blows go through (Prefabs.battle)
			DatabaseManager db = DatabaseManager.getRuntime();
			if (db != null)
				Prefabs.battle(db);
			GameObject pivot = cameraPivot();
			child(pivot, "AudoListener", "SFXPlayer");
			child(pivot, "UIAnchors/Top/TimeBar", "HPController", "HealthBar");
			child(pivot, "UIAnchors/Center/CharmPointTouch", "CharmPointTouchPointer");
			managers.GetComponent<PVPSoldierCreateManager>().soldierHPIconCreater =
				child(pivot, "UIAnchors/BottomRight/SoliderHpCreat", "SoldierHPIconCreater").GetComponent<SoldierHPIconCreater>();
			child(pivot, "UIAnchors/BottomRight/SoliderHpCreat/BG").AddComponent<SpriteRenderer>();
			// the mini map of the houses (its Start comes after the managers' set it up)
			managers.GetComponent<PVPHouseCreateManger>().houseMiniMapIconCreater =
				child(pivot, "UIAnchors/Top/HouseMiniMap", "HouseMiniMapIconCreater").GetComponent<HouseMiniMapIconCreater>();
			child(pivot, "UIAnchors/TopRight/DefensePlayerIcon");
			child(pivot, "UIAnchors/TopLeft/OffensivePlayerIcon");
			// the battle buttons (PVPSkillUI): soldiers, retreat and the dino's skill, under SoldierUIContent by the names that
			// PVPGameManager.skillItemUse tells them by, in a row along the bottom of the screen
			PVPSkillUI skills = child(pivot, "UIAnchors/BottomLeft", "PVPSkillUI", "PVPGameStepListener").GetComponent<PVPSkillUI>();
			skills.soldierUIContent.name = "SoldierUIContent";
			skills.soldierUIContent.localPosition = new Vector3(0f, 0f, -0.1f);
			Component[] skillButtons = { skills.soldier_01_btn, skills.soldier_02_btn, skills.soldier_retreat_btn, skills.skill_btn };
			string[] names = { "Soldier_01", "Soldier_02", "Soldier_Retreat", "Skill" };
			for (int i = 0; i < skillButtons.Length; i++)
			{
				place(skillButtons[i], skills.soldierUIContent, names[i]);
				skillButtons[i].transform.localPosition = new Vector3(0.5f + i * 0.6f, 0.4f, -0.01f);
			}
			foreach (string name in new[] { "AngryPointTarget", "CharmPointTarget" })
				child(pivot, "UIAnchors/BottomLeft/SoldierUIContent/" + name);
			// a replay's own buttons: back to the village, watch again
			child(pivot, "UIAnchors/TopRight/QuitButton", "PVPQuiteButton");
			child(pivot, "UIAnchors/TopRight/ReplayButton", "PVPReplayPVPButton");
			foreach (string layer in new[] { "BounceGround", "HightLightLayer", "HPBarLayer", "AbilityLayer", "MeleeSoldierLayer",
				"LauncherSoldierLayer", "MeleeSoldierHitShow", "LauncherSoldierHitShow", "ProjectileLayer", "DinoLayer_Front",
				"DinoLayer_Back", "HouseLayer", "PeopleLayer" })
				root(layer);
			// the ground that shots fall on
			BoxCollider2D ground = root("Ground").AddComponent<BoxCollider2D>();
			ground.size = new Vector2(1000f, 1f);
			ground.offset = new Vector2(0f, -0.5f);
			root("Frontgate", "Frontgate");
			root("LastFight").AddComponent<SpriteRenderer>();
			// the result: its OK and retry buttons go back (PVPGameManager.backToSLG tells the retry by its name)
			// (with the camera, in front of the battle field: the battle's end leaves the camera where the fight was)
			BattleResultDialog result = root("BattleResultDialog", "BattleResultDialog", "PVPGameStepListener").GetComponent<BattleResultDialog>();
			result.transform.parent = pivot.transform;
			result.transform.localPosition = new Vector3(0f, 0f, -2f);
			result.okButton.name = "OkButton";
			script(result.okButton.gameObject, "PVPBackButton");
			result.retryButton.name = "RetryButton";
			script(result.retryButton.gameObject, "PVPBackButton");
			// an ability info button over each gift slot of the result's gift panels
			foreach (ResultGiftPanel panel in new[] { result.resultInfoPanel.PassGiftPanel, result.resultInfoPanel.FirstPassGiftPanel })
			{
				AbilityInfoButton[] buttons = new AbilityInfoButton[panel.gifts.Length];
				for (int i = 0; i < buttons.Length; i++)
					buttons[i] = i < panel.abilityInfoBtns.Length ? panel.abilityInfoBtns[i]
						: child(panel.gifts[i].gameObject, "AbilityInfoButton", "AbilityInfoButton").GetComponent<AbilityInfoButton>();
				panel.abilityInfoBtns = buttons;
			}
		}

		// a button that the scene keeps elsewhere than where its script's field was filled: moved and named as the scene has it
		static void place(Component button, Transform parent, string name)
		{
			button.transform.parent = parent;
			button.name = name;
		}

		static void pvpTestDummy()
		{
			root("Database", "DatabaseManager");
			script(cameraPivot(), "DummyPVPManager");
		}

		// the camera rig of every scene: CameraControl and BGMspeaker on the pivot, the main camera (with the game's
		// Raycaster) 10 units behind it, the screen anchors under UIAnchors
		static GameObject cameraPivot()
		{
			GameObject pivot = root("CameraPivot", "CameraControl", "BGMspeaker");
			GameObject camera = child(pivot, "MainCamera");
			camera.AddComponent<Camera>().tag = "MainCamera";
			camera.transform.localPosition = new Vector3(0f, 0f, -10f);
			child(camera, "MainLight").AddComponent<Light>();
			script(camera, "Raycaster");
			for (int i = 0; i < anchors.GetLength(0); i++)
			{
				Transform anchor = pivot.transform.Find(anchors[i, 0]);
				anchor.parent = child(pivot, "UIAnchors").transform;
				anchor.name = anchors[i, 1];
			}
			return pivot;
		}

		// the dialogs, bars and status bar that a scene holds (WindowManager's fields), the others left out; the status bar
		// and the store dialog are also found by name
		static void windowManager(params string[] held)
		{
			GameObject windows = root("WindowManager", "WindowManager");
			// the dialogs go with the camera, in front of the filter that dims the village behind them (z -5)
			windows.transform.parent = GameObject.Find("CameraPivot").transform;
			windows.transform.localPosition = new Vector3(0f, 0f, -7f);
			WindowManager manager = windows.GetComponent<WindowManager>();
			foreach (FieldInfo f in typeof(WindowManager).GetFields())
			{
				Component part = f.GetValue(manager) as Component;
				if (part != null && Array.IndexOf(held, f.Name) < 0)
				{
					part.gameObject.SetActive(false);
					UnityEngine.Object.Destroy(part.gameObject);
					f.SetValue(manager, null);
				}
			}
			// the screen anchors stand in front of the dialogs: the code puts a dialog's corner parts just in front of them
			// (PvPOpponentSelectDialog, PvEScoutingDialog), over the dialogs' full-screen tap catchers
			foreach (Transform anchor in GameObject.Find("CameraPivot/UIAnchors").transform)
				anchor.position = new Vector3(anchor.position.x, anchor.position.y, windows.transform.position.z - 0.5f);
			child(windows, "statusBar").name = "StatusBar";
			child(windows, "storeDialogs/storeDialog").name = "StoreDialog";
		}

		static GameObject root(string name, params string[] scripts)
		{
			GameObject g = EngineLoop.CreatePlaceholder(name);
			foreach (string s in scripts)
				script(g, s);
			return g;
		}

		// a child at a path under a placeholder (made blank where absent)
		static GameObject child(GameObject parent, string path, params string[] scripts)
		{
			GameObject g = parent.transform.Find(path).gameObject;
			foreach (string s in scripts)
				script(g, s);
			return g;
		}

		static void script(GameObject g, string name)
		{
			Type type = game.GetType(name);
			if (type == null)
				Debug.LogWarning("The referenced script (" + name + ") on this Behaviour (Game Object '" + g.name + "') is missing!");
			else
				g.AddComponent(type);
		}
	}
}
