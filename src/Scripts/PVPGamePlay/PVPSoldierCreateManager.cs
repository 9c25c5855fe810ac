/*
 * Spawns and manages the player's summoned soldiers in a PVP battle, paying for each one from a
 * charm-point pool. init loads the two soldier prefabs and precomputes their stats from the dino's
 * runes, soul level and tribe blessing. createPeople then instantiates a soldier, wires its
 * Soldier, DamageController, HPController and movement components, and files it into the type and
 * role lists. Each game frame onGamePlayUpDate picks the house to attack from
 * PVPHouseCreateManger, pushes that target to every soldier and forwards the frame. Random picks
 * index the shared randomList by frame and soldier counts rather than drawing fresh random
 * numbers.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Start must run before any createPeople call, because createPeople instantiates the aimingSpot,
/// soldierAttacker and summon prefabs that Start loads. init must also run first, for the soldier
/// prefabs, the stats and the hit-show objects.
/// </summary>
public class PVPSoldierCreateManager : MonoBehaviour 
{
	/// <summary>
	/// Holds every live soldier. The other four lists hold the same Soldier objects split by type
	/// or by role, and soldierDestroy removes a soldier from all five.
	/// </summary>
	public  List<Soldier> soldiersList = new List<Soldier>();
	public  List<Soldier> soldier01List = new List<Soldier>();
	public 	List<Soldier> soldier02List = new List<Soldier>();
	/// <summary>
	/// Filled according to the _soldier role that creatrSoldier sets. getOneSoldier prefers this
	/// list when choosing a target.
	/// </summary>
	public  List<Soldier> meleeSoldiersList = new List<Soldier>();
	public  List<Soldier> launcherSoldiersList = new List<Soldier>();
	public 	GameObject creatPoint;
	public 	PVPHouseCreateManger pvpHouseCreateManger;
	public PVPDinoCreateManager pvpDinoCreateManager;
	public 	PVPProjectileCreateManager pvpProjectileCreateManager;
	public 	TribalInfoObject tribalInfoObject;
	public 	DatabaseManager dbManager;
	public  SoldierHPIconCreater soldierHPIconCreater;
	Transform soldierPrefab_01;
	Transform soldierPrefab_02;
	Transform aimingSpot;
	Transform soldierAttacker;
	
	Transform attackTarget;
	PVPHouse attackTargetPVPHouse;
	
	int peopleID;
	/// <summary>
	/// Counts soldiers created minus destroy and dead callbacks received. It also feeds the
	/// randomList index for spawn seeds and target picks.
	/// </summary>
	public int soldiersNumber;
	/// <summary>
	/// Last frame number passed to onGamePlayUpDate. It offsets every randomList lookup so that
	/// picks change from frame to frame.
	/// </summary>
	int framNumber;
	
	DinoDynamicInfoObject dinoDynamicInfo;
	bool lastAttack;
	/// <summary>
	/// Filled in init with one entry per tribe person, keyed by that person's index in
	/// tribalInfoObject.people. soldierIDList receives the same indices.
	/// </summary>
	Dictionary<int,SoldierInfo> soldierInfoDic = new Dictionary<int, SoldierInfo>();
	List<int> soldierIDList = new List<int>();
	/// <summary>
	/// Shared from PVPGameManager in init. Every lookup takes its index modulo Count, so an empty
	/// list would throw on division by zero.
	/// </summary>
	List<int> randomList = new List<int>();
	/// <summary>
	/// When true, onGamePlayUpDate skips target selection and the per-soldier frame forwarding, but
	/// still repositions the hit-show objects.
	/// </summary>
	public bool useUpdate;
	/// <summary>
	/// While true, the soldier queries return null or an empty list, so other code cannot target
	/// retreating soldiers. It is cleared once soldiersList empties or when allSoldierAttack runs.
	/// </summary>
	public bool inRetreatType = false;
	public bool counteractShow = true;
	//Show
	string _s = "Soldier Get :";
	/// <summary>
	/// Log text that soldierHit appends to and never resets. _s gets the same treatment from the
	/// empty-list branches of the soldier pickers.
	/// </summary>
	string _sHit = "Soldier Hit :";
	
	//戰士靈力
	public int soldierCharmPoint;
	//召喚兵ID
	//soldier01
	int creatSoldierID_01 = 1;
	//dino
	int creatSoldierID_02 = 1;
	//召喚靈力花費
	//soul
	public int creatSoldierCharmPoint_1 = 10;
	/// <summary>
	/// Per-type summon costs. init replaces both defaults with the cost values from
	/// dbManager.soldierSettings, or with 0 for a slot set to -1.
	/// </summary>
	public int creatSoldierCharmPoint_2 = 10;
	
	PeopleInfoObject modelPeopleInfo;
	
	Transform meleeSoldierHitShowObject;
	Transform launcherSoldierHitShowObject;
	/// <summary>
	/// Stats precomputed by getSoldierInfoWithBonus in init. Either one stays null when its slot ID
	/// is -1, and creatrSoldier then returns without configuring the soldier.
	/// </summary>
	SoldierInfoObject soldierInfo_01;
	SoldierInfoObject soldierInfo_02;
	/// <summary>
	/// camp scene use 
	/// </summary>
	/// <returns>The soldier info with bonus.</returns>
	/// <param name="dinoInfo">Dino info.</param>
	/// <param name="dinoSolider">Dino solider.</param>
	public static SoldierInfoObject getSoldierInfoWithBonus(DinoDynamicInfoObject dinoInfo, int dinoSolider)
	{
		// Builds a soldier's stats for the given dino slot (1 selects soldier1ID, any other value
		// selects soldier2ID). It returns null when that slot's ID is negative. Example: base
		// attackBuff 10 plus one type-120 rune with parameter 2 gives 12; soulLevel 4 multiplies
		// by 1.2 to give 14.4; a blessing of 1.1 gives 15.84.
		DatabaseManager dbMgr = DatabaseManager.getRuntime();
		DinoStaticInfoObject dinoStatic = dbMgr.dinoSettings[dinoInfo.staticDataID];
		int soldierIndex = (dinoSolider == 1) ? dinoStatic.soldier1ID : dinoStatic.soldier2ID;
		if (soldierIndex < 0) {
			return null;
		}
		SoldierInfoObject soldierInfo = new SoldierInfoObject(dbMgr.soldierSettings[soldierIndex].type,
		                                                      dbMgr.soldierSettings[soldierIndex].attackType,
		                                                      dbMgr.soldierSettings[soldierIndex].hpBuff,
		                                                      dbMgr.soldierSettings[soldierIndex].attackBuff,
		                                                      dbMgr.soldierSettings[soldierIndex].cost,
		                                                      dbMgr.soldierSettings[soldierIndex].parameters);
		//soulStone buff
		//rune attack buff
		float runeBuffValue = 0;  
		// Rune slots holding -1 are empty and are skipped. Parameters of every type-120 rune are
		// summed into the attack bonus.
		for (int i = 0; i < dinoInfo.runeID.Count; i++) {
			if (dinoInfo.runeID[i] != -1) {
				ItemStaticInfoObject runeInfo = dbMgr.itemSettings[dinoInfo.runeID[i]];
				if (runeInfo.type == 120) {//戰士強力符文
					runeBuffValue += runeInfo.parameter;
				}
			}
		}
		soldierInfo.attackBuff += runeBuffValue;
		//rune hp buff
		runeBuffValue = 0;  
		for (int j = 0; j < dinoInfo.runeID.Count; j++) {
			if (dinoInfo.runeID[j] != -1) {
				ItemStaticInfoObject runeInfo = dbMgr.itemSettings[dinoInfo.runeID[j]];
				if (runeInfo.type == 130) {//戰士鮮血符文
					runeBuffValue += runeInfo.parameter;
				}
			}
		}
		soldierInfo.hpBuff += runeBuffValue;
		// The soul-level multiplier is applied after the rune bonuses, so it also scales them:
		// each level adds 5%, so level 10 gives ×1.5.
		soldierInfo.attackBuff *= (dinoInfo.soulLevel * 0.05f)+1;
		soldierInfo.hpBuff *= (dinoInfo.soulLevel * 0.05f)+1;
		//Blessing buff
		float blessing = TribalInfoObject.getBlessingParameter(dbMgr.tribeInfo, dbMgr, DatabaseManager.BlessingEffect.dinoAtk);
		soldierInfo.attackBuff *= blessing;
		soldierInfo.hpBuff *= blessing;
		return soldierInfo;
	}

	void Start () 
	{
		// Starting charm points. With the default cost of 10 no soldier is affordable until
		// getCharmPoint or a retreat refund adds more. init replaces those costs with database
		// values.
		soldierCharmPoint = 8;
		aimingSpot = Resources.Load<Transform> ("Soldier/SoliderAimingSpot");
		soldierAttacker = Resources.Load<Transform> ("Soldier/PVPSoldierAttack");
		summon = Resources.Load<Transform>("Soldier/summon");
		// Overwrites any inspector assignment with the components on this same GameObject.
		pvpHouseCreateManger = gameObject.GetComponent<PVPHouseCreateManger>();
		pvpDinoCreateManager = gameObject.GetComponent<PVPDinoCreateManager>();
	}
	void Update()
	{
		if(useUpdate){
			
		}
	}
	
	/// <summary>
	/// Resets soldiersNumber, but it only adds to soldierInfoDic. Calling it a second time would
	/// throw on the duplicate key 0 as soon as the tribe has any people. dBuff and tBuff are not
	/// read here.
	/// </summary>
	public void init(int soldierID_01, int soldierID_02, int dBuff, bool tBuff, TribalInfoObject tribalInfo, DinoDynamicInfoObject dinoInfo)
	{
		randomList = PVPGameManager.getRuntime().randomList;
		tribalInfoObject = tribalInfo;
		soldiersNumber = 0;
		for (int i = 0; i < tribalInfoObject.people.Count; i++) {
			SoldierInfo aSoldier = new SoldierInfo();
			aSoldier.peopleInfoObject = tribalInfoObject.people[i];
			soldierInfoDic.Add(i,aSoldier);
			soldierIDList.Add(i);
		}
		
		creatSoldierID_01 = soldierID_01;
		creatSoldierID_02 = soldierID_02;
		
		// A slot ID of -1 yields a cost of 0. canAffordSoldier still blocks that slot through its
		// own -1 check.
		creatSoldierCharmPoint_1 = getSoldierCharmPoint(soldierID_01);
		creatSoldierCharmPoint_2 = getSoldierCharmPoint(soldierID_02);
		
		if (soldierID_01 != -1) {
			// Prefab path uses the ID zero-padded by getNumberID, so ID 5 loads
			// "Soldier/Soldier_005".
			soldierPrefab_01 = Resources.Load<Transform> ("Soldier/Soldier_"+getNumberID(soldierID_01));
			// An inactive, shrunken copy of the prefab is instantiated and not stored. Soldiers
			// made later come from soldierPrefab_01, not from this copy.
			Transform peopleObject = Instantiate (soldierPrefab_01, new Vector3 (0, 0, 0), Quaternion.identity) as Transform;
			peopleObject.localScale = new Vector3(0.001f,0.001f,0);
			peopleObject.gameObject.SetActive(false);
			soldierInfo_01 = getSoldierInfoWithBonus(dinoInfo, 1);
		}
		
		if (soldierID_02 != -1) {
			soldierPrefab_02 = Resources.Load<Transform> ("Soldier/Soldier_"+getNumberID(soldierID_02));
			Transform peopleObject = Instantiate (soldierPrefab_02, new Vector3 (0, 0, 0), Quaternion.identity) as Transform;
			peopleObject.localScale = new Vector3(0,0,0);
			peopleObject.gameObject.SetActive(false);
			soldierInfo_02 = getSoldierInfoWithBonus(dinoInfo, 2);
		}

		//soldierHPIcon
		if (soldierHPIconCreater != null) {
			soldierHPIconCreater.soldierIDSet(soldierID_01, soldierID_02);
		}
		dinoDynamicInfo = dinoInfo;
		// GameObject.Find needs objects with these exact names in the scene, or .transform throws.
		// The melee marker is pushed 0.01 back in z.
		meleeSoldierHitShowObject = GameObject.Find("MeleeSoldierHitShow").transform;
		launcherSoldierHitShowObject = GameObject.Find("LauncherSoldierHitShow").transform;
		meleeSoldierHitShowObject.position = new Vector3(meleeSoldierHitShowObject.position.x,meleeSoldierHitShowObject.position.y,
		                                                 meleeSoldierHitShowObject.position.z - 0.01f);
	}
	
	/// <summary>
	/// Pads IDs below 100 to three digits: 7 becomes "007", 42 becomes "042", and 123 stays "123".
	/// </summary>
	string getNumberID(int id)
	{
		string _id;
		if (id < 10) {
			_id = "00" + id.ToString();
		} else if ( id < 100 ){
			_id = "0" + id.ToString();
		} else {
			_id = id.ToString();
		}
		return _id;
	}
	
	/// <summary>
	/// Per-frame tick, driven by an external frame counter instead of Unity's Update.
	/// </summary>
	public void onGamePlayUpDate(int frame)
	{
		if(useUpdate == false){
			framNumber = frame;
			PVPHouse  nextHousePVPHouse = null;
			// With no current target, the first house is tried, falling back to getNextHouse. A
			// house that is already dead is discarded, so the soldiers end up with no target
			// rather than a destroyed one.
			if(attackTargetPVPHouse == null){
				nextHousePVPHouse = pvpHouseCreateManger.getFirstHouse();
				//2
				if(nextHousePVPHouse == null){
					nextHousePVPHouse = pvpHouseCreateManger.getNextHouse();
				} else {
					if(nextHousePVPHouse.state == PVPHouse.DefenserState.dead){
						nextHousePVPHouse = pvpHouseCreateManger.getNextHouse();
					}
					if(nextHousePVPHouse != null){
						if(nextHousePVPHouse.state == PVPHouse.DefenserState.dead){
							nextHousePVPHouse = null;
						}
					}
				}
			} else {
				// A living target is kept. Only after it dies does the manager move on to the next
				// house.
				if (attackTargetPVPHouse.state == PVPHouse.DefenserState.dead)
				{
					nextHousePVPHouse = pvpHouseCreateManger.getNextHouse();
					//2
					if(nextHousePVPHouse != null){
						if(nextHousePVPHouse.state == PVPHouse.DefenserState.dead){
							nextHousePVPHouse = null;
						}
					}
				} else {
					nextHousePVPHouse = attackTargetPVPHouse;
				}
			}
			
			if (nextHousePVPHouse == null)
			{
				attackTargetPVPHouse = null;
				attackTarget = null;
			} 
			else
			{
				attackTargetPVPHouse = nextHousePVPHouse;
				attackTarget = nextHousePVPHouse.transform;
			}
			
			//set target
			if (attackTarget != null)
			{
				// Re-sent every frame while a target exists, which also reseeds each soldier's
				// offSetSeed from the current frame.
				setSoldiersAttackTarget();
			}
			
			//soldiersList
			for (int i = 0; i < soldiersList.Count; i++) {
				if (soldiersList[i] != null){
					// SendMessage calls the soldier's onGamePlayUpDate by name. The null check
					// skips soldiers whose Unity objects have been destroyed but not yet removed
					// from the list.
					soldiersList[i].SendMessage ("onGamePlayUpDate", frame);
				}
				
			}
			// Retreat mode ends once no soldier is left, so the target queries start returning
			// soldiers again.
			if (inRetreatType && soldiersList.Count == 0)
			{
				inRetreatType = false;
			}
		}
		
		//soldier01
		if(soldier01List.Count != 0){
			// The melee hit-text anchor follows the first type-1 soldier, 0.7 units above it. The
			// launcher anchor below sits 1.0 above the first type-2 soldier.
			float y = soldier01List[0].transform.position.y + 0.7f;
			float x = soldier01List[0].transform.position.x;
			
			meleeSoldierHitShowObject.position = new Vector3(x,y,meleeSoldierHitShowObject.position.z);
		}
		
		//soldier02
		if(soldier02List.Count != 0){
			float y = soldier02List[0].transform.position.y + 1.0f;
			float x = soldier02List[0].transform.position.x;
			
			launcherSoldierHitShowObject.position = new Vector3(x,y,launcherSoldierHitShowObject.position.z);
		}
	}
	
	// **************************LastAttack Version**************************
	
	//creat soldier
	/// <summary>
	///Creats the people.
	/// </summary>
	void createPeople(int soldierID, float moveCreatPoint = 0)
	{
		// Refused spawns leave the charm points, counters and lists untouched.
		if (checkSoliderToCreat(soldierID) == false) {
			return;
		}
		// soldiersNumber is incremented before the seed index below is computed, so the first
		// soldier of a frame uses index framNumber+1.
		soldiersNumber++;
		soldierCharmPointUsed(soldierID);
		
		Transform peopleObject = null;
		// Any ID other than 1 is built as the second type: prefab 2, soldier02List, cost 2 and
		// soldierInfo_02. allSoldierAttack relies on this when it passes 0.
		if (soldierID == 1) {
			peopleObject = Instantiate (soldierPrefab_01, new Vector3 (creatPoint.transform.position.x + moveCreatPoint, 0, 0), Quaternion.identity) as Transform;
		} else {
			peopleObject = Instantiate (soldierPrefab_02, new Vector3 (creatPoint.transform.position.x + moveCreatPoint, 0, 0), Quaternion.identity) as Transform;
		}
		
		// peopleID only ever increases, so names stay unique even after soldiers are destroyed.
		peopleObject.gameObject.name = "Soldier_"+peopleID.ToString();
		Soldier aSoldier = peopleObject.gameObject.AddComponent<Soldier>();
		soldiersList.Add(aSoldier);
		aSoldier.attackTarget = attackTarget;
		aSoldier._state = Soldier.AttackerState.action;
		aSoldier.creatPoint = creatPoint;
		aSoldier.soldierID = soldierID;
		aSoldier.summon = summon;
		if (soldierID == 1) {
			soldier01List.Add(aSoldier);
		} else {
			soldier02List.Add(aSoldier);
		}
		// The same handler covers both destroy and death. soldierDestroy unsubscribes all three
		// events so that it runs only once through this subscription.
		aSoldier.onDestroyDelegateList += soldierDestroy;
		aSoldier.onDeadDelegateList += soldierDestroy;
		aSoldier.onHitDelegateList += soldierHit;
		aSoldier.SoldierRetreatOverDelegate = new VoidDelegate(soldierRetreatOver);
		// Example: framNumber 30, soldiersNumber 3 and a 10-entry randomList give index 3.
		aSoldier.offSetSeed = randomList[(framNumber + soldiersNumber) % randomList.Count];
		aSoldier.damageController = peopleObject.gameObject.AddComponent<DamageController>();
		if (soldierID == 1) {
			// creatrSoldier must run before the role check below, because it is what sets _soldier
			// to melee or launcher.
			creatrSoldier(soldierID, peopleObject, aSoldier);
		} else {
			creatrSoldier(soldierID, peopleObject, aSoldier);
		}
		
		if ( aSoldier._soldier == Soldier.SoldierState.melee) {
			meleeSoldiersList.Add(aSoldier);
		} else {
			launcherSoldiersList.Add(aSoldier);
		}
		// This HPController is the one creatrSoldier added with the maximum HP. setCurrentHP(1.0f)
		// starts the soldier at full health.
		HPController peopleHPControler = peopleObject.gameObject.GetComponent<HPController> ();
		peopleHPControler.setCurrentHP (1.0f);
		aSoldier.hpController = peopleHPControler;
		MoveController_Soldier peopleMoveControler = peopleObject.gameObject.AddComponent<MoveController_Soldier> ();
		peopleMoveControler.moveSpeedMax = 2.5f; 
		peopleObject.gameObject.AddComponent<AnimationC_Buff> ();
		// Restores full scale; the prefab copy made in init was shrunk.
		peopleObject.localScale = new Vector3 (1f, 1f, 1f);
		Transform _aimingSpot = Instantiate (aimingSpot) as Transform;
		Transform _soldierAttacker = Instantiate (soldierAttacker) as Transform;
		_aimingSpot.parent = peopleObject;
		_aimingSpot.localPosition = new Vector3 (0, 0, 0);
		_soldierAttacker.parent = peopleObject;
		_soldierAttacker.localPosition = new Vector3 (0, 0, 0);
		// The parent layer depends on the role, so melee and launcher soldiers are grouped under
		// separate scene objects.
		if ( aSoldier._soldier == Soldier.SoldierState.melee){
			peopleObject.parent = GameObject.Find("MeleeSoldierLayer").transform;
		} else {
			peopleObject.parent = GameObject.Find("LauncherSoldierLayer").transform;
		}
		// A random value of 200 lowers the soldier by 0.1. The z of -(0.05 × peopleID) gives each
		// soldier its own depth, in creation order.
		float randomMove = randomList[(framNumber+soldiersNumber)%randomList.Count] * 0.0005f;
		peopleObject.localPosition = new Vector3 (peopleObject.localPosition.x, peopleObject.localPosition.y - randomMove, -(0.05f * peopleID));
		//setHPIcon
		if (soldierHPIconCreater != null) {
			SoldierHPIcon aIcon;
			if (soldierID == 1) {
				// Icons are built from the database soldier IDs given to init, not from the slot
				// numbers 1 and 2.
				aIcon = soldierHPIconCreater.cereatSoldierIcon(creatSoldierID_01, 1f);
			} else {
				aIcon = soldierHPIconCreater.cereatSoldierIcon(creatSoldierID_02, 1f);
			}
			aSoldier.soldierHPIcon = aIcon;
		}

		
		peopleID++;
	}
	
	/// <summary>
	/// Checks the people to creat.
	/// </summary>
	/// <returns><c>true</c>, if people to creat was checked, <c>false</c> otherwise.</returns>
	public bool checkSoliderToCreat(int soldierID) {
		// When isPvP equals 5, spawning skips both the dino-state check and the cost check, so
		// charm points can go negative.
		if (dbManager.pvpSetInfoObject.isPvP == 5) {
			return true;
		}
		// No soldiers are summoned once the dino is dead or the battle is won or lost.
		if (pvpDinoCreateManager.pvpDino.state == PVPDino.AttackerState.dead
		    || pvpDinoCreateManager.pvpDino.state == PVPDino.AttackerState.victory
		    || pvpDinoCreateManager.pvpDino.state == PVPDino.AttackerState.fail) {
			return false;
		}
		return canAffordSoldier(soldierID);
	}
	
	private void soldierCharmPointUsed(int soldierID) {
		if (soldierID == 1) {
			soldierCharmPoint -= creatSoldierCharmPoint_1;
		} else {
			soldierCharmPoint -= creatSoldierCharmPoint_2;
		}
	}
	
	/// <summary>
	/// A soldier that finishes its retreat refunds half its cost, using integer division: a cost of
	/// 15 refunds 7.
	/// </summary>
	public void soldierRetreatOver(GameObject _object) {
		if (_object.GetComponent<Soldier>().soldierID == 1) {
			soldierCharmPoint += creatSoldierCharmPoint_1/2;
		} else {
			soldierCharmPoint += creatSoldierCharmPoint_2/2;
		}
	}
	
	public void soldierDestroy(GameObject soldierGameObject)
	{
		soldiersNumber--;
		Soldier aSoldier = soldierGameObject.GetComponent<Soldier>();
		// Ghost fire positions are passed on only when a SaveGamePlay component sits on this
		// object. DontRequireReceiver keeps SendMessage from logging when no method named
		// ghostFiePostionMake exists.
		if(aSoldier.ghostFirePostion != 0 && GetComponent<SaveGamePlay>() != null){
			SendMessage("ghostFiePostionMake", aSoldier.ghostFirePostion, SendMessageOptions.DontRequireReceiver);
		}
		//deligateSetting
		aSoldier.onDestroyDelegateList -= soldierDestroy;
		aSoldier.onDeadDelegateList -= soldierDestroy;
		aSoldier.onHitDelegateList -= soldierHit;
		aSoldier.SoldierRetreatOverDelegate = null;
		// The soldier is removed from all five lists. List.Remove does nothing for lists that do
		// not hold it.
		soldiersList.Remove(aSoldier);
		soldier01List.Remove(aSoldier);
		soldier02List.Remove(aSoldier);
		launcherSoldiersList.Remove(aSoldier);
		meleeSoldiersList.Remove(aSoldier);
	}
	
	//Show
	public void soldierHit(GameObject _object) 
	{
		_sHit += " F:" + framNumber.ToString() + " SNo:" + _object.name + "||";
	}
	
	//使用者攻擊集體宣告
	//set attackTarget
	void setSoldiersAttackTarget()
	{
		for (int i = 0; i < soldiersList.Count; i++)
		{
			// The seed uses the soldier's list index, so soldiers get different offsets within the
			// same frame.
			soldiersList[i].offSetSeed = randomList[(framNumber + i) % randomList.Count];
			soldiersList[i].setAttackTarget(attackTarget);
		}
	}
	
	//remove attackTarget
	public void setSoldierRetreat()
	{
		if (soldiersList.Count > 0)
		{
			for (int i = 0; i < soldiersList.Count; i++)
			{
				// inRetreatType is set only when at least one soldier exists. With an empty list
				// the queries keep working normally.
				soldiersList[i].setRetreat();
			}
			inRetreatType = true;
		}
	}
	
	//setVictory
	public void setSoldiersVoctory()
	{
		for (int i = 0; i < soldiersList.Count; i++)
		{
			soldiersList[i].setVictory();
		}
		if (soldierHPIconCreater != null) {
			soldierHPIconCreater.gameObject.SetActive(false);
		}
	}
	//setFail
	public void setSoldiersFail()
	{
		// The loop runs over a copy, so it stays valid even if setFail triggers soldierDestroy and
		// entries are removed from soldiersList.
		List<Soldier> soldierList = new List<Soldier>();
		soldierList.AddRange(soldiersList);
		for (int i = 0; i < soldierList.Count; i++)
		{
			soldierList[i].setFail();
		}
		if (soldierHPIconCreater != null) {
			soldierHPIconCreater.gameObject.SetActive(false);
		}
	}
	
	public void soldierAttack(int i)
	{
		createPeople(i);
	}
	
	public void allSoldierAttack() {
		// Does nothing while no soldier has been created and survived. Otherwise it spends all
		// remaining charm points on soldiers.
		if (soldiersNumber == 0) {
			return;
		}
		lastAttack = true;
		// Each createPeople call subtracts a cost, so the loop ends once neither slot can be
		// afforded, except when isPvP is 5 and the cost values are not positive.
		while ((checkSoliderToCreat(1) == true && canAffordSoldier(1)) || (checkSoliderToCreat(2) == true && canAffordSoldier(2))) {
			int soldierType = 0;
			if (creatSoldierID_01 != -1 && creatSoldierID_02 != -1) {
				// With both slots configured, value % 2 yields 0 or 1, and 0 is handled everywhere
				// as the second type.
				soldierType = randomList[(soldiersNumber) % randomList.Count] % 2;
			} else if (creatSoldierID_01 == -1) {
				soldierType = 2;
			} else if (creatSoldierID_02 == -1) {
				soldierType = 1;
			}
			// If the randomly chosen type cannot be afforded, the other type is spawned instead.
			// The loop condition guarantees that at least one of the two is possible.
			if (checkSoliderToCreat(soldierType) == false || canAffordSoldier(soldierType) == false) {
				soldierType = (soldierType == 1) ? 2 : 1;
			}
			// Spawn offset is (value % 11) × 0.2, so soldiers spread from 0 to 2.0 units past
			// creatPoint.
			createPeople(soldierType, randomList[(soldiersNumber) % randomList.Count] % 11 * 0.2f);
		}
		// Every soldier on the field, including ones made earlier, gets an attack-speed buff of
		// 1.5 and a damage-increase buff of 1. Each buff is registered with its DamageController.
		if (lastAttack == true) {
			inRetreatType = false;
		 	for (int i = 0; i < soldiersList.Count; i++){
				Soldier aSoldier = soldiersList[i];
				DamageSender attackSpeedBuff = aSoldier.gameObject.AddComponent<DamageS_AddAttackSpeedBuff>();
				attackSpeedBuff.damageSetting(1.5f);
				aSoldier.gameObject.GetComponent<DamageController>().addDamage(attackSpeedBuff);
				
				DamageSender damageIncreaseBuff = aSoldier.gameObject.AddComponent<DamageS_DamageIncreaseBuff>();
				damageIncreaseBuff.damageSetting(1f);
				aSoldier.gameObject.GetComponent<DamageController>().addDamage(damageIncreaseBuff);
			}
		}
	}
	/// <summary>
	/// Any ID other than 1 checks slot 2. A slot set to -1 is never affordable.
	/// </summary>
	private bool canAffordSoldier(int soldierID) {
		if (soldierID == 1) {
			return creatSoldierID_01 != -1 && soldierCharmPoint >= creatSoldierCharmPoint_1;
		}
		return creatSoldierID_02 != -1 && soldierCharmPoint >= creatSoldierCharmPoint_2;
	}
	
	public int getTotalSoldiersNumber() {
		// Adds the counter and the list size, so each live soldier is counted twice.
		// getPrepareSoldiersNumber returns the counter alone.
		return soldiersNumber + soldiersList.Count;
	}
	
	public int getPrepareSoldiersNumber() {
		return soldiersNumber;
	}
	
	public int getSoldier01Number() {
		return soldier01List.Count;
	}
	
	public int getSoldier02Number() {
		return soldier02List.Count;
	}
	
	void creatrSoldier(int soldierTypeID, Transform p, Soldier _soldier){
		// Slot 1 takes soldierInfo_01 and every other ID takes soldierInfo_02. A null entry leaves
		// the soldier's role at its default and adds no HPController.
		SoldierInfoObject rSoldier = (soldierTypeID == 1) ? soldierInfo_01 : soldierInfo_02;
		if (rSoldier == null){
			return;
		}
		SoldierInfo soldierInfo = new SoldierInfo(); 
		soldierInfo.soldierTypeID = rSoldier.type;
		_soldier.soldierInfo = soldierInfo;
		// An attackType of 1 makes the soldier melee; every other value makes it a launcher.
		_soldier._soldier = (rSoldier.attackType == 1) ? Soldier.SoldierState.melee : Soldier.SoldierState.launcher;
		
		//旗子
		_soldier.damageController.counteractShowTraget = _soldier.gameObject;
		// When counteractShow is off, the damage controller gets no float-text controller. Only
		// the target object above is assigned.
		if (counteractShow) {
			if (soldierTypeID == 1) {
				_soldier.damageController.counteractShow = meleeSoldierHitShowObject.GetComponent<CreatHitFloatTextController>();
			} else {
				_soldier.damageController.counteractShow = launcherSoldierHitShowObject.GetComponent<CreatHitFloatTextController>();
			}
		}
		_soldier.atk = rSoldier.attackBuff;
		// The maximum HP is truncated to an int, so 15.84 becomes 15.
		p.gameObject.AddComponent<HPController> ().setMaxHP ((int)rSoldier.hpBuff);
		_soldier.soldierSkillBuff = rSoldier.parameters;
		//passiveAbility
		//runRaid
		if (rSoldier.type == 14) {//突襲戰士天賦
			// Soldier type 14 gets a raid buff of 0.005, and type 15 gets four abilities at full
			// value (1). setPassiveAbility keeps the larger value if the dino's own bonuses below
			// repeat one of them.
			setPassiveAbility(DatabaseManager.ItemType.runeOfRaid, _soldier.transform, 0.005f);
		}
		//specall boss
		if (rSoldier.type == 15) {//熊女戰士 v2.5新曾
			setPassiveAbility(DatabaseManager.ItemType.runeOfFire, _soldier.transform, 1);
			setPassiveAbility(DatabaseManager.ItemType.runeOfArrow, _soldier.transform, 1);
			setPassiveAbility(DatabaseManager.ItemType.runeOfWood, _soldier.transform, 1);
			setPassiveAbility(DatabaseManager.ItemType.runeOfPoisonFog, _soldier.transform, 1);
		}
		//dino orignalData rune
		//Fire
		if (dbManager.dinoSettings[dinoDynamicInfo.staticDataID].passiveAbilityID == 1) {
			setPassiveAbility(DatabaseManager.ItemType.runeOfFire, _soldier.transform);
		} else {
			float buffSet = getRuneBuff(dinoDynamicInfo.runeID, 140); 
			if (buffSet != 0) {
				setPassiveAbility(DatabaseManager.ItemType.runeOfFire, _soldier.transform, buffSet);
			}
		}
		//Freeze
		if (dbManager.dinoSettings[dinoDynamicInfo.staticDataID].passiveAbilityID == 4) {
			setPassiveAbility(DatabaseManager.ItemType.runeOfCold, _soldier.transform);
		} else {
			float buffSet = getRuneBuff(dinoDynamicInfo.runeID, 170); 
			if (buffSet != 0) {
				setPassiveAbility(DatabaseManager.ItemType.runeOfCold, _soldier.transform, buffSet);
			}
		}
		
		//Stun
		if (dbManager.dinoSettings[dinoDynamicInfo.staticDataID].passiveAbilityID == 6) {
			setPassiveAbility(DatabaseManager.ItemType.runeOfStun, _soldier.transform);
		} else {
			float buffSet = getRuneBuff(dinoDynamicInfo.runeID, 190); 
			if (buffSet != 0) {
				setPassiveAbility(DatabaseManager.ItemType.runeOfStun, _soldier.transform, buffSet);
			}
		}
		
		//Repel
		if (dbManager.dinoSettings[dinoDynamicInfo.staticDataID].passiveAbilityID == 7) {
			setPassiveAbility(DatabaseManager.ItemType.runeOfRepel, _soldier.transform);
		} else {
			float buffSet = getRuneBuff(dinoDynamicInfo.runeID, 200); 
			if (buffSet != 0) {
				setPassiveAbility(DatabaseManager.ItemType.runeOfRepel, _soldier.transform, buffSet);
			}
		}
		
		//Wood
		if (dbManager.dinoSettings[dinoDynamicInfo.staticDataID].passiveAbilityID == 8) {
			setPassiveAbility(DatabaseManager.ItemType.runeOfWood, _soldier.transform);
		} else {
			float buffSet = getRuneBuff(dinoDynamicInfo.runeID, 210); 
			if (buffSet != 0) {
				setPassiveAbility(DatabaseManager.ItemType.runeOfWood, _soldier.transform, buffSet);
			}
		}
		
		//Gravel
		if (dbManager.dinoSettings[dinoDynamicInfo.staticDataID].passiveAbilityID == 9) {
			setPassiveAbility(DatabaseManager.ItemType.runeOfGeavel, _soldier.transform);
		} else {
			float buffSet = getRuneBuff(dinoDynamicInfo.runeID, 220); 
			if (buffSet != 0) {
				setPassiveAbility(DatabaseManager.ItemType.runeOfGeavel, _soldier.transform, buffSet);
			}
		}
		
		//Glue
		if (dbManager.dinoSettings[dinoDynamicInfo.staticDataID].passiveAbilityID == 10) {
			setPassiveAbility(DatabaseManager.ItemType.runeOfGlue, _soldier.transform);
		} else {
			float buffSet = getRuneBuff(dinoDynamicInfo.runeID, 230); 
			if (buffSet != 0) {
				setPassiveAbility(DatabaseManager.ItemType.runeOfGlue, _soldier.transform, buffSet);
			}
		}
		
		//Arrow
		if (dbManager.dinoSettings[dinoDynamicInfo.staticDataID].passiveAbilityID == 11) {
			setPassiveAbility(DatabaseManager.ItemType.runeOfArrow, _soldier.transform);
		} else {
			float buffSet = getRuneBuff(dinoDynamicInfo.runeID, 240); 
			if (buffSet != 0) {
				setPassiveAbility(DatabaseManager.ItemType.runeOfArrow, _soldier.transform, buffSet);
			}
		}
		
		//Curse
		if (dbManager.dinoSettings[dinoDynamicInfo.staticDataID].passiveAbilityID == 12) {
			setPassiveAbility(DatabaseManager.ItemType.runeOfCurse, _soldier.transform);
		} else {
			float buffSet = getRuneBuff(dinoDynamicInfo.runeID, 250); 
			if (buffSet != 0) {
				setPassiveAbility(DatabaseManager.ItemType.runeOfCurse, _soldier.transform, buffSet);
			}
		}
		
		//Poison
		if (dbManager.dinoSettings[dinoDynamicInfo.staticDataID].passiveAbilityID == 13) {
			setPassiveAbility(DatabaseManager.ItemType.runeOfPoisonFog, _soldier.transform);
		} else {
			float buffSet = getRuneBuff(dinoDynamicInfo.runeID, 260); 
			if (buffSet != 0) {
				setPassiveAbility(DatabaseManager.ItemType.runeOfPoisonFog, _soldier.transform, buffSet);
			}
		}
		
		
		_soldier.soldierInfo.soldierTypeID = rSoldier.type;
	}
	
	/// <summary>
	/// Sums the parameter of every rune equal to runeType, skipping empty -1 slots. For example,
	/// two type-140 runes with parameters 0.1 and 0.15 return 0.25.
	/// </summary>
	float getRuneBuff(List<int> runes, int runeType) {
		float value = 0;
		for (int i = 0; i < runes.Count; i++) {
			if (runes[i] != -1) {
				ItemStaticInfoObject runeInfo = dbManager.itemSettings[runes[i]];
				if (runeType == runeInfo.type) {
					value += runeInfo.parameter;
				}
			}
		}
		return value;
	}
	/// <summary>
	/// Adds at most one component per ability type to a soldier. A first call adds the component,
	/// sets its value and registers it with the DamageController. Later calls only raise the value:
	/// an existing 0.3 becomes 1 when called with 1, but stays 0.3 when called with 0.2.
	/// </summary>
	void setPassiveAbility(DatabaseManager.ItemType abilityTyp, Transform soldierP, float defencePercent = 1)
	{
		DamageController dController = soldierP.GetComponent<DamageController>();
		DamageSender dSender = null;
		DamageSender dSenderNow = null;
		//oldValue
		float oldValue = 0;
		switch (abilityTyp) {
		case DatabaseManager.ItemType.runeOfFire:
			dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefenceFirePercent>();
			if (dSenderNow == null) {
				dSender = soldierP.gameObject.AddComponent<DamageS_DefenceFirePercent>();
			} else {
				oldValue = dSenderNow.checkDefenceAttackPercent();
			}
			break;
		case DatabaseManager.ItemType.runeOfRock:
			dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefenceRockPercent>();
			if (dSenderNow == null) {
				dSender = soldierP.gameObject.gameObject.AddComponent<DamageS_DefenceRockPercent>();
			} else {
				oldValue = dSenderNow.checkDefenceAttackPercent();
			}
			break;
		case DatabaseManager.ItemType.runeOfPoison:
			dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefencePoisonPercent>();
			if (dSenderNow == null) {
				dSender = soldierP.gameObject.AddComponent<DamageS_DefencePoisonPercent>();
			} else {
				oldValue = dSenderNow.checkDefenceAttackPercent();
			}
			break;
		case DatabaseManager.ItemType.runeOfCold:
			dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefenceFreeze>();
			if (dSenderNow == null) {
				dSender = soldierP.gameObject.AddComponent<DamageS_DefenceFreeze>();
			} else {
				oldValue = dSenderNow.checkDefenceAttackPercent();
			}
			break;
			
		case DatabaseManager.ItemType.runeOfRaid:
			dSenderNow = soldierP.gameObject.GetComponent<DamageS_RobberBuff>();
			if (dSenderNow == null) {
				dSender = soldierP.gameObject.AddComponent<DamageS_RobberBuff>();
			} else {
				// The raid buff compares against its coin value rather than a defence percent.
				oldValue = dSenderNow.getRobberCoin();
			}
			break;
		case DatabaseManager.ItemType.runeOfStun:
			dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefenceConcussiveShot>();
			if (dSenderNow == null) {
				dSender = soldierP.gameObject.AddComponent<DamageS_DefenceConcussiveShot>();
			} else {
				oldValue = dSenderNow.checkDefenceAttackPercent();
			}
			break;
		case DatabaseManager.ItemType.runeOfRepel:
			dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefenceShock>();
			if (dSenderNow == null) {
				dSender = soldierP.gameObject.AddComponent<DamageS_DefenceShock>();
			} else {
				oldValue = dSenderNow.checkDefenceAttackPercent();
			}
			break;
		case DatabaseManager.ItemType.runeOfWood:
			dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefenceBarrelPercent>();
			if (dSenderNow == null) {
				dSender = soldierP.gameObject.AddComponent<DamageS_DefenceBarrelPercent>();
			} else {
				oldValue = dSenderNow.checkDefenceAttackPercent();
			}
			break;
		case DatabaseManager.ItemType.runeOfGeavel:
			dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefenceGravelPercent>();
			if (dSenderNow == null) {
				dSender = soldierP.gameObject.AddComponent<DamageS_DefenceGravelPercent>();
			} else {
				oldValue = dSenderNow.checkDefenceAttackPercent();
			}
			break;
		case DatabaseManager.ItemType.runeOfGlue:
			dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefenceMucus>();
			if (dSenderNow == null) {
				dSender = soldierP.gameObject.AddComponent<DamageS_DefenceMucus>();
			} else {
				oldValue = dSenderNow.checkDefenceAttackPercent();
			}
			break;
		case DatabaseManager.ItemType.runeOfArrow:
			dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefenceTenArrowsShotPercent>();
			if (dSenderNow == null) {
				dSender = soldierP.gameObject.AddComponent<DamageS_DefenceTenArrowsShotPercent>();
			} else {
				oldValue = dSenderNow.checkDefenceAttackPercent();
			}
			break;
		case DatabaseManager.ItemType.runeOfCurse:
			dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefenceCurse>();
			if (dSenderNow == null) {
				dSender = soldierP.gameObject.AddComponent<DamageS_DefenceCurse>();
			} else {
				oldValue = dSenderNow.checkDefenceAttackPercent();
			}
			break;
		case DatabaseManager.ItemType.runeOfPoisonFog:
			// A value of exactly 1 selects DamageS_DefencePoison, and any other value selects the
			// percent variant. Both can end up on the same soldier. An existing DefencePoison
			// counts as 1, so it is never reconfigured.
			if (defencePercent == 1) {//天賦技能
				dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefencePoison>();
				if (dSenderNow == null) {
					dSender = soldierP.gameObject.AddComponent<DamageS_DefencePoison>();
				} else {
					oldValue = 1;
				}
			} else {
				dSenderNow = soldierP.gameObject.GetComponent<DamageS_DefencePoisonPercent>();
				if (dSenderNow == null) {
					dSender = soldierP.gameObject.AddComponent<DamageS_DefencePoisonPercent>();
				} else {
					oldValue = dSenderNow.checkDefenceAttackPercent();
				}
			}
			break;
		}
		
		
		// A newly added sender is configured and registered. An existing one is only updated in
		// place and is not registered a second time.
		if (dSender != null) {
			dSender.damageSetting(defencePercent);
			dController.addDamage(dSender);
		} else if (oldValue < defencePercent) {
			dSenderNow.damageSetting(defencePercent);
		}
	}
	
	/// <summary>
	/// Gets the one soldier.
	/// </summary>
	/// <returns>The one soldier.</returns>
	public Soldier getOneSoldier()
	{
		// Returns null during retreat or when no soldiers exist. Otherwise it prefers a melee
		// soldier: a random value of 17 with 3 melee soldiers picks index 2.
		if (inRetreatType)
		{
			return null;
		}
		if (soldiersList.Count == 0)
		{
			_s += " F:" + framNumber.ToString() + " ,C:" + soldiersList.Count.ToString() + "||";
			return null;
		}
		
		Soldier aSoldier = null;
		int randomSoldier = randomList[(framNumber+soldiersNumber)%randomList.Count];
		if (meleeSoldiersList.Count != 0) {
			int i = randomSoldier % meleeSoldiersList.Count;
			aSoldier = meleeSoldiersList[i];
		} else {
			int i = randomSoldier % soldiersList.Count;
			aSoldier = soldiersList[i];
		}
		
		return aSoldier;
	}

	/// <summary>
	/// Gets the one random.
	/// </summary>
	/// <returns>The one random.</returns>
	public Soldier getOneRandomSoldier()
	{
		if (inRetreatType)
		{
			return null;
		}
		if (soldiersList.Count == 0)
		{
			_s += " F:" + framNumber.ToString() + " ,C:" + soldiersList.Count.ToString() + "||";
			return null;
		}
		
		Soldier aSoldier = null;
		// Same index scheme as getOneSoldier, but it draws from every soldier regardless of role.
		// Both pickers return the same soldier when no melee soldier exists.
		int randomSoldier = randomList[(framNumber+soldiersNumber)%randomList.Count];
		int i = randomSoldier % soldiersList.Count;
		aSoldier = soldiersList[i];
		
		return aSoldier;
	}

	/// <summary>
	/// 有引發攻擊者爭奪|
	/// </summary>
	/// <returns>The all soldiers.</returns>
	public List<Soldier> getAllSoldier()
	{
		if (inRetreatType)
		{
			return new List<Soldier>();
		}
		// Returns the live list itself rather than a copy. During retreat it returns a fresh empty
		// list.
		return soldiersList;
	}
	
	/// <summary>
	/// Gets all solider of state.
	/// </summary>
	/// <returns>The all solider of state.</returns>
	/// <param name="_state">State.</param>
	public List<Soldier> getAllSoldiersOfState(Soldier.SoldierState _state)
	{
		if (inRetreatType)
		{
			return new List<Soldier>();
		}
		// Builds a new list of the soldiers whose role matches _state. During retreat it returns
		// an empty list.
		List<Soldier> aList= new List<Soldier>();
		for (int i = 0; i < soldiersList.Count; i++)
		{
			if (soldiersList[i]._soldier == _state)
			{
				aList.Add(soldiersList[i]);
			}
		}
		return aList;
	}
	
	/// <summary>
	/// Gets the one hp lower soldier.
	/// </summary>
	/// <returns>The one hp lower soldier.</returns>
	public Soldier getOneHpLowerSoldier() {
		// Takes the lowest-HP melee soldier, unless that soldier's HP equals 1 and a launcher
		// exists, in which case it takes the lowest-HP launcher. It returns null when there are no
		// soldiers or during retreat, because the role queries then return empty lists.
		Soldier result = null;
		if (soldiersList.Count != 0)
		{
			List<Soldier> aList= new List<Soldier>();
			aList.AddRange(getAllSoldiersOfState(Soldier.SoldierState.melee));
			List<Soldier> bList= new List<Soldier>();
			bList.AddRange(getAllSoldiersOfState(Soldier.SoldierState.launcher));
			
			aList.Sort(delegate(Soldier x, Soldier y) {
				return x.hpController.HP.CompareTo(y.hpController.HP);
			});
			bList.Sort(delegate(Soldier x, Soldier y) {
				return x.hpController.HP.CompareTo(y.hpController.HP);
			});
			
			if (aList.Count > 0)
			{
				result = aList[0];
				if (result.hpController.HP == 1 && bList.Count > 0) {
					result = bList[0];
				}
			} 
			else if (bList.Count > 0) {
				result = bList[0];
			}
		}
		
		return result;
	}
	
	Transform summon;

	/// <summary>
	/// Gets the charm point.
	/// </summary>
	/// <param name="point">Point.</param>
	public void getCharmPoint(int point = 2)
	{
		// Adds charm points with no upper limit. Callers that pass no argument add 2.
		soldierCharmPoint += point;
	}

	/// <summary>
	/// Determines whether this instance can create soldier.
	/// </summary>
	/// <returns><c>true</c> if this instance can create soldier; otherwise, <c>false</c>.</returns>
	public bool canCreateSoldier()
	{
		// Returns false only when neither slot's cost can be met and no soldier is on the field.
		// Any live soldier makes it return true.
		if (soldierCharmPoint < creatSoldierCharmPoint_1 && soldierCharmPoint < creatSoldierCharmPoint_2 && soldiersList.Count == 0)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// A slot of -1 costs 0. Any other ID reads its cost from dbManager.soldierSettings, so
	/// dbManager must be assigned before init runs.
	/// </summary>
	int getSoldierCharmPoint(int soldierID) {
		if (soldierID == -1) {
			return 0;
		}
		SoldierInfoObject soldierInfo = dbManager.soldierSettings[soldierID];
		return soldierInfo.cost;
	}
}
