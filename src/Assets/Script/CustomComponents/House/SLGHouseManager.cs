/*
 * Wraps the tribe's houses in SLGHouse overlays and carries out the game rules that change them:
 * moving residents, upgrading, building, speeding up construction and answering upgrade queries.
 * initialize wraps every existing house. Evo workshops and watchtowers get no overlay and are only
 * remembered. Each house position also gets one hidden glow object. Operations change local state
 * (coin, soul gems, levels, profit fields) at once and start server-update coroutines without
 * waiting for them, except speedUpBuilding, which waits. Profit is banked through
 * SLGHouse.changeProfitSpeed before any change to residents or level, because profit is computed
 * from elapsed time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SLGHouseManager : MonoBehaviour
{
	/// <summary>
	/// Horizontal offset of each glow from its house position.
	/// </summary>
	private const float glowOffset = -0.7f;

	private DatabaseManager dbManager;
	private TribalManager tribalManager;
	private PeopleManager peopleManager;
	private SLGpeopleManager slgPeopleManager;
	private HouseManager houseManager;
	private EvoWorkshop evoWorkshop ;
	private Watchtower watchtower;	
	
	public List<SLGHouse> slgHouses = new List<SLGHouse>();
	/// <summary>
	/// Keyed by house position ID. A house rebuilt at the same position reuses its glow instead of
	/// creating another.
	/// </summary>
	public Dictionary<int, Transform> glows = new Dictionary<int, Transform>();
		
	public void initialize (TribalManager tribalManager)
	{
		dbManager = DatabaseManager.getRuntime();
		this.tribalManager = tribalManager;
		peopleManager = tribalManager.peopleManager;
		slgPeopleManager = tribalManager.GetComponent<SLGpeopleManager>();
		houseManager = tribalManager.houseManager;

		foreach (House house in tribalManager.houseManager.houses)
		{
			appendSLGHouse(house);
		}
	}

	public void appendSLGHouse (House h)
	{
		if (h.type == (int)DatabaseManager.HouseType.evoWorkshop)
		{
			evoWorkshop = h as EvoWorkshop;
			return;
		}
		if (h.type == (int)DatabaseManager.HouseType.watchtower)
		{
			watchtower= h as Watchtower;
			return;
		}
		// Each overlay is a fresh prefab instance placed on the house; SLGHouse.initialize then
		// parents it under the house.
		Transform slgHouseObb = Instantiate(Resources.Load<Transform>("Houses/SLGHouseItem/SLGHouse"), h.transform.position, h.transform.rotation) as Transform;
		SLGHouse slgHouse = slgHouseObb.GetComponent<SLGHouse>();
		slgHouse.initialize(h);
		slgHouses.Add(slgHouse);

		if (!glows.ContainsKey(h.positionID))
		{
			Transform glowOrigObb = Resources.Load<Transform>("Houses/SLGHouseItem/HouseGlow");
			// The glow sits 0.1 behind and glowOffset to the side of the position, under the house
			// layer, and starts hidden until turnOnGlow.
			Transform glowObb = Instantiate(glowOrigObb, houseManager.getPosition(h.positionID) + Vector3.forward * 0.1f + Vector3.right * glowOffset, Quaternion.identity) as Transform;
			glowObb.parent = houseManager.houseLayer;
			glows.Add(h.positionID, glowObb);
			glows[h.positionID].GetComponent<Renderer>().enabled = false;
		}
	}
	
	public void destroy ()
	{	foreach (KeyValuePair<int, Transform> entry in glows) {
			Destroy(entry.Value.gameObject);
		}
		foreach (SLGHouse slgHouse in slgHouses) {
			Destroy(slgHouse.gameObject);
		}
		
		Destroy(this);
	}

	public bool movePeople (PeopleInfoObject people, House targetHouse)
	{
		// Either end may be null: a null origin means the person had no house, and a null target
		// means the person is deleted.
		House oriHouse = houseManager.getHouseByPeople(people.id);
		
		// Moving a person into the house they are already in changes nothing.
		if (targetHouse != null && oriHouse != null && targetHouse.id == oriHouse.id)
		{
			return true;
		}

		if (oriHouse != null)
		{
			// Overlays are found by Unity's "(Clone)" instance name. Profit is banked before the
			// resident leaves, so past time keeps the old resident count.
			oriHouse.transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>().changeProfitSpeed();
			removePeopleFromHouse(people, oriHouse);
		}
		
		if (targetHouse != null)
		{
			targetHouse.transform.Find("SLGHouse(Clone)").GetComponent<SLGHouse>().changeProfitSpeed();
			targetHouse.peopleInHouse.Add(people.id);
		}
		else
		{
			StartCoroutine(DBCpeopleDelExt.peopleDel(dbManager, people));
			slgPeopleManager.removePeople(people.id);
		}
		
		// The server change-house call is sent only for house-to-house moves; deletions use
		// peopleDel above.
		if (targetHouse != null && oriHouse != null)
		{
			StartCoroutine(DBCpeopleChangeHouseExt.peopleChangeHouse(dbManager, people, targetHouse.id));
		}
		
		return true;
	}

	private void removePeopleFromHouse(PeopleInfoObject people, House targetHouse)
	{
		// An attack skill stays with the house while any other resident still has it. When the
		// leaving person is its only holder, every slot for that skill becomes -1, keeping the
		// list length: [3,5,3] becomes [5,-1,-1].
		int ability = people.attackSkill_ID;
		int countAbility = 0;
		foreach (int peopleID in targetHouse.peopleInHouse)
		{
			if (peopleManager.people[peopleID].attackSkill_ID == ability)
			{
				countAbility += 1;
			}
		}
		if (countAbility == 1)
		{
			int removeCount = targetHouse.attackSkills.RemoveAll(item => item == ability);
			for (int i = 0; i < removeCount; i++)
			{
				targetHouse.attackSkills.Add(-1);
			}
		}
		
		targetHouse.peopleInHouse.Remove(people.id);
	}


	public House updateHouseAppearance (SLGHouse targetHouse)
	{
		// The house manager returns a replacement House, or null when no new appearance is made;
		// the old overlay leaves the list and the new house is wrapped.
		House newHouse = houseManager.updateHouseAppearance(targetHouse.house);
		
		if (newHouse == null)
		{
			return null;
		}
		slgHouses.Remove(targetHouse);
		appendSLGHouse(newHouse);
		return newHouse;
	}

	public House upgradeHouse (SLGHouse targetHouse, int resourceType)
	{
		DatabaseManager.HouseType houseType = (DatabaseManager.HouseType)targetHouse.house.type;

		// Towers and walls change their picture on upgrade and are rebuilt through
		// updateHouseAppearance. Other types bank profit first, because level can change their
		// rate.
		if (houseType == DatabaseManager.HouseType.arrowTower ||
			houseType == DatabaseManager.HouseType.eggTower ||
			houseType == DatabaseManager.HouseType.wall)
		{
			targetHouse.house.photoID += 1;
		}
		else
		{
			targetHouse.changeProfitSpeed();
		}

		targetHouse.house.level += 1;
		// Resource type 1 pays in coin; any other value pays the soul-gem equivalent from
		// getSoulgemCost.
		if (resourceType == 1)
		{
			dbManager.tribeInfo.coin -= targetHouse.house.upRequireResource;
		}
		else
		{
			dbManager.tribeInfo.soulGem -= dbManager.getSoulgemCost(targetHouse.house.upRequireResource);
		}
		StartCoroutine(DBCupHouseExt.upHouse(dbManager, targetHouse.house, resourceType));

		dbManager.missionCenter.updateMissionProgress();

		if (houseType == DatabaseManager.HouseType.arrowTower ||
			houseType == DatabaseManager.HouseType.eggTower ||
			houseType == DatabaseManager.HouseType.wall)
		{
			return updateHouseAppearance(targetHouse);
		}
		return targetHouse.house;
	}
	
	public House upgradeWorkshop (House targetHouse, int resourceType)
	{
		targetHouse.level += 1;
		if (resourceType == 1)
		{
			dbManager.tribeInfo.coin -= targetHouse.upRequireResource;
		}
		else
		{
			dbManager.tribeInfo.soulGem -= dbManager.getSoulgemCost(targetHouse.upRequireResource);
		}
		tribalManager.gainExp(DatabaseManager.EventType.upgradeHouse);
		StartCoroutine(DBCupHouseExt.upHouse(dbManager, targetHouse, resourceType));
		dbManager.missionCenter.updateMissionProgress();
		return targetHouse;
	}
	
	public Watchtower upgradeWatchtower (Watchtower targetHouse, int resourceType)
	{
		targetHouse.level += 1;
		if (resourceType == 1)
		{
			dbManager.tribeInfo.coin -= targetHouse.upRequireResource;
		}
		else
		{
			dbManager.tribeInfo.soulGem -= dbManager.getSoulgemCost(targetHouse.upRequireResource);
		}
		tribalManager.gainExp(DatabaseManager.EventType.upgradeHouse);
		StartCoroutine(DBCupHouseExt.upHouse(dbManager, targetHouse, resourceType));
		dbManager.missionCenter.updateMissionProgress();
		return targetHouse;
	}

	public House startBuilding (SLGHouse target, DatabaseManager.HouseType newType, int resourceType)
	{
		if (resourceType == 1)
		{
			tribalManager.tribe.coin -= dbManager.houseRequirement[(int)newType].resource;
		}
		else
		{
			tribalManager.tribe.soulGem -= dbManager.getSoulgemCost(dbManager.houseRequirement[(int)newType].resource);
		}
		target.house.type = (int)newType;
		// profitType 6 marks construction. SLGHouse.Update watches it, and the end time is
		// profitStartTime plus the type's timeCost.
		target.house.profitType = 6;
		target.house.profitStartTime = DatabaseManager.now;
		StartCoroutine(DBCstartCreateHouseExt.startCreateHosue(dbManager, target.house, resourceType));
		
		return updateHouseAppearance(target);
	}

	public void finishBuilding (SLGHouse target)
	{
		StartCoroutine(DBCfinishCreateHouseExt.finishCreateHosue(dbManager, target.house));
		tribalManager.gainExp(DatabaseManager.EventType.createHouse);
		target.house.newConstructed = true;
		
		if (target.house.type == (int)DatabaseManager.HouseType.house)
		{
			// Finished ordinary houses earn coins (type 1); every other type gets profitType 7.
			// Both start a fresh profit interval.
			target.house.profitType = 1;
			target.house.profitStartTime = DatabaseManager.now;
			target.house.profit = 0;
		}
		else
		{
			target.house.profitType = 7;
			target.house.profitStartTime = DatabaseManager.now;
			target.house.profit = 0;
		}
		target.finishConstructionAnim();
		dbManager.missionCenter.updateMissionProgress();
	}

	public int getSpeedupBuildingCost (House target)
	{
		long sec = (target.profitStartTime + dbManager.houseRequirement[target.type].timeCost);
		long timeLeft = sec - DatabaseManager.now;
		// Milliseconds are multiplied by 10,000 to get TimeSpan ticks.
		System.TimeSpan timeLeftSpan = new System.TimeSpan(10000 * timeLeft); // ticks
		
		// Costs one soul gem per started hour, with a minimum of one: 90 minutes left (5,400,000
		// ms) is 1.5 h, which costs 2. Time already past also costs 1.
		int requiredSoulGem = Mathf.CeilToInt((float)timeLeftSpan.TotalHours);
		requiredSoulGem = (requiredSoulGem < 1) ? 1 : requiredSoulGem;
		return requiredSoulGem;
	}

	public IEnumerator speedUpBuilding (SLGHouse target)
	{
		int requiredSoulGem = getSpeedupBuildingCost(target.house);
		// Gems are deducted locally before the server call, which is awaited behind the connecting
		// splash.
		tribalManager.tribe.soulGem -= requiredSoulGem;

		SystemDialog.showConnectingSplash(0.1f);
		yield return StartCoroutine(DBCspeedUpCreateHouseExt.speedUpCreateHouse(dbManager, target.house, requiredSoulGem));
		SystemDialog.hideConnectingSplash();
		tribalManager.gainExp(DatabaseManager.EventType.createHouse);
		target.house.newConstructed = true;
		
		if (target.house.type == (int)DatabaseManager.HouseType.house)
		{
			target.house.profitType = 1;
			target.house.profitStartTime = DatabaseManager.now;
			target.house.profit = 0;
			// Construction kept the bubble and bar hidden, so they are shown again here;
			// finishBuilding instead relies on Update to show them.
			target.showHarvestUI();
			target.showPeopleNumberBar();
		}
		else
		{
			target.house.profitType = 7;
			target.house.profitStartTime = DatabaseManager.now;
			target.house.profit = 0;
		}
		target.finishConstructionAnim();
		dbManager.missionCenter.updateMissionProgress();
	}

	public void updateProfitSpeed ()
	{
		foreach (SLGHouse slgHouse in slgHouses)
		{
			// Only finished, coin-earning houses bank profit; this runs when a house-profit
			// blessing expires.
			if (slgHouse.house.type == (int)DatabaseManager.HouseType.house && slgHouse.house.profitType == 1)
			{
				slgHouse.changeProfitSpeed();
			}
		}
	}
	
	public House getNewConstructedHouse ()
	{
		foreach (House house in tribalManager.houseManager.houses)
		{
			if (house.newConstructed)
			{
				return house;
			}
		}
		return null;
	}
	
	public House getUpgardeableHouse ()
	{
		foreach (House house in tribalManager.houseManager.houses)
		{
			// Applies the same test as isUpgradable and also requires enough coin. It returns the
			// first match in the house manager's order.
			if (house.profitType == 6 || isMaxLevel(house.type, house.level))
			{
				continue;
			}
			HouseStaticInfoObject houseSettings_targetLevel = dbManager.houseSettings[house.type][house.level + 1];
			if (tribalManager.tribe.tribalLevel >= houseSettings_targetLevel.upRequireLv &&
				dbManager.tribeInfo.coin >= houseSettings_targetLevel.upRequireResource)
			{
				return house;
			}
		}
		return null;
	}
	
	public House isAnyEvoItemDone ()
	{
		if (evoWorkshop == null)
		{
			return null;
		}
		return (evoWorkshop.itemDone > 0) ? evoWorkshop : null;
	}
	
	public House isAnyExploreDone ()
	{
		if (watchtower == null)
		{
			return null;
		}
		return (watchtower.itemDone > 0) ? watchtower : null;
	}
	
	public bool isMaxLevel (int houseType, int houseLevel)
	{
		// A house counts as max level when level + 1 is greater than the number of level settings
		// for its type.
		if (dbManager.houseSettings[houseType].Count >= (houseLevel + 1))
		{
			return false;
		}
		return true;
	}
	
	public bool isUpgradable (House house)
	{
		if (house.profitType == 6 ||	// In construction
			isMaxLevel(house.type, house.level))
		{
			return false;
		}
		HouseStaticInfoObject houseSettings_targetLevel = dbManager.houseSettings[house.type][house.level + 1];
		return (tribalManager.tribe.tribalLevel >= houseSettings_targetLevel.upRequireLv);
	}

	public SLGHouse getSLGHouse (House house)
	{
		Transform slgHouseObb = house.transform.Find("SLGHouse(Clone)");
		if (slgHouseObb == null)
		{
			return null;
		}
		return slgHouseObb.GetComponent<SLGHouse>();
	}
	
	/// <summary>
	/// Unknown positions are ignored.
	/// </summary>
	public void turnOnGlow (int positionID)
	{
		if (!glows.ContainsKey(positionID))
		{
			return;
		}
		glows[positionID].GetComponent<Renderer>().enabled = true;
	}
	
	public void turnOffGlows ()
	{
		foreach (KeyValuePair<int, Transform> entry in glows)
		{
			entry.Value.GetComponent<Renderer>().enabled = false;
		}
	}

	public void hideHarvestUI ()
	{
		foreach (SLGHouse slgHouse in slgHouses)
		{
			slgHouse.hideHarvestUI();
		}
	}

	public void showHarvestUI ()
	{
		foreach (SLGHouse slgHouse in slgHouses)
		{
			slgHouse.showHarvestUI();
		}
	}

	public void hidePeopleNumberBar ()
	{
		foreach (SLGHouse slgHouse in slgHouses)
		{
			slgHouse.hidePeopleNumberBar();
		}
	}

	public void showPeopleNumberBar ()
	{
		foreach (SLGHouse slgHouse in slgHouses)
		{
			slgHouse.showPeopleNumberBar();
		}
	}
}
