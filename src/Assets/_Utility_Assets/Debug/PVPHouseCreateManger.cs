/*
 * Turns a HouseManager's houses into PVP defence buildings and drives their attack state during a
 * battle. initialize converts each house except type 6 into a PVPHouse, adds attacker, aiming,
 * special-attack, HP and effect children, splits the totem coin, and appends it to houseLiset.
 * onGamePlayUpDate runs either from Update when useUpdate is set or from a caller passing the
 * frame. It picks idle or attack from the dino's state, arms the front houses and forwards the
 * frame to every house. Hit, dead and destroy callbacks wired in instantiateHouse feed charm-point
 * eruption and coin results to PVPGameManager. Start must run before initialize, because it loads
 * dbManager, statusEffectPoint and houseFlow.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;

public class PVPHouseCreateManger : MonoBehaviour
{
	/// <summary>
	/// When true, Update calls onGamePlayUpDate with its own frame counter; otherwise a caller must
	/// pass the frame.
	/// </summary>
	public bool useUpdate;

	public PVPGameManager pvpGameManager;

	public PVPSoldierCreateManager pvpSoldierCreateManager;
	public PVPDinoCreateManager pvpDinoCreateManager;
	DatabaseManager dbManager;

	public PeopleManager peopleManager;

	public Transform sceneAttackPoint;

	public 	PVPHouse lastHouse;
	Transform projectile;
	Transform specialAttack;
	Transform attack;
	Transform aimingSpot;
	Transform statusEffectPoint;
	Transform houseFlow;

	Transform housesCollapseEffectMaker;
	Transform coinEffectMaker;

	/// <summary>
	/// Running counter that gives each instantiated house its houseID, its "House_" name suffix and
	/// its slot in charmPointCreatLevel.
	/// </summary>
	int houseNumber;
	List<PvPHouseCoinInfoObject> houseCoins;

	public bool stopHouseAtk = true;

	public HouseMiniMapIconCreater houseMiniMapIconCreater;

	/// <summary>
	/// Sum of maxHP over non-totem houses; houseGetHit does nothing while this is still zero.
	/// </summary>
	int originaltTotalHp;
	/// <summary>
	/// HP thresholds per charm level, checked against HPController.HP in houseGetHit; a house at
	/// level 0 erupts once HP reaches 0.8 or less, then waits for 0.4, then 0.0.
	/// </summary>
	float[] houseCPCreatPoint = new float[]{0.8f,0.4f,0.0f};
	/// <summary>
	/// Charm-point counts per level, parallel to houseCPCreatPoint; level 0 rolls 1 or 2 points.
	/// </summary>
	public int[] houseCPMaxNumber = new int[]{2,2,1};
	public int[] houseCPMinNumber = new int[]{1,1,1};

	/// <summary>
	/// Angry-point counts per level; at level 0 the roll is 0 or 1, and at the last level it is
	/// exactly 1.
	/// </summary>
	public int[] houseAPMaxNumber = new int[]{1,1,1};
	public int[] houseAPMinNumber = new int[]{0,0,1};

	float[] towerCPCreatPoint = new float[]{0.5f,0.0f};
	int[] towerCPMaxNumber = new int[]{2,1};
	int[] towerCPMinNumber = new int[]{1,1};

	int[] towerAPMaxNumber = new int[]{1,1};
	int[] towerAPMinNumber = new int[]{0,1};

	float[] wellCPCreatPoint = new float[]{0.9f,0.6f,0.3f,0.0f};
	int[] wellCPMaxNumber = new int[]{2,2,2,1};
	int[] wellCPMinNumber = new int[]{1,1,1,1};

	int[] wellAPMaxNumber = new int[]{1,1,1,1};
	int[] wellAPMinNumber = new int[]{0,0,0,1};

	/// <summary>
	/// Rule tables indexed by house type minus 1, filled by setCharmRule: index 0 holds the house
	/// arrays, 1 and 2 the tower arrays and 3 the well arrays.
	/// </summary>
	List<float[]>CPCreatPointList = new List<float[]>();
	List<int[]>CPMaxNumberList = new List<int[]>();
	List<int[]>CPMinNumberList = new List<int[]>();

	List<int[]>APMaxNumberList = new List<int[]>();
	List<int[]>APMinNumberList = new List<int[]>();

	/// <summary>
	/// Invoked with this manager's gameObject each time a hit erupts at least one charm or angry
	/// point.
	/// </summary>
	public DelegateList<VoidDelegate> charmPointCreatDelegate = new DelegateList<VoidDelegate>();

	/// <summary>
	/// House count at the time of the last logged attack; -1 means nothing has been logged yet.
	/// </summary>
	private int atkHouse = -1;
	private List<string>atkTargetName = new List<string>();

	public int charmPointCreatPointMax;
	/// <summary>
	/// Next threshold index for each houseID; sized in initialize and reset to 0 as each house is
	/// built.
	/// </summary>
	int[] charmPointCreatLevel;

	int gameFrame;

	// Use this for initialization
	void Start ()
	{
		statusEffectPoint = Resources.Load<Transform>("PVP/StatusEffectPoint");
		houseFlow = Resources.Load<Transform>("PVP/HouseFlow");
		pvpSoldierCreateManager = gameObject.GetComponent<PVPSoldierCreateManager>();
		pvpDinoCreateManager = gameObject.GetComponent<PVPDinoCreateManager>();
		dbManager = DatabaseManager.getRuntime();
		peopleManager = gameObject.GetComponent<PeopleManager>();

		setCharmRule();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(useUpdate)
		{
			onGamePlayUpDate(gameFrame);
			gameFrame++;
		}
	}

	/// <summary>
	/// Live houses in instantiation order; the last entry counts as the front house, and
	/// houseDestroy removes entries.
	/// </summary>
	List<PVPHouse>houseLiset = new List<PVPHouse>();

	public void onGamePlayUpDate(int frame){

		gameFrame = frame;

		// Only a dead dino stops house attacks; every other dino state leaves them free to attack.
		if(pvpDinoCreateManager.pvpDino.state == PVPDino.AttackerState.idle &&
		   pvpDinoCreateManager.pvpDino.actionState == PVPDino.ActionState.attack)
		{
			this.stopHouseAtk = false;
		}
		else if(pvpDinoCreateManager.pvpDino.state == PVPDino.AttackerState.dead)
		{
			this.stopHouseAtk = true;
		}
		else
		{
			this.stopHouseAtk = false;
		}


		// While stopped, every living house is forced back to idle on each frame.
		if(stopHouseAtk)
		{
			setAllHousesToStopAttackTarget( );
			this.startAtk = true;
		}
		else
		{

			if(startAtk)
			{
				startAtk = false;
			}



			// The front house gets attack plus special attack; the one behind it only attacks, and
			// only if getSecondHouse accepts it.
			if(houseLiset.Count != 0)
			{
				setFirstHouseToAttackTarget(getFirstHouse());
			}

			if(houseLiset.Count > 1)
			{
				setHouseToAttackTarget(getSecondHouse());
			}
		}

		for(int i = 0; i < houseLiset.Count; i++)
		{
			// BroadcastMessage reaches every component on the house object and its children, so
			// the attacker and special-attack children get the frame too.
			houseLiset[i].BroadcastMessage("onGamePlayUpDate", frame);
		}

		if(houseLiset.Count != 0)
		{
			// The scene attack point tracks the current front house, so it moves back as front
			// houses are destroyed.
			PVPHouse ph = getFirstHouse();
			if(ph != null)
				sceneAttackPoint.position = ph.transform.position;
		}

	}







	public void initialize (HouseManager hm, List<PvPHouseCoinInfoObject> _houseCoins, int _totemCoin)
	{

		pvpGameManager = PVPGameManager.getRuntime();
		
		
		houseCoins = _houseCoins;		
		housesCollapseEffectMaker = Resources.Load<Transform>("Houses/CollapseEffectMaker");	
		coinEffectMaker = Resources.Load<Transform>("PVP/CoinCreater");	
		
		
		if(houseMiniMapIconCreater != null)
		{
			// Starts at 1, so the minimap is always sized for at least 2 positions, one past the
			// highest enemy positionID.
			int max = 1;
			for(int i = 0; i < dbManager.enemyTribeInfo.houses.Count; i++)
			{
				if(max < dbManager.enemyTribeInfo.houses[i].positionID)
				{
					max = dbManager.enemyTribeInfo.houses[i].positionID;
				}
			}
			houseMiniMapIconCreater.initialization(max + 1);
		}
		
		// Sized by all houses even though type 6 is skipped; houseNumber only counts built houses,
		// so it stays within range.
		charmPointCreatLevel = new int[hm.houses.Count];
		
		// Counts houses other than type 6 and type 1 as sharers of the totem coin.
		int houseCount = 0;
		for (int i = 0; i < hm.houses.Count; i++) 
		{
			if(hm.houses[i].type != 6 && hm.houses[i].type != 1)
			{
				houseCount++;
			}			
		}
		
		// Every sharer gets the integer average, and the type 8 house takes the remainder; with
		// 100 coins and 3 sharers the others get 33 and type 8 gets 100 - 66 = 34.
		int averageTotemCoin = _totemCoin / houseCount;
		int tempTotemCoin = _totemCoin - averageTotemCoin * (houseCount-1);
		
		for (int i = 0; i < hm.houses.Count; i++)
		{
			PvPHouseCoinInfoObject houseCoinInfo = findHouseCoinInfo(hm.houses[i].id);
			
			if(hm.houses[i].type != 6)
			{
				int shareTotemCoin = hm.houses[i].type != 8 ? averageTotemCoin : tempTotemCoin;
				// Type 1 houses are built but get no totem coin share.
				if(hm.houses[i].type == 6 || hm.houses[i].type == 1)
				{
					shareTotemCoin = 0;
				}
				PVPHouse h = instantiateHouse(hm.houses[i], houseCoinInfo, shareTotemCoin);
				if(houseMiniMapIconCreater != null)
				{
					houseMiniMapIconCreater.setHouseIconTypeWithProstionID(hm.houses[i].type, hm.houses[i].positionID);
				}
				
				if(hm.houses[i].type == 8)
				{
					
					// The totem's avatar receives one blessing animation per blessing the enemy
					// tribe holds.
					Transform avatar = hm.houses[i].GetComponent<Totem>().avatar;

					foreach(BlessingDynamicInfoObject target in dbManager.enemyTribeInfo.blessings)
					{
						addBlessingAnim(target, avatar);
					}
				}
			}
		}
		
		stopHouseAtk = true;
	}

	void addBlessingAnim(BlessingDynamicInfoObject target, Transform totem)
	{
		// This local shadows the houseFlow field; it is the "HouseFlow" child of the totem's
		// parent and serves as the flow target for collapse effects.
		Transform houseFlow = totem.parent.Find("HouseFlow");
		Transform avatar;

		BlessingStaticInfoObject blessingStaticInfo = dbManager.blessingSettings[target.id];
		Transform blessing = Resources.Load<Transform>("Totem/Blessings/" + blessingStaticInfo.component);
		
		// Placed 0.01 closer on z than the totem so that it draws in front of it.
		avatar = Instantiate(blessing, totem.position + new Vector3(0, 0, -0.01f), Quaternion.identity) as Transform;
		avatar.parent = totem;
		
		// Blessings with id 101 and up get a flag collapse effect on every child; children whose
		// name contains "A" collapse in the other direction.
		if((int)target.id >= 101)
		{
			foreach(Transform child in avatar)
			{
				FlagCollapseEffect flagCollapseEffect = child.gameObject.AddComponent<FlagCollapseEffect>();
				flagCollapseEffect.setFlowTarget(houseFlow);
				if(child.gameObject.name.Contains("A"))
				{
					flagCollapseEffect.setCollapseDirection(false);
				}
			}
		}
		else
		{
			// Lower ids use a single collapse effect on the whole prefab and a 0.3 transition on
			// its BlessingAnim when one is present.
			BlessingAnim blessingAnim = avatar.gameObject.GetComponent<BlessingAnim>();
			if(blessingAnim != null)
			{
				blessingAnim.transitionTime = 0.3f;
			}
			
			BlessingCollapseEffect blessingCollapseEffect = avatar.gameObject.AddComponent<BlessingCollapseEffect>();
			blessingCollapseEffect.setFlowTarget(houseFlow);
		}
	}

	PvPHouseCoinInfoObject findHouseCoinInfo(int houseID)
	{
		// Linear search by house id; a null result makes houseDead skip coin settlement for that
		// house.
		for(int i = 0; i < houseCoins.Count; i++)
		{
			if(houseID == houseCoins[i].id)
			{
				return houseCoins[i];
			}
		}
		
		return null;
	}

	public void setCharmRule()
	{
		// Clearing first keeps repeated calls from appending duplicate rule sets, which would
		// misalign nothing but grow the lists.
		if(CPCreatPointList.Count != 0)
		{
			CPCreatPointList.Clear();
			CPMaxNumberList.Clear();
			CPMinNumberList.Clear();

			APMaxNumberList.Clear();
			APMinNumberList.Clear();
		}
		
		
		// The add order sets the index mapping: type 1 is the house rule, types 2 and 3 share the
		// tower rule, and type 4 is the well rule.
		CPCreatPointList.Add(houseCPCreatPoint);
		CPCreatPointList.Add(towerCPCreatPoint);
		CPCreatPointList.Add(towerCPCreatPoint);
		
		CPCreatPointList.Add(wellCPCreatPoint);
		

		
		CPMaxNumberList.Add(houseCPMaxNumber);
		CPMaxNumberList.Add(towerCPMaxNumber);
		CPMaxNumberList.Add(towerCPMaxNumber);
		CPMaxNumberList.Add(wellCPMaxNumber);

		
		CPMinNumberList.Add(houseCPMinNumber);
		CPMinNumberList.Add(towerCPMinNumber);
		CPMinNumberList.Add(towerCPMinNumber);
		CPMinNumberList.Add(wellCPMinNumber);
		

		APMaxNumberList.Add(houseAPMaxNumber);
		APMaxNumberList.Add(towerAPMaxNumber);
		APMaxNumberList.Add(towerAPMaxNumber);
		APMaxNumberList.Add(wellAPMaxNumber);
		
		APMinNumberList.Add(houseAPMinNumber);
		APMinNumberList.Add(towerAPMinNumber);
		APMinNumberList.Add(towerAPMinNumber);
		APMinNumberList.Add(wellAPMinNumber);



	}
	
	PVPHouse instantiateHouse(House house, PvPHouseCoinInfoObject houseCoinInfo, int shareTotemCoin)
	{		
		// The house's own GameObject is turned into the PVP house by adding components; the
		// attacker, aiming spot and effect objects are new instances parented under it.
		Transform houseLayer = GameObject.Find("HouseLayer").transform;
		Transform B = house.transform;
		List <SpecialAttackType> targetAtkList = creatSpecialAttack(house.attackSkills);
		
		B.gameObject.name = "House_" + houseNumber;

		B.gameObject.AddComponent<AnimationC_PVPHouse>().init(house);
		PVPHouse pvpHouse = B.gameObject.AddComponent<PVPHouse>();		
		pvpHouse.init(housesCollapseEffectMaker, houseFlow);
		// These callbacks keep houseLiset, coin results and soldier retargeting in step with the
		// house's life.
		pvpHouse.onDestroyDelegateList += houseDestroy;
		pvpHouse.onDeadDelegateList += houseDead;
		pvpHouse.HouseTargetChangeDelegate = houseChangeActtackTarget;
		pvpHouse.atk = house.atk;
		pvpHouse.atkSpeed = house.atkSpeed;
		pvpHouse.state = PVPHouse.DefenserState.idle;
		pvpHouse.pvpSoldierCreateManager = pvpSoldierCreateManager;
		pvpHouse.houseInfo = house;
		pvpHouse.houseCoinInfoObject = houseCoinInfo;
		pvpHouse.specialAtksList = targetAtkList;
		pvpHouse.pvpDinoCreateManager = pvpDinoCreateManager;
		pvpHouse.pvpHouseCreateManger = this;
		pvpHouse.houseID = houseNumber;
		pvpHouse.setRandomList(pvpGameManager.randomList);
		pvpHouse.shareTotemCoin = shareTotemCoin;
		
		
		// The houseID is taken before the counter increments, so IDs run 0, 1, 2 in build order
		// and index charmPointCreatLevel directly.
		charmPointCreatLevel[houseNumber] = 0;
		houseNumber++;
				
		houseLiset.Add(pvpHouse);
		
		// The type 8 house is kept as lastHouse.
		if (house.type == 8)
		{
			lastHouse = pvpHouse;
		}
		
		
		string attackerLoadName = getAttackerName(house.type, house.photoID);
		Transform A = Instantiate(Resources.Load<Transform>(attackerLoadName), new Vector3(0, 0, 0), Quaternion.identity) as Transform;
		
		A.gameObject.name = "HouseAttacker";
				
		Transform floatTxt = A.Find("FloatTxt");
		CreatHitFloatTextController creatHitFloatTextController = floatTxt.GetComponent<CreatHitFloatTextController>();
		
		HealthBar healthBar = A.Find("HPBar").GetComponent<HealthBar>();
		// The totem shows no health bar.
		if(house.type == (int)DatabaseManager.HouseType.totem)
		{
			healthBar.hide();
		}
		
		string aimingSpotLoadName = getAimingSpotName(house.type, house.photoID);
		Transform aimingSpot = Instantiate(Resources.Load<Transform>(aimingSpotLoadName), new Vector3(0, 0, 0), Quaternion.identity) as Transform;
		
		string specialAttackerLoadName = getSpecialAttackerName(house.type, house.photoID);
		Transform specialAtkk = Instantiate(Resources.Load<Transform>(specialAttackerLoadName), new Vector3(0, 0, 0), Quaternion.identity) as Transform;
		
		Transform atkEffectPoint = Instantiate(statusEffectPoint, new Vector3(0, 0, 0), Quaternion.identity) as Transform;
		Transform buffEffectPoint = Instantiate(statusEffectPoint, new Vector3(0, 0, 0), Quaternion.identity) as Transform;

		
		Transform attackObject = A.FindChild("AttackObject").transform;
		AttackController_Launcher attackController = attackObject.GetComponent<AttackController_Launcher>();
		attackController.projectile = Resources.Load<Transform>(getProjectileName(house.type));

		
		

		
		A.parent = B;
		
		A.localPosition = new Vector3(0, 0, -0.1f);
	

		// Local offsets such as 87 and the 93 used below are prefab layout values for the bar and
		// the float text.
		healthBar.setHpBarLocalPositionY(87f);

		
		Transform RHPTxt = A.FindChild("FloatTxt");
		if(RHPTxt != null)
		{
			RHPTxt.localPosition = new Vector3(30, 93, RHPTxt.transform.localPosition.z);
		}
		
		aimingSpot.parent = B;
		
		aimingSpot.localPosition = new Vector3(0, 0, 0);		
		
		specialAtkk.parent = B;
		specialAtkk.localPosition = new Vector3(0, 0, 0);
		specialAtkk.gameObject.name = "SpecialAttack";
		specialAtkk.BroadcastMessage("setPVPActor", pvpHouse);
		
		
		atkEffectPoint.parent = B;
		atkEffectPoint.gameObject.name = "StatusEffectPoint";
		atkEffectPoint.localPosition = new Vector3(1.050976f, 3.521973f, -0.5f);
		
		buffEffectPoint.parent = B;
		buffEffectPoint.gameObject.name = "BuffLayer";
		buffEffectPoint.localPosition = new Vector3(0, 0, -0.1f);

		HPController hpController = B.gameObject.AddComponent<HPController>();
		hpController.healthBar = healthBar;

		hpController.setMaxHP((int)house.maxHP);
		// The house starts at full HP; the charm thresholds are compared against this HP.
		hpController.setCurrentHP(1f);
		hpController.hitDelegate += houseGetHit;
		hpController.floatTextController = creatHitFloatTextController;
		
		// Only non-totem houses get an ability warning and a charm-point creator, and only their
		// maxHP goes into originaltTotalHp.
		if(house.type != (int)DatabaseManager.HouseType.totem)
		{
			Transform HpBarLayer = A.FindChild("HPBar");
			HealthBar hpBar = HpBarLayer.GetComponent<HealthBar>();
			hpBar.initialize(1f);
			
			Transform houseAbilityWarninng = Instantiate(Resources.Load<Transform>("PVP/HouseAbilityWarning"), 
			                                             new Vector3(HpBarLayer.position.x - 0.45f, HpBarLayer.position.y + 0.6f, HpBarLayer.position.z), 
			                                             Quaternion.identity) as Transform;
			houseAbilityWarninng.parent = A;
			pvpHouse.pvpHouseAbilityWarning = houseAbilityWarninng.GetComponent<PVPHouseAbilityWarning>();
			
			Transform CharmPointCreater = Instantiate(Resources.Load<Transform>("PVP/DinoCharmPointCreater"), 
			                                          atkEffectPoint.position + new Vector3(0, 0, 1f), 
			                                          Quaternion.identity) as Transform;
			CharmPointCreater.name = "DinoCharmPointCreater";
			CharmPointCreater.parent = B;
			pvpHouse.creatCharmPointController = CharmPointCreater.GetComponent<CreatCharmPointController>();
			
			
			originaltTotalHp += (int)house.maxHP;

			// The float text and the status effect point are moved relative to the HP bar so they
			// sit beside it.
			floatTxt.localPosition = new Vector3(HpBarLayer.localPosition.x + 13, 93, floatTxt.transform.localPosition.z);

			atkEffectPoint.position = new Vector3(HpBarLayer.position.x + 0.5f, atkEffectPoint.position.y, atkEffectPoint.position.z);
			
		}
		
		if(house.type != 6)
		{		
			Transform coinEffectMaker = Instantiate(this.coinEffectMaker, new Vector3(0, 0, 0), Quaternion.identity) as Transform;
			coinEffectMaker.parent = B;
			coinEffectMaker.localPosition = new Vector3(1, 0, -0.1f);
		}
		
		if(house.type == (int)DatabaseManager.HouseType.totem)
		{

			//SummonGem
			Transform SummonGemCreater = Instantiate(Resources.Load<Transform>("PVP/SummonGemCreater"), new Vector3(0, 0, 0), Quaternion.identity) as Transform;
			SummonGemCreater.parent = B;
			SummonGemCreater.localPosition = new Vector3(1, 0, -0.1f);

			int tribeSG = dbManager.tribeInfo.summonGem;
			int oppoSG = dbManager.enemyTribeInfo.summonGem;
			
			
			// Summon-gem mode stays 0 unless isPvP is 1 or 2 and the opponent has gems; it is then
			// 1 if this tribe holds fewer than 3 gems, else 2.
			int type = 0;
			if(dbManager.pvpSetInfoObject.isPvP == 1 || dbManager.pvpSetInfoObject.isPvP == 2)
			{
				if(oppoSG > 0)
				{
					type = tribeSG < 3 ? 1 : 2;
				}
			}
			
			SummonGemCreater.GetComponent<CreatSummonGemController>().type = type;
			
			
			Transform TreasureCreater = Instantiate(Resources.Load<Transform>("PVP/TreasureCreater"), new Vector3(0, 0, 0), Quaternion.identity) as Transform;
			TreasureCreater.parent = B;
			TreasureCreater.localPosition = new Vector3(1, 0, -0.1f);
			int treasureNum = 0;
			// Treasure is counted only when isPvP is 0, as first-time gifts plus pass gifts; with
			// 2 and 3 gifts the creator gets 5.
			if(dbManager.pvpSetInfoObject.isPvP == 0)
			{
				if(dbManager.pvpSetInfoObject.firstTimeGifts.Count != 0)
				{
					treasureNum += dbManager.pvpSetInfoObject.firstTimeGifts.Count;
				}
				
				if(dbManager.pvpSetInfoObject.passGifts.Count != 0)
				{
					treasureNum += dbManager.pvpSetInfoObject.passGifts.Count;
				}
			}
			TreasureCreater.GetComponent<CreateTreasureController>().treasureNum = treasureNum;
		}
		
		
		// The house is moved under HouseLayer only after all its children are attached.
		B.parent = houseLayer;
		
		
		SpecialAttackController specialAttackController = specialAtkk.gameObject.GetComponent<SpecialAttackController>();
		specialAttackController.pvpSoldierCreateManager = pvpSoldierCreateManager;
		specialAttackController.pvpDinoCreateManager = pvpDinoCreateManager;
		specialAttackController.pvpGameManager = pvpGameManager;
		specialAttackController.houseHP = (int)house.maxHP;
		specialAttackController.setRandomList(pvpGameManager.randomList);
		return pvpHouse;
	}
	
	string getAimingSpotName(int type, int photoID)
	{

		// evoWorkshop has a fixed prefab; types outside 1..5 get the folder path itself; the rest
		// build the name from the capitalised enum name and a three-digit photo ID, so photoID 7
		// gives "_007".
		if(type == (int)DatabaseManager.HouseType.evoWorkshop)
		{
			return "Houses/PVPHouseItem/HouseAimingSpot/AimingSpot_EvoWorkshop";
		}

		if(type <= 0 || type > 5)
		{
			return "Houses/PVPHouseItem/HouseAimingSpot";
		}

		string creatName = "Houses/PVPHouseItem/HouseAimingSpot/AimingSpot_";
		
		string houseType = ((DatabaseManager.HouseType)type).ToString();
		houseType = char.ToUpper(houseType[0]) + houseType.Substring(1);
		
		creatName = creatName + houseType + "_" + photoID.ToString("000");
		
		return creatName;
		
	}

	string getAttackerName(int type, int photoID)
	{

		// Same naming rule as getAimingSpotName, applied to the attacker prefabs.
		if(type == (int)DatabaseManager.HouseType.evoWorkshop)
		{
			return "Houses/PVPHouseItem/PVPHouseAttack/Attack_EvoWorkshop";
		}

		if(type <= 0 || type > 5)
		{
			return "Houses/PVPHouseItem/PVPHouseAttack";
		}

		string creatName = "Houses/PVPHouseItem/PVPHouseAttack/Attack_";
		
		string houseType = ((DatabaseManager.HouseType)type).ToString();
		houseType = char.ToUpper(houseType[0]) + houseType.Substring(1);
		
		creatName = creatName + houseType + "_" + photoID.ToString("000");
		
		return creatName;
		
	}
	
	string getSpecialAttackerName(int type, int photoID)
	{
		
		// Only type 1 houses get a photo-specific special attack prefab; all other types load the
		// folder path.
		if(type != 1)
		{
			return "Houses/PVPHouseItem/HouseSpecialAttack";
		}
		
		
		string attackName = "Houses/PVPHouseItem/HouseSpecialAttack/SpecialAttack_";
		attackName = attackName + photoID.ToString("000");
		
		return attackName;
		
	}
	
	string getProjectileName(int type)
	{
		// Egg towers fire their own projectile; every other type shares the house projectile.
		if(type == (int)DatabaseManager.HouseType.eggTower)
		{
			return "Projectile/EggTowerProjectile";
		}

		return "Projectile/HouseProjectile";
	}
	
	public void houseDestroy(GameObject _object)
	{
		PVPHouse ph = _object.GetComponent<PVPHouse>();
		// Removing an entry shifts which house counts as front and second on the next frame.
		houseLiset.Remove(ph);
	}
	
	public void houseDead(GameObject _object)
	{
		
		PVPHouse ph = _object.GetComponent<PVPHouse>();
		if(houseMiniMapIconCreater != null)
		{
			houseMiniMapIconCreater.deleteHouseIconWithProstionID(ph.houseInfo.positionID);
		}
		
		// A house with a totem coin share reports that share to the game manager when it dies.
		if(ph.shareTotemCoin > 0)
		{
			pvpGameManager.defenseBuildingDestory(ph.shareTotemCoin);
		}
		
		if(ph.houseCoinInfoObject != null)
		{
			int houseProfit = ph.houseCoinInfoObject.profit;
			int robberCoin = ph.robberCoin;
			float percentCoin = 0;
			if(pvpDinoCreateManager.pvpDino != null)
			{
				DamageS_RobberBuff damageRobberBuff = pvpDinoCreateManager.pvpDino.damageController.checkHaveRobberyDamge() as DamageS_RobberBuff;
				if(damageRobberBuff != null)
				{
					float persent = damageRobberBuff.getRobberPercentCoin();
					// The robber buff adds a percentage of profit plus stored coin: profit 100,
					// coin 50 and 0.2 add 30, so robberCoin 80 becomes 110 and is capped to 100.
					percentCoin = (houseProfit + ph.houseCoinInfoObject.coin) * persent;
				}
			}
			robberCoin = robberCoin + (int)percentCoin;
			robberCoin = robberCoin > houseProfit ? houseProfit : robberCoin;
			pvpGameManager.houseDestroy(new PvPHouseCoinInfoObject(ph.houseCoinInfoObject.id, ph.houseCoinInfoObject.coin, robberCoin));
		}
	}
	
	public void houseChangeActtackTarget (GameObject _object)
	{
		// Retargets the house to whatever soldier the soldier manager returns; if it returns none,
		// the target is left unchanged.
		Soldier soldier = pvpSoldierCreateManager.getOneSoldier();
		if(soldier != null)
		{
			_object.GetComponent<PVPHouse>().setAttackTarget(soldier.transform);
		}
	}
	
	public PVPHouse getLastHouse()
	{
		// Returns index 0 when exactly one house is left, otherwise the second entry in build
		// order.
		if(houseLiset.Count == 1)
			return houseLiset[0];
		
		return houseLiset[1];
	}
	
	public PVPHouse getFirstHouse()
	{
		// The last entry is the front house; null when none remain.
		if(houseLiset.Count == 0)
			return null;
		
		return houseLiset[houseLiset.Count-1];
	}
	
	public PVPHouse getSecondHouse()
	{
		if(houseLiset.Count <= 1)
			return null;

		// The house behind the front one only counts if the positionIDs are adjacent (4 and 5
		// pass, 3 and 5 fail) and it is not the totem.
		int pid0 = houseLiset[houseLiset.Count - 2].GetComponent<House>().positionID;
		int pid1 = houseLiset[houseLiset.Count - 1].GetComponent<House>().positionID;

		if(pid1 - pid0 > 1)
			return null;
			
		if(houseLiset[houseLiset.Count - 2].houseInfo.type == (int)DatabaseManager.HouseType.totem)
			return null;

		return houseLiset[houseLiset.Count-2];
	}
	
	public PVPHouse getThirdHouse()
	{
		if(houseLiset.Count <= 2)
			return null;

		// Same adjacency and totem checks, applied to the third-last and second-last entries.
		int pid0 = houseLiset[houseLiset.Count - 3].GetComponent<House>().positionID;
		int pid1 = houseLiset[houseLiset.Count - 2].GetComponent<House>().positionID;
		
		if(pid1 - pid0 > 1)
			return null;

		if(houseLiset[houseLiset.Count - 3].houseInfo.type == (int)DatabaseManager.HouseType.totem)
			return null;

		return houseLiset[houseLiset.Count-3];
	}

	public PVPHouse getNextHouse()
	{
		// Unlike getSecondHouse, this applies no adjacency or totem check.
		if(houseLiset.Count <= 1)
		{
			return null;
		}

		return houseLiset[houseLiset.Count-2];
	}

	void setFirstHouseToAttackTarget(PVPHouse house)
	{
		if(house == null)
			return;
		
		// Dead houses keep their state; only living ones are switched to attack.
		if(house.state == PVPHouse.DefenserState.dead)
			return;
		
		house.state = PVPHouse.DefenserState.attack;
		house.openSpecialAttack = true;
	}
	
	void setHouseToAttackTarget(PVPHouse house)
	{
		if(house == null)
			return;
		
		if(house.state == PVPHouse.DefenserState.dead)
			return;
		
		house.state = PVPHouse.DefenserState.attack;
		
	}	

	/// <summary>
	/// Set while attacks are stopped and cleared on the next frame in which they resume.
	/// </summary>
	private bool startAtk = true;
	void setAllHousesToStopAttackTarget()
	{
		for(int i = 0; i < houseLiset.Count; i++)
		{
			if(houseLiset[i].state != PVPHouse.DefenserState.dead)
			{
				houseLiset[i].state = PVPHouse.DefenserState.idle;
			}
		}
	}

	List<SpecialAttackType> creatSpecialAttack(List<int>sAttacksList)
	{
		List<SpecialAttackType> targetAtkList = new List<SpecialAttackType>();
		for(int i = 0; i < sAttacksList.Count; i++)
		{
			// Entries of -1 mean no skill and are dropped; the rest are cast to SpecialAttackType
			// in their original order.
			if(sAttacksList[i] != -1)
			{
				targetAtkList.Add((SpecialAttackType)sAttacksList[i]);
			}
		}

		return targetAtkList;
	}

	public int getHouseCount()
	{
		return houseLiset.Count;
	}

	public bool checkLastHouseLive()
	{
		if(houseLiset.Count == 0)
		{
			return false;
		}

		// True only while the first built entry is a totem that is still alive.
		if(houseLiset[0].houseInfo.type == (int)DatabaseManager.HouseType.totem && 
		   houseLiset[0].state != PVPHouse.DefenserState.dead)
		{
			return true;
		}

		return false;
	}


	public void saveHouseAtk(string atk)
	{
		string strLine;
		// Attack names are grouped under a separator carrying the house count, and a new separator
		// starts whenever the count changes; with 5 houses the log reads "-------5--------", then
		// the names.
		if(atkHouse == -1)
		{
			atkHouse = houseLiset.Count;
			strLine = "-------" + houseLiset.Count.ToString() + "--------";
			this.atkTargetName.Add(strLine);
			this.atkTargetName.Add(atk);
		}
		else if(atkHouse == houseLiset.Count)
		{
			this.atkTargetName.Add(atk);	
		}
		else
		{
			atkHouse = houseLiset.Count;
			strLine = "-------" + houseLiset.Count.ToString() + "--------";
			this.atkTargetName.Add(strLine);
			this.atkTargetName.Add(atk);
		}
	}

	public string creatActionJsonString()
	{

		// Serialises the grouped log as a JSON array of strings with LitJson.
		string data = JsonMapper.ToJson(atkTargetName);

		return data;
	}

	//for Charm Point

	public void houseGetHit(GameObject go, int hitHp)
	{
		// isPvP 5 produces no charm points at all.
		if(dbManager.pvpSetInfoObject.isPvP == 5)
		{
			return;
		}

		if(originaltTotalHp == 0)
		{
			return;
		}	

		PVPHouse house = go.GetComponent<PVPHouse>();
		HPController hPController = go.GetComponent<HPController>();
		House h = go.GetComponent<House>();
		// Types 6 and above have no charm rule and are skipped.
		if(h.type >= 6 || h.type > CPCreatPointList.Count)
		{
			return;
		}
		float[] CPCreatPoint = CPCreatPointList[h.type - 1];
		int[] CPMaxNumber = CPMaxNumberList[h.type - 1];
		int[] CPMinNumber = CPMinNumberList[h.type - 1];
		int[] APMaxNumber = APMaxNumberList[h.type - 1];
		int[] APMinNumber = APMinNumberList[h.type - 1];
		
		// A house that has used up all its thresholds erupts nothing more.
		if(charmPointCreatLevel[house.houseID] >= CPCreatPoint.Length)
		{
			return;
		}
		
		// A hit can cross several thresholds at once, and each one erupts separately; a level-0
		// house dropping to 0.3 erupts for 0.8 and 0.4 and ends at level 2.
		while(hPController.HP <= CPCreatPoint[charmPointCreatLevel[house.houseID]])
		{

			PVPHouse firstHouse = getFirstHouse();
			if(firstHouse == house)
			{
				// The erupt direction is set on the front house's controller: 1.0 when the hit
				// house is the front one, 0 otherwise.
				firstHouse.creatCharmPointController.setEruptDirction(1.0f);
			}
			else
			{
				firstHouse.creatCharmPointController.setEruptDirction(0);
			}

			int pointDefen;
			if(CPMaxNumber[charmPointCreatLevel[house.houseID]] == CPMinNumber[charmPointCreatLevel[house.houseID]])
			{
				pointDefen = CPMaxNumber[charmPointCreatLevel[house.houseID]];
			}
			else
			{
				// Uniform roll in [min, max] taken from the shared game random source; min 1 and
				// max 2 give a random number mod 2 plus 1, which is 1 or 2.
				pointDefen = pvpGameManager.getRandomNumber() % (CPMaxNumber[charmPointCreatLevel[house.houseID]] - CPMinNumber[charmPointCreatLevel[house.houseID]] + 1) + CPMinNumber[charmPointCreatLevel[house.houseID]];
			}
			
			
			int angryDefen;
			if(APMaxNumber[charmPointCreatLevel[house.houseID]] == APMinNumber[charmPointCreatLevel[house.houseID]])
			{
				angryDefen = APMaxNumber[charmPointCreatLevel[house.houseID]];
			}
			else
			{
				angryDefen = pvpGameManager.getRandomNumber() % (APMaxNumber[charmPointCreatLevel[house.houseID]] - APMinNumber[charmPointCreatLevel[house.houseID]] + 1) + APMinNumber[charmPointCreatLevel[house.houseID]];
			}
			
			house.creatCharmPointController.eruptCharmPoint(pointDefen);
			house.creatCharmPointController.eruptAngeryPoint(angryDefen);
			
			if(pointDefen > 0 || angryDefen > 0)
			{

				// Listeners are notified only when this eruption produced at least one point.
				if(charmPointCreatDelegate.Count > 0)
				{
					foreach(VoidDelegate del in charmPointCreatDelegate)
					{
						del(gameObject);
					}
				}
			}

			charmPointCreatLevel[house.houseID]++;
			// Stops once the last threshold is passed, so the next read of CPCreatPoint stays
			// within the array.
			if(charmPointCreatLevel[house.houseID] >= CPCreatPoint.Length)
			{
				break;
			}

		}
	}

	public void setFirstHouseRobberCoinAtLose()
	{
		PVPHouse house = getFirstHouse();
		if(house == null)
		{
			return;
		}
		if(house.houseCoinInfoObject != null)
		{
			// When the battle is lost, only the front house reports its robbed coins, with its
			// stored coin given as 0.
			pvpGameManager.houseDestroy(new PvPHouseCoinInfoObject(house.houseCoinInfoObject.id, 0, house.robberCoin));
		}
	}
	
	public void pauesAllHouse ()
	{
		// Pauses every house still in the list, dead ones included until they are destroyed.
		for(int i = 0; i < houseLiset.Count; i++)
		{
			houseLiset[i].paues();
		}
	}
}
