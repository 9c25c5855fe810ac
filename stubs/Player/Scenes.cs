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
			windowManager();
		}

		static void pve()
		{
			cameraPivot();
			root("PvEcaveScene", "PvEcaveScene");
			root("HouseLayer");
			root("PeopleLayer");
			windowManager();
		}

		static void pvpTest()
		{
			root("PVPManagers", "PVPGameManager", "PVPDinoCreateManager", "PVPHouseCreateManger", "PVPSoldierCreateManager",
				"PVPProjectileCreateManager", "PVPEffectCreateManager", "PVPParticleManager");
			GameObject pivot = cameraPivot();
			child(pivot, "AudoListener", "SFXPlayer");
			child(pivot, "MainCamera/MainLight").AddComponent<Light>();
			child(pivot, "UIAnchors/Top/TimeBar", "HPController", "HealthBar");
			child(pivot, "UIAnchors/Center/CharmPointTouch", "CharmPointTouchPointer");
			child(pivot, "UIAnchors/BottomRight/SoliderHpCreat/BG").AddComponent<SpriteRenderer>();
			child(pivot, "UIAnchors/TopRight/DefensePlayerIcon");
			child(pivot, "UIAnchors/TopLeft/OffensivePlayerIcon");
			foreach (string name in new[] { "AngryPointTarget", "CharmPointTarget", "Skill", "Soldier_01", "Soldier_02", "Soldier_Retreat" })
				child(pivot, "UIAnchors/BottomLeft/SoldierUIContent/" + name);
			foreach (string layer in new[] { "BounceGround", "HightLightLayer", "HPBarLayer", "AbilityLayer", "MeleeSoldierLayer",
				"LauncherSoldierLayer", "MeleeSoldierHitShow", "LauncherSoldierHitShow", "ProjectileLayer", "DinoLayer_Front",
				"DinoLayer_Back", "HouseLayer", "PeopleLayer" })
				root(layer);
			root("Frontgate", "Frontgate");
			root("LastFight").AddComponent<SpriteRenderer>();
			root("BattleResultDialog", "BattleResultDialog");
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
			script(camera, "Raycaster");
			for (int i = 0; i < anchors.GetLength(0); i++)
			{
				Transform anchor = pivot.transform.Find(anchors[i, 0]);
				anchor.parent = child(pivot, "UIAnchors").transform;
				anchor.name = anchors[i, 1];
			}
			return pivot;
		}

		// the dialogs, bars and status bar of a scene; the status bar and the store dialog are also found by name
		static void windowManager()
		{
			GameObject windows = root("WindowManager", "WindowManager");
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
