// Stands in for the game's prefab files (Unity's .prefab data is not here) where a blank placeholder would not do:
// a prefab that the code asks for a base class carries its own script (HouseDialogs.createDialog asks each dialog
// prefab of UI/HouseDialog for its UIDialog, HouseManager the workshop's for its House: the prefab and its script
// share the name); the building choices of ChooseBuildingDialog (the tutorial looks up "ChooseHouse"), and the item
// displays of the workshop (relics 11..15) and of the watchtower (regions 0..3), told apart by their UIComponent id,
// how many random rewards of an exploration show in a row, the black market's goods (ids 0..5), the signed float
// texts (a number that changes, the theater's reward), the battle's parts that a blow goes through (battle); and the
// start's layout of missing art: the size of a scroll list and where its parts stand, and a panel's box (one whose
// taps the code blocks) over its parts.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class Prefabs
	{
		static readonly Assembly game = Assembly.Load("Assembly-CSharp");
		// the main camera's orthographicSize as CameraControl.initialize sets it for the screen (lists are set up before it)
		static float viewSize { get { return (float)Screen.width / Screen.height < 1.5f ? 3.84f : 3.2f; } }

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

			WatchtowerDialog tower = Resources.Load<GameObject>("UI/HouseDialog/WatchtowerDialog").GetComponent<WatchtowerDialog>();
			tower.exploreDisplays = displays<ExploreDisplay>(tower.transform, "Explore", 0, 1, 2, 3);
			dropBlank(tower, "exploreDisplays");
			Resources.Load<GameObject>("UI/HouseDialog/SelectExploreModeDialog").transform.Find("RandomRewardScrollAdder")
				.gameObject.AddComponent<SelectExploreModeRandomRewardScrollAdder>().itemInRow = 5;	// rewards in sight at once

			// a talk plays over the screen: its bubble stands in front of the tutor's blocker and the dialogs (the tutor puts
			// its blocker 7.9 in front of the camera's pivot, then plays the talk 4 in front: TutorialTutor.enableBlocker)
			Transform talk = Resources.Load<GameObject>("PvE/CutscenePlayer").transform.Find("TalkBubble");
			talk.localPosition = new Vector3(talk.localPosition.x, talk.localPosition.y, -4.2f);

			// the coin that the user drags onto the totem (GachaponCoin: OnMouseDown, OnTriggerEnter2D with the totem's Glow)
			// has a box to press, a trigger, on a body that the drag moves (it doesn't fall)
			GameObject coin = Resources.Load<GameObject>("Animations/Gachapon/Coin");
			coin.AddComponent<BoxCollider2D>().isTrigger = true;
			coin.AddComponent<Rigidbody2D>().gravityScale = 0f;

			// the newcomer hangs from the Maiasaura's "Mouth" until it is down on the ground (AIenterTribe): it follows the
			// skeleton's mouth, which comes down as the Maiasaura puts it down
			GameObject maiasaura = Resources.Load<GameObject>("Dino/Maiasaura");
			BoneFollower mouth = maiasaura.transform.Find("Mouth").GetComponent<BoneFollower>();
			mouth.skeletonRenderer = maiasaura.GetComponent<SkeletonAnimation>();
			mouth.boneName = "mouth";

			// a UI part is as big as its sprite (UIComponent.Awake), and the art is missing: a scroll list's blank background
			// spans the screen from the list's top left, so that the list clips nothing in sight and what it lists takes taps
			EngineLoop.placeholderData = c =>
			{
				// a group of dialogs stands on the centre of the window manager: its filter spans the screen, and its dialogs' rows
				// of parts would otherwise shift left off the screen
				if (c is IDialogEntries)
					c.transform.localPosition = new Vector3(0f, 0f, c.transform.localPosition.z);
				// the totem's summon buttons, told apart by their id: GachaPage.purchase's cases 1..6, in the order the page finds them
				if (c is UIButton && c.transform.parent != null && c.transform.parent.parent != null && c.transform.parent.parent.GetComponents<GachaPage>().Length > 0)
					((UIButton)c).id = Array.IndexOf(summons, c.name) + 1;
				// a dialog's row of buttons (its sorting options, UIButton[]), told apart by their id, their place in the row
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.GetValue(c) is UIButton[] row)
						for (int i = 0; i < row.Length; i++)
							row[i].id = i;
				// a list's entries (the prefabs of its adder) and what its content holds stand in the list
				if (c is UIScrollField)
				{
					SpriteRenderer background = c.GetComponent<SpriteRenderer>();
					background.sprite = Sprite.Create(background.sprite.texture, new Rect(0f, 0f, Screen.width, Screen.height),
						new Vector2(0f, 1f), Screen.height / (2f * viewSize));
					if (((UIScrollField)c).scrollContent != null)
					{
						Transform content = ((UIScrollField)c).scrollContent.transform;
						content.localPosition = new Vector3(0f, 0f, content.localPosition.z);	// at its top left, as UIScrollFieldAdder puts it
						layOutInList(content);
					}
				}
				if (c is UIScrollFieldAdder)
					foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if ((f.FieldType == typeof(Transform) || f.FieldType == typeof(GameObject)) && f.GetValue(c) is UnityEngine.Object entry && entry != null)
							entries.Add(entry.name + "(Clone)");
				// an entry is drawn right of and below the point where the adder puts it (its box on the first slot of its block),
				// so that it takes taps inside the list's cut-off area (RuneRecipeScrollAdder puts the first on the top left)
				if (c is BoxCollider2D && entries.Contains(c.name))
					((BoxCollider2D)c).offset = listSlot(0);
				// the ranking rewards' blessing pictures: the three places of the world's ranking (country 0) and of each of the
				// three countries' (RankingRewardDisplay.setData: countryID * 3 + place - 1)
				if (c is RankingRewardDisplay)
				{
					RankingRewardDisplay reward = (RankingRewardDisplay)c;
					reward.blessingIcons = Array.ConvertAll(new Sprite[12], blank => reward.blessingIcons[0]);
				}
				// the black market's goods, a display for each of the hour's six (MarketItemDisplay buys the good of its id)
				if (c is MarketPage)
				{
					MarketPage market = (MarketPage)c;
					market.goodsDisplay = displays<MarketItemDisplay>(market.transform, "Goods", 0, 1, 2, 3, 4, 5);
					dropBlank(market, "goodsDisplay");
				}
			};

			EngineLoop.placeholderSlot = (parent, k) => inList(parent) ? listSlot(parent, k) : (Vector3?)null;
			EngineLoop.spansParts = box => Array.Exists(box.GetComponents<UIEventListener>(), l => l.OnTapDelegateList.Exists(blocks) || l.OnTouchStartDelegateList.Exists(blocks));
			EngineLoop.listOfFirstEntry = part =>
			{
				for (Transform t = part; t.parent != null; t = t.parent)
					if (isContent(t.parent))
						return t == firstEntry(t.parent) ? t.parent.parent : null;
				return null;
			};
			EngineLoop.takesTaps = box => Array.Exists(box.GetComponents<UIEventListener>(), l => l.OnTapDelegateList.Count > 0);	// Raycaster.sendTap

			// the workshop's relics stand in the page's scroll list (EvoItemDisplay: the page three up, its parts cut off)
			Transform page = Resources.Load<GameObject>("UI/HouseDialog/EvoWorkshopDialog").transform.Find("ProductPage");
			EvoItemProductPage products = page.gameObject.AddComponent<EvoItemProductPage>();
			page.Find("ScrollField/Content");
			page.Find("ScrollField").GetComponent<UIScrollField>();
			products.evoItemDisplays = displays<EvoItemDisplay>(page.Find("ScrollField/Content"), "EvoItem", 11, 12, 13, 14, 15);
			dropBlank(products, "evoItemDisplays");

			// the building of a house stands on the skeleton that its battle steps (PVPHouse, AnimationC_PVPHouse: one skeleton)
			Resources.Load<GameObject>("Houses/BuildingAvatar").GetComponent<SkeletonFixedAnimation>();
			// a house (type 1) is drawn with that avatar as a tower or a wall is (HouseManager.appendAvatar), whose House the
			// code adds to a bare object: House.initialize takes its skeleton from the avatar, the prefab holds none of its
			// own (a blank one would take the fall that AnimationC_PVPHouse plays, and the house would never go)
			foreach (int look in new[] { 1, 2, 3, 4 })
			{
				House house = Resources.Load<GameObject>("Houses/House_" + look.ToString("000")).GetComponent<House>();
				UnityEngine.Object.Destroy(house.sAnim.gameObject);
				house.sAnim = null;
			}

			// the float texts that the code draws with a sign (PVPFloatTextController.init(n, true): NumberAddAnimation.cs 185
			// and 202, Theater.cs 103) are of a type whose digits have one (ImageFloatText.cs 33: 0, 3, 5, 6; the code's default
			// TYPE_1_R has none): a number that goes up in green (the theater's reward too), one that goes down in red
			Resources.Load<GameObject>("UI/PVPItem/FloatText/NumberAddAnimation").AddComponent<PVPFloatTextController>().imageType = PVPFloatTextController.ImageType.TYPE_3_G;
			Resources.Load<GameObject>("UI/PVPItem/FloatText/NumberReduceAnimation").AddComponent<PVPFloatTextController>().imageType = PVPFloatTextController.ImageType.TYPE_3_R;
			Resources.Load<GameObject>("Houses/Theater").GetComponent<Theater>().floatTextPrefab.GetComponent<PVPFloatTextController>().imageType = PVPFloatTextController.ImageType.TYPE_3_G;
		}

		static readonly string[] summons = { "Soulgem1", "Soulgem10", "SummonPoint1", "SummonPoint10", "FriendPoint1", "FriendPoint10" };

		// in a scroll list (its content, its entries), which shows and takes taps right of and below its top left, a blank
		// part stands right of and below its whole
		static readonly HashSet<string> entries = new HashSet<string>();

		static Vector3 listSlot(int k)
		{
			return new Vector3((k % 8 + 0.5f) * 0.5f, -(k / 8 + 0.5f) * 0.5f, -0.01f);
		}

		// where a blank part stands in a list: an entry's parts in the rows below the slot of its own box (which is in the
		// row of the entries beside it); in the list's content, on the first slot of the content's rows after its whole's
		// that no other part of the list takes (what a list holds without placing it, as the workshop's relics, holds parts
		// of parts, which would otherwise stand on those of the entries beside it)
		static Vector3 listSlot(Transform parent, int k)
		{
			Transform content = parent;
			Vector3 at = Vector3.zero;	// the whole's point in the content
			for (; content != null && !isContent(content); content = content.parent)
				at += content.localPosition;
			if (content == null)
				return listSlot(entries.Contains(parent.name) ? k + 8 : k);
			Transform blank = null;
			foreach (Transform t in parent)
				blank = t;
			List<Vector3> parts = new List<Vector3>();
			points(content, Vector3.zero, blank, parts);
			int n = parent == content ? 0 : Math.Min(Math.Max((int)(at.x / 0.5f), 0), 7) + 8 * Math.Max((int)(-at.y / 0.5f), 0) + 1;
			for (int skip = k - (parent.childCount - 1); ; n++)
			{
				Vector3 slot = listSlot(n);
				if (!parts.Exists(p => Math.Abs(p.x - slot.x) < 0.45f && Math.Abs(p.y - slot.y) < 0.45f) && skip-- == 0)
					return new Vector3(slot.x - at.x, slot.y - at.y, slot.z);
			}
		}

		// the points of what a list's content holds, in the content
		static void points(Transform t, Vector3 at, Transform except, List<Vector3> list)
		{
			foreach (Transform part in t)
				if (part != except)
				{
					list.Add(at + part.localPosition);
					points(part, at + part.localPosition, except, list);
				}
		}

		static Transform firstEntry(Transform content)
		{
			foreach (Transform t in content)
				if (entries.Contains(t.name))
					return t;
			return null;
		}

		static bool inList(Transform t)
		{
			for (; t != null; t = t.parent)
				if (entries.Contains(t.name) || isContent(t))
					return true;
			return false;
		}

		static bool isContent(Transform t)
		{
			return t.GetComponents<UIContent>().Length > 0 && t.parent != null && t.parent.GetComponents<UIScrollField>().Length > 0;
		}

		// the blanks that the code found in a content before it was its list's
		static void layOutInList(Transform t)
		{
			int k = 0;
			foreach (Transform part in t)
			{
				part.localPosition = listSlot(k++);
				layOutInList(part);
			}
		}

		// a box whose taps the game's code blocks (UIEventListener.block*: a dialog, an action bubble) is a panel's picture
		static bool blocks(VoidDelegate d)
		{
			return d.Method.DeclaringType == typeof(UIEventListener) && d.Method.Name.StartsWith("block");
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

		// the battle's prefabs: the parts that a blow goes through. DamageController.sendAttack broadcasts onAttack
		// (AttackController_Striker, _Launcher, _Bomber) or onPatternAttack (AttackPattern_*); a striker or a pattern hands
		// the hit to the DamageMaker beside it, a launcher to a Projectile, which hits the collider of its target (or of a
		// child of it) and hands the hit to its own DamageMaker. soldier.dat's type names melee (1) or launcher (2); the
		// rest is chosen here from the code that uses each part:
		// - a hit is a plain one, its damage at once (DamageS_OnceHit), with no hit effect (the art's spark): the dinos'
		//   blows (PVPDino.onSpineEvent: onAttack on the house), the soldiers', the shots and the skills
		// - a soldier hits the first house standing (AttackPattern_HitFirstHouse: its blow is onPatternAttack,
		//   Soldier.onSpineEvent), a launcher by a shot (Projectile/SoldierProjectile), the bomber (type 5, whose blow is
		//   onAttack on itself) by a blast where it stands (Soldier/Bomb); its skeleton and animation controller are on the
		//   child "Soldier" (Soldier.Awake, DamageController.Start)
		// - the egg tower (type 3: onPatternAttack, PVPHouse.onSpineEvent) lobs its egg at a soldier or the dino
		//   (AttackPattern_HitRandomTarget); the houses' shots are Projectile/HouseProjectile and EggTowerProjectile
		// - a dino's skill (Ability/Ability_<abilityID>: SpecialAttackController_Dino; ability.dat names only its damage)
		//   strikes the first house; an effect (a skill, the blast, a soldier's arrival and retreat) plays its "start"
		//   (AbilityEffectController)
		// - bodies are boxes standing on the ground (y 0): a soldier 1 x 1.5, a dino 3 x 3, a house 3 x 3 units; a charm or
		//   angry point to tap is a box of 0.5 (PVPCharmButton, PVPAngryPointButton: PVP/CharmPoint, PVP/AngryPoint)
		// the houses' skills: whom each strikes and with what, read off the skill's text (Locale abilities_<id>_desc: "the
		// enemy" one dino or soldier, "enemies" every soldier), the names the code gives the prefabs (SpecialAttackController:
		// the barrel strikes melee soldiers, the gravel launchers), the soldiers' wards against them
		// (PVPSoldierCreateManager.setPassiveAbility) and DamageMaker's kinds; the heal and the shield go to the first house
		// standing. No kind of DamageMaker heals: the heal's maker names none.
		static readonly Dictionary<SpecialAttackType, KeyValuePair<Type, string>> houseAbilities = new Dictionary<SpecialAttackType, KeyValuePair<Type, string>>
		{
			{ SpecialAttackType.Rock, strike(typeof(AttackPattern_HitRandomTarget), "DamageS_Rock") },
			{ SpecialAttackType.Fire, strike(typeof(AttackPattern_HitRandomTarget), "DamageS_Fire") },
			{ SpecialAttackType.ConcussiveShot, strike(typeof(AttackPattern_HitRandomTarget), "DamageS_ConcussiveShot") },
			{ SpecialAttackType.Freeze, strike(typeof(AttackPattern_HitRandomTarget), "DamageS_Freeze") },
			{ SpecialAttackType.Mucus, strike(typeof(AttackPattern_HitSoliders), "DamageS_Mucus") },
			{ SpecialAttackType.Shock, strike(typeof(AttackPattern_HitRandomTarget), "DamageS_Shock") },
			{ SpecialAttackType.ReplyHP, strike(typeof(AttackPattern_HitFirstHouse), "") },
			{ SpecialAttackType.PoisonShot, strike(typeof(AttackPattern_HitRandomTarget), "DamageS_PoisonShot") },
			{ SpecialAttackType.Invincible, strike(typeof(AttackPattern_HitFirstHouse), "DamageS_Invincible") },
			{ SpecialAttackType.Barrel, strike(typeof(AttackPattern_HitMeleeSoliders), "DamageS_Barrel") },
			{ SpecialAttackType.Gravel, strike(typeof(AttackPattern_HitLauncherSoliders), "DamageS_Gravel") },
			{ SpecialAttackType.TenArrowsShot, strike(typeof(AttackPattern_HitSoliders), "DamageS_TenArrowsShot") },
			{ SpecialAttackType.Curse, strike(typeof(AttackPattern_HitSoliders), "DamageS_CurseSoldier") },
			{ SpecialAttackType.PoisonFog, strike(typeof(AttackPattern_HitSoliders), "DamageS_PoisonShot") },
		};

		static KeyValuePair<Type, string> strike(Type pattern, string damage)
		{
			return new KeyValuePair<Type, string>(pattern, damage);
		}

		public static void battle(DatabaseManager db)
		{
			foreach (int id in db.dinoSettings.Keys)
			{
				GameObject dino = Resources.Load<GameObject>("Dino/Dino_" + id.ToString("000"));
				// its body's centre lies behind its head, where the camera settles at the battle's end
				dino.transform.Find("CenterPoint").localPosition = new Vector3(-1.5f, 1.5f, 0f);
				body(dino, 3f, 3f);
				// it walks on its feet (MoveController_Dino: on how far they slide back; any speed above 0 lets it)
				MoveController_Dino walker = dino.GetComponent<MoveController_Dino>();
				walker.moveSpeedMax = 1f;
				foot(walker.leftFeet, dino, "foot_l");
				foot(walker.rightFeet, dino, "foot_r");
				dino.GetComponent<AttackController_Striker>();
				hit(dino);
				effect("Ability/Ability_" + db.dinoSettings[id].abilityID.ToString("000"), typeof(AttackPattern_HitFirstHouse));
			}
			foreach (KeyValuePair<int, SoldierInfoObject> s in db.soldierSettings)
			{
				GameObject soldier = Resources.Load<GameObject>("Soldier/Soldier_" + s.Key.ToString("000"));
				body(soldier, 1f, 1.5f);
				GameObject skeleton = soldier.transform.Find("Soldier").gameObject;
				skeleton.GetComponent<SkeletonFixedAnimation>();
				if (skeleton.GetComponent<IAminationController>() == null)
					skeleton.AddComponent(s.Value.attackType == 1 ? typeof(AnimationC_Melee) : typeof(AnimationC_Launcher));
				if (s.Key == 5)
					soldier.GetComponent<AttackController_Bomber>().effectPrefab = effect("Soldier/Bomb", typeof(AttackPattern_HitFirstHouse)).transform;
				else
				{
					kept(soldier.GetComponent<AttackPattern_HitFirstHouse>());
					if (s.Value.attackType == 1)
						hit(soldier);
					else
						soldier.GetComponent<AttackController_Launcher>().projectile = shot("Projectile/SoldierProjectile").transform;
				}
			}
			// the houses' attack parts (PVPHouseCreateManger.getAttackerName: by type and look, houseSkin.dat) hold their body
			foreach (string type in new[] { "House", "ArrowTower", "EggTower", "Wall" })
				foreach (int look in new[] { 1, 2, 3, 4 })
				{
					GameObject attack = Resources.Load<GameObject>("Houses/PVPHouseItem/PVPHouseAttack/Attack_" + type + "_" + look.ToString("000"));
					body(attack, 3f, 3f);
					if (type == "EggTower")
						kept(attack.transform.Find("AttackObject").GetComponent<AttackPattern_HitRandomTarget>());
				}
			body(Resources.Load<GameObject>("Houses/PVPHouseItem/PVPHouseAttack/Attack_EvoWorkshop"), 3f, 3f);
			body(Resources.Load<GameObject>("Houses/PVPHouseItem/PVPHouseAttack"), 3f, 3f);
			shot("Projectile/HouseProjectile");
			shot("Projectile/EggTowerProjectile");
			effect("Soldier/summon", null);
			effect("Soldier/retreat", null);
			// a house's skills: its special attack part (PVPHouseCreateManger.getSpecialAttackerName) plays them
			// (SpecialAttackController.specilAttack: Ability/Ability_<SpecialAttackType>, handed its actor and damage)
			GameObject special = Resources.Load<GameObject>("Houses/PVPHouseItem/HouseSpecialAttack");
			special.GetComponent<SpecialAttackController>();
			foreach (int look in new[] { 1, 2, 3, 4 })
				Resources.Load<GameObject>("Houses/PVPHouseItem/HouseSpecialAttack/SpecialAttack_" + look.ToString("000")).GetComponent<SpecialAttackController>();
			foreach (KeyValuePair<SpecialAttackType, KeyValuePair<Type, string>> a in houseAbilities)
			{
				GameObject ability = effect("Ability/Ability_" + ((int)a.Key).ToString("000"), a.Value.Key);
				ability.GetComponent<DamageMaker>().DamageName = a.Value.Value;
				AttackPattern_HitRandomTarget random = ability.GetComponent<AttackPattern_HitRandomTarget>();
				if (random != null)
					random.randomTimes = 1;	// one target, unless the skill sends its count (setArrackDamageTime)
			}
			// the points thrown out of a hit house or the broken gate (CreatCharmPointController), to tap
			CreatCharmPointController points = Resources.Load<GameObject>("PVP/DinoCharmPointCreater").GetComponent<CreatCharmPointController>();
			points.charmPoint = point("PVP/CharmPoint", typeof(PVPCharmButton));
			points.angryPoint = point("PVP/AngryPoint", typeof(PVPAngryPointButton));
			// the anger of one point: half the first skills' cost (ability.dat 101, 102: 100), so that the points that a broken
			// tower and house throw at the least (PVPHouseCreateManger: towerAPMinNumber and houseAPMinNumber, 1 as each falls),
			// the first stage's village, fill it (the tutorial's one point gives 100: PVPTutorialController)
			points.oneAngryPointGetPoint = 50;
		}

		// a pattern on an actor strikes at each of its blows, by the force of that blow (AttackPattern.sendAttackMessage destroys
		// the pattern after its first one, as an effect's, unless it is kept; setAttackDamage keeps the first force)
		static void kept(AttackPattern pattern)
		{
			pattern.keepAttackPattern = true;
			pattern.setDamageOneTime = false;
		}

		static Transform point(string path, Type button)
		{
			GameObject g = Resources.Load<GameObject>(path);
			g.transform.GetComponent(button);
			g.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
			g.GetComponent<BounceWithGroundEffect>();	// it bounces to rest on the ground, where it lies to be tapped (gravityScale 0)
			return g.transform;
		}

		static void foot(Transform foot, GameObject dino, string bone)
		{
			BoneFollower follower = foot.GetComponent<BoneFollower>();
			follower.skeletonRenderer = dino.GetComponent<SkeletonFixedAnimation>();
			follower.boneName = bone;
		}

		static void body(GameObject g, float width, float height)
		{
			BoxCollider2D box = g.GetComponent<BoxCollider2D>();
			box.size = new Vector2(width, height);
			box.offset = new Vector2(0f, height / 2f);
		}

		// a plain hit, with no spark
		static void hit(GameObject g)
		{
			DamageMaker maker = g.GetComponent<DamageMaker>();
			maker.DamageName = "DamageS_OnceHit";
			maker.hitEffect = null;
		}

		static GameObject shot(string path)
		{
			GameObject g = Resources.Load<GameObject>(path);
			g.GetComponent<Projectile>();
			hit(g);
			return g;
		}

		// an effect that plays its "start" on its own skeleton, and strikes by the pattern with a plain hit
		static GameObject effect(string path, Type pattern)
		{
			GameObject g = Resources.Load<GameObject>(path);
			SkeletonFixedAnimation skeleton = g.GetComponent<SkeletonFixedAnimation>();
			skeleton.AnimationName = "start";
			AbilityEffectController controller = (AbilityEffectController)g.transform.GetComponent(path.StartsWith("Soldier/") && pattern == null ? typeof(RetreatEffectController) : typeof(AbilityEffectController));
			controller.sAnim = skeleton;
			controller.skeletonAnimsList.Clear();
			if (pattern != null)
			{
				g.transform.GetComponent(pattern);
				hit(g);
			}
			return g;
		}
	}
}
