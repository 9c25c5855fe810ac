/*
 * Tracks the player's mission list and decides which missions are finished by comparing live tribe
 * data or accumulated counters against per-task targets held in settings. Game code either adds to
 * a counter by group or task, or calls the parameterless updateMissionProgress directly; either
 * way every checked group is re-evaluated and the list is re-sorted so finished entries come
 * first. getMissionProgress turns the same checks into a fraction and an "a/b" label for display.
 * completeMission is a coroutine that grants rewards, calls the database manager for the gift and
 * a task reload, then re-evaluates. A separate tutorial track stores its current step in a
 * mission's taskID and ends at tutorialEnded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Per-player state of one mission: which static task it is, its group, a running counter and a
/// finished flag; the static target lives in MissionCenter.settings under the same taskID.
/// </summary>
[System.Serializable]
public class MissionDynamicInfoObject
{
    public int taskID;
    public int groupID;
    public int count;
    public bool finished;

    public MissionDynamicInfoObject()
    {
        
    }

    public MissionDynamicInfoObject(int taskID, int groupID, int count, bool finished)
    {
        init(taskID, groupID, count, finished);
    }

    /// <summary>
    /// Reads the keys "taskId", "groupId", "number" and "finished"; a missing key falls back to the
    /// value passed after it (-1 for the integers, false for the flag).
    /// </summary>
    public MissionDynamicInfoObject(LitJson.JsonData json)
    {
        init(LitJson.JsonToValue.Int(json, "taskId", -1), LitJson.JsonToValue.Int(json, "groupId", -1),
            LitJson.JsonToValue.Int(json, "number", -1), LitJson.JsonToValue.Bool(json, "finished", false));
    }

    private void init(int taskID, int groupID, int count, bool finished)
    {
        this.taskID = taskID;
        this.groupID = groupID;
        this.count = count;
        this.finished = finished;
    }

    /// <summary>
    /// Serves as the sort key in updateMissionProgress: a finished mission is shifted down by 10000
    /// so it orders before unfinished ones, e.g. finished task 2003 gives -7997 and unfinished task
    /// 1005 gives 1005. The value changes whenever taskID or finished changes.
    /// </summary>
    public override int GetHashCode ()
    {
        return taskID + (finished ? -10000 : 0);
    }
}


public class MissionCenter: MonoBehaviour
{
    /// <summary>
    /// Numeric values are the groupID stored on missions and in settings, so they must not be
    /// renumbered; isDailyMission relies on the ranges 18 to 20 and 33 to 37.
    /// </summary>
    public enum MissionGroup
    {
        upgradeWall = 1,
		upgradeArrowTower = 2,
		upgradeEggTower = 3,
		buildZoo = 4,
		upgradeDino = 5,
		craftItem = 6,
		purchaseSpace = 7,
		purchaseGacha = 8,
		addFriend = 9,
		practiceWithFriend = 10,
		sendClover = 11,
		craftRune = 12,
		completeStoryMode = 13,
		tribeLevelup = 14,
        upgradeHouse = 15,
        upgradeWorkshop = 16,
        dailyOrderExecutedGacha = 18,
        dailyOrderExecutedPVP = 19,
        dailyOrderExecutedPVE = 20,
        dailyOrderCraftDino = 21,
        dailyOrderGetCoin = 25,
        dailyOrderSendClover = 28,
        dailyOrderExplore = 33,
        dailyOrderProducedEvoItem = 34,
        dailyOrderExecutedHelpEvent = 35,
        dailyBuyItemAtBlackMarket = 36,
        dailyOrderFinishAllDailyMission = 37,
        winPVPTenTimes = 51,
        evolutionDinoTenTimes = 52,
        upgradeLevelTenRune = 56,
        tutorial = 1000,
    };
    /// <summary>
    /// Static task definitions keyed by taskID; every lookup below indexes this with a mission's
    /// taskID, so a mission whose task is absent throws KeyNotFoundException.
    /// </summary>
    public Dictionary<int, MissionStaticInfoObject> settings = new Dictionary<int, MissionStaticInfoObject>();
    public List<MissionDynamicInfoObject> missions = new List<MissionDynamicInfoObject>();
    /// <summary>
    /// One past the last tutorial step 1013; getTutorialStage returns it once the tutorial counts
    /// as complete.
    /// </summary>
    public const int tutorialEnded = 1014;

    private DatabaseManager dbManager;

    /// <summary>
    /// Must run before any check, progress or completion call, since they all read dbManager.
    /// </summary>
    public void initiailze(DatabaseManager dbManager)
    {
        this.dbManager = dbManager;
    }

    /// <summary>
    /// Recomputes finished for the first mission found in each listed group, using live tribe data
    /// or the mission counter. winPVPTenTimes, evolutionDinoTenTimes and tutorial are not listed,
    /// so their finished flag is never changed here.
    /// </summary>
    public void updateMissionProgress()
    {
        var mission = findMissionByGroup(MissionGroup.upgradeWall);
        if (mission != null)
        {
            mission.finished = checkUpgradeWall(mission);
        }
		mission = findMissionByGroup(MissionGroup.upgradeArrowTower);
		if (mission != null)
		{
			mission.finished = checkUpgradeArrowTower(mission);
		}
		mission = findMissionByGroup(MissionGroup.upgradeEggTower);
		if (mission != null)
		{
			mission.finished = checkUpgradeEggTower(mission);
		}
        mission = findMissionByGroup(MissionGroup.upgradeWorkshop);
        if (mission != null)
        {
            mission.finished = checkUpgradeWorkshop(mission);
        }
		mission = findMissionByGroup(MissionGroup.buildZoo);
		if (mission != null)
		{
			mission.finished = checkBuildZoo(mission);
		}
		mission = findMissionByGroup(MissionGroup.upgradeDino);
		if (mission != null)
		{
			mission.finished = checkUpgradeDino(mission);
		}
		mission = findMissionByGroup(MissionGroup.craftItem);
		if (mission != null)
		{
			mission.finished = checkCraftItem(mission);
		}
        mission = findMissionByGroup(MissionGroup.purchaseSpace);
        if (mission != null)
        {
            mission.finished = checkPurchaseSpace(mission);
        }
		mission = findMissionByGroup(MissionGroup.purchaseGacha);
		if (mission != null)
		{
			mission.finished = checkPurchaseGacha(mission);
		}
		mission = findMissionByGroup(MissionGroup.addFriend);
		if (mission != null)
		{
			mission.finished = checkAddFriend(mission);
		}
		mission = findMissionByGroup(MissionGroup.practiceWithFriend);
		if (mission != null)
		{
			mission.finished = checkPracticeWithFriend(mission);
		}
		mission = findMissionByGroup(MissionGroup.sendClover);
		if (mission != null)
		{
			mission.finished = checkSendClover(mission);
		}
		mission = findMissionByGroup(MissionGroup.craftRune);
		if (mission != null)
		{
			mission.finished = checkCraftRune(mission);
		}
        mission = findMissionByGroup(MissionGroup.completeStoryMode);
        if (mission != null)
        {
            mission.finished = checkCompleteStoryMode(mission);
        }
        mission = findMissionByGroup(MissionGroup.tribeLevelup);
        if (mission != null)
        {
            mission.finished = checkTribeLevelup(mission);
        }
        mission = findMissionByGroup(MissionGroup.upgradeHouse);
        if (mission != null)
        {
            mission.finished = checkUpgradeHouse(mission);
        }
        mission = findMissionByGroup(MissionGroup.upgradeLevelTenRune);
        if (mission != null)
        {
            mission.finished = checkHadLevelTenRune(mission);
        }
        mission = findMissionByGroup(MissionGroup.dailyOrderExecutedGacha);
        if (mission != null)
        {
            mission.finished = checkDailyOrderMission(mission);
        }
        mission = findMissionByGroup(MissionGroup.dailyOrderExecutedPVP);
        if (mission != null)
        {
            mission.finished = checkDailyOrderMission(mission);
        }
        mission = findMissionByGroup(MissionGroup.dailyOrderExecutedPVE);
        if (mission != null)
        {
            mission.finished = checkDailyOrderMission(mission);
        }
        mission = findMissionByGroup(MissionGroup.dailyOrderCraftDino);
        if (mission != null)
        {
            mission.finished = checkDailyOrderMission(mission);
        }
        mission = findMissionByGroup(MissionGroup.dailyOrderGetCoin);
        if (mission != null)
        {
            mission.finished = checkDailyOrderMission(mission);
        }
        mission = findMissionByGroup(MissionGroup.dailyOrderSendClover);
        if (mission != null)
        {
            mission.finished = checkDailyOrderMission(mission);
        }
        mission = findMissionByGroup(MissionGroup.dailyOrderExplore);
        if (mission != null)
        {
            mission.finished = checkDailyOrderMission(mission);
        }
        mission = findMissionByGroup(MissionGroup.dailyOrderProducedEvoItem);
        if (mission != null)
        {
            mission.finished = checkDailyOrderMission(mission);
        }
        mission = findMissionByGroup(MissionGroup.dailyOrderExecutedHelpEvent);
        if (mission != null)
        {
            mission.finished = checkDailyOrderMission(mission);
        }
        mission = findMissionByGroup(MissionGroup.dailyBuyItemAtBlackMarket);
        if (mission != null)
        {
            mission.finished = checkDailyOrderMission(mission);
        }
        mission = findMissionByGroup(MissionGroup.dailyOrderFinishAllDailyMission);
        if (mission != null)
        {
            mission.finished = checkDailyOrderMission(mission);
        }

        // List.Sort is not stable, so missions with equal keys may swap places; the net effect is
        // finished missions first, each part ordered by taskID.
        missions.Sort((x, y) =>
        {
            return x.GetHashCode().CompareTo(y.GetHashCode());
        });
    }

    /// <summary>
    /// Adds counterAdd to the first mission of a counter-based group, then re-evaluates everything.
    /// For any other group, including craftItem, counts stay unchanged and only the re-evaluation
    /// runs.
    /// </summary>
    public void updateMissionProgress(MissionGroup group, int counterAdd)
    {
        switch (group)
        {
            case MissionGroup.purchaseGacha:
            case MissionGroup.practiceWithFriend:
            case MissionGroup.sendClover:
            case MissionGroup.craftRune:
            case MissionGroup.dailyOrderExecutedGacha:
            case MissionGroup.dailyOrderExecutedPVP:
            case MissionGroup.dailyOrderExecutedPVE:
            case MissionGroup.dailyOrderCraftDino:
            case MissionGroup.dailyOrderGetCoin:
            case MissionGroup.dailyOrderSendClover:
            case MissionGroup.dailyOrderExplore:
            case MissionGroup.dailyOrderProducedEvoItem:
            case MissionGroup.dailyOrderExecutedHelpEvent:
            case MissionGroup.dailyBuyItemAtBlackMarket:
            case MissionGroup.dailyOrderFinishAllDailyMission:
            case MissionGroup.winPVPTenTimes:
            case MissionGroup.evolutionDinoTenTimes:
            case MissionGroup.upgradeLevelTenRune:
                var mission = findMissionByGroup(group);
                if (mission != null)
                {
                    mission.count += counterAdd;
                }
                break;
            default:
                break;
        }
        
        updateMissionProgress();
    }

    /// <summary>
    /// Same as the group overload but targets the first mission with the given taskID; an unknown
    /// taskID just triggers re-evaluation.
    /// </summary>
    public void upgradeMissionProgressByTask(int taskID, int counterAdd)
    {
        var mission = missions.Find(x =>
        {
            return x.taskID == taskID;
        });
        if (mission != null)
        {
            mission.count += counterAdd;
        }
        updateMissionProgress();
    }

    /// <summary>
    /// Returns the first matching mission or null; only one mission per group is ever reached
    /// through this lookup.
    /// </summary>
    private MissionDynamicInfoObject findMissionByGroup(MissionGroup group)
    {
        int groupInt = (int)group;
        var mission = missions.Find(x =>
        {
            return x.groupID == groupInt;
        });
        return mission;
    }

    /// <summary>
    /// Coroutine: does nothing unless finished is already true. Rewards are added to tribeInfo
    /// locally before the server calls; after the gift request and task reload, which run one after
    /// the other, the list is re-evaluated so the new state is sorted and checked.
    /// </summary>
    public IEnumerator completeMission(MissionDynamicInfoObject mission)
    {
        if (!mission.finished)
        {
            yield break;
        }
        foreach (var itemReward in settings[mission.taskID].rewards)
        {
            itemReward.addToTribe(dbManager.tribeInfo);
        }

        SystemDialog.showConnectingSplash(0.1f);
        // StartCoroutine belongs to this MonoBehaviour, so the waits below depend on this
        // component being active.
        yield return StartCoroutine(dbManager.receiveTaskGift(mission.taskID));
        yield return StartCoroutine(dbManager.readTasks(this));
        SystemDialog.hideConnectingSplash();
        updateMissionProgress();
    }

    /// <summary>
    /// True when at least one mission has finished set; a null list counts as none.
    /// </summary>
    public bool isAnythingFinished()
    {
        if (missions == null)
        {
            return false;
        }
        var foundMission = missions.Find(x =>
        {
            bool cond = true;
            return x.finished == cond;
        });
        return foundMission != null;
    }

    /// <summary>
    /// Builds display progress: tribe-derived groups pair a live count with maxCount, pass/fail
    /// groups give 0/1 or 1/1, and counter groups use mission.count. For example, count 3 with
    /// maxCount 5 gives 0.6 and "3/5". Unknown groups show 0/1.
    /// </summary>
    public MissionProgress getMissionProgress(MissionDynamicInfoObject mission)
    {
        int curValue = 0;
        int maxValue = 0;
        switch ((MissionGroup)mission.groupID) {
        case MissionGroup.buildZoo:
            curValue = getZooCount();
            maxValue = settings[mission.taskID].maxCount;
            break;
        case MissionGroup.purchaseSpace:
            curValue = getSpaceCount();
            maxValue = settings[mission.taskID].maxCount;
            break;
        case MissionGroup.addFriend:
            curValue = getFriend();
            maxValue = settings[mission.taskID].maxCount;
            break;
        case MissionGroup.tribeLevelup:
            curValue = getTribeLevel();
            maxValue = settings[mission.taskID].maxCount;
            break;
        // These groups have no partial progress, so the bar is all or nothing.
        case MissionGroup.upgradeWall:
            {
                curValue = checkUpgradeWall(mission)? 1: 0;
                maxValue = 1;
            }
            break;
        case MissionGroup.upgradeArrowTower:
            {
                curValue = checkUpgradeArrowTower(mission)? 1: 0;
                maxValue = 1;
            }
            break;
        case MissionGroup.upgradeEggTower:
            {
                curValue = checkUpgradeEggTower(mission)? 1: 0;
                maxValue = 1;
            }
            break;
        case MissionGroup.upgradeWorkshop:
            {
                curValue = checkUpgradeWorkshop(mission)? 1: 0;
                maxValue = 1;
            }
            break;
        case MissionGroup.upgradeDino:
            {
                curValue = checkUpgradeDino(mission)? 1: 0;
                maxValue = 1;
            }
            break;
        case MissionGroup.upgradeHouse:
            {
                curValue = checkUpgradeHouse(mission)? 1: 0;
                maxValue = 1;
            }
            break;
        case MissionGroup.completeStoryMode:
            {
                curValue = checkCompleteStoryMode(mission)? 1: 0;
                maxValue = 1;
            }
            break;
        case MissionGroup.upgradeLevelTenRune: {
                curValue = checkHadLevelTenRune(mission) ? 1 : 0;
                maxValue = 1;
            }
            break;
        // counter groups, plus tutorial, read the stored count rather than any tribe data.
        case MissionGroup.craftItem:
        case MissionGroup.purchaseGacha:
        case MissionGroup.practiceWithFriend:
        case MissionGroup.sendClover:
        case MissionGroup.craftRune:
        case MissionGroup.dailyOrderExecutedGacha:
        case MissionGroup.dailyOrderExecutedPVP:
        case MissionGroup.dailyOrderExecutedPVE:
        case MissionGroup.dailyOrderCraftDino:
        case MissionGroup.dailyOrderGetCoin:
        case MissionGroup.dailyOrderSendClover:
        case MissionGroup.dailyOrderExplore:
        case MissionGroup.dailyOrderProducedEvoItem:
        case MissionGroup.dailyOrderExecutedHelpEvent:
        case MissionGroup.dailyBuyItemAtBlackMarket:
        case MissionGroup.dailyOrderFinishAllDailyMission:
        case MissionGroup.winPVPTenTimes:
            case MissionGroup.evolutionDinoTenTimes:
                case MissionGroup.tutorial:
            curValue = mission.count;
            maxValue = settings[mission.taskID].maxCount;
            break;
        default:
            curValue = 0;
            maxValue = 1;
            break;
        }

        // The value is not clamped, so a count beyond maxCount yields a fraction above 1, e.g. 7
        // of 5 gives 1.4 and "7/5".
        float counter = (float)curValue / maxValue;
        string counterText = curValue.ToString() + "/" + maxValue.ToString();
        return new MissionProgress(counter, counterText);
    }
    
    /// <summary>
    /// Finished when any house of type 4 with profitType other than 6 has reached maxCount as its
    /// level; the same pattern with other type values follows for the other building checks.
    /// </summary>
    private bool checkUpgradeWall(MissionDynamicInfoObject mission)
    {
        foreach (var house in dbManager.tribeInfo.houses)
        {
            if (house.type == 4 && house.profitType != 6 && house.level >= settings[mission.taskID].maxCount)
            {
                return true;
            }
        }
        return false;
    }

	private bool checkUpgradeArrowTower(MissionDynamicInfoObject mission)
	{
		foreach (var house in dbManager.tribeInfo.houses)
		{
			if (house.type == 2 && house.profitType != 6 && house.level >= settings[mission.taskID].maxCount)
			{
				return true;
			}
		}
		return false;
	}
	
	private bool checkUpgradeEggTower(MissionDynamicInfoObject mission)
	{
		foreach (var house in dbManager.tribeInfo.houses)
		{
			if (house.type == 3 && house.profitType != 6 && house.level >= settings[mission.taskID].maxCount)
			{
				return true;
			}
		}
		return false;
	}

    private bool checkUpgradeWorkshop(MissionDynamicInfoObject mission)
    {
        foreach (var house in dbManager.tribeInfo.houses)
        {
            if (house.type == 5 && house.profitType != 6 && house.level >= settings[mission.taskID].maxCount)
            {
                return true;
            }
        }
        return false;
    }
    
	private bool checkBuildZoo(MissionDynamicInfoObject mission)
	{
		return getZooCount() >= settings[mission.taskID].maxCount;
	}

	/// <summary>
	/// Counts only zoos whose isBuilding flag is false.
	/// </summary>
	private int getZooCount()
	{
		int result = 0;
        foreach (var zoo in dbManager.tribeInfo.dinoZoos)
		{
            if (!zoo.isBuilding)
            {
                result++;
            }
		}
		return result;
	}

	/// <summary>
	/// Finished as soon as any single dino reaches the target level.
	/// </summary>
	private bool checkUpgradeDino(MissionDynamicInfoObject mission)
	{
        foreach (var dino in dbManager.tribeInfo.dinos)
		{
            if (dino.level >= settings[mission.taskID].maxCount)
			{
				return true;
			}
		}
		return false;
	}

	private bool checkCraftItem(MissionDynamicInfoObject mission)
	{
		return mission.count >= settings[mission.taskID].maxCount;
	}

    private bool checkPurchaseSpace(MissionDynamicInfoObject mission)
    {
        return getSpaceCount() >= settings[mission.taskID].maxCount;
    }

    /// <summary>
    /// House count minus two, e.g. 5 houses give 3; with fewer than two houses the result is
    /// negative.
    /// </summary>
    private int getSpaceCount()
    {
        return dbManager.tribeInfo.houses.Count - 2;
    }

	private bool checkPurchaseGacha(MissionDynamicInfoObject mission)
	{
		return mission.count >= settings[mission.taskID].maxCount;
	}

	private bool checkAddFriend(MissionDynamicInfoObject mission)
	{
		return getFriend() >= settings[mission.taskID].maxCount;
	}

	/// <summary>
	/// Live size of the social hub's friend list, not a stored counter.
	/// </summary>
	private int getFriend()
	{
		return dbManager.socialHub.myFriendList.Count;
	}

	private bool checkPracticeWithFriend(MissionDynamicInfoObject mission)
	{
		return mission.count >= settings[mission.taskID].maxCount;
	}

    private bool checkSendClover(MissionDynamicInfoObject mission)
    {
        return mission.count >= settings[mission.taskID].maxCount;
    }

    private bool checkCraftRune(MissionDynamicInfoObject mission)
    {
        return mission.count >= settings[mission.taskID].maxCount;
    }

    /// <summary>
    /// Requires the chapter to be strictly greater than maxCount, unlike the &gt;= used elsewhere:
    /// with maxCount 2, chapter 2 fails and chapter 3 passes.
    /// </summary>
    private bool checkCompleteStoryMode(MissionDynamicInfoObject mission)
    {
        int stage = new Stage(dbManager.tribeInfo.pveProgress).chapterID;
        return stage > settings[mission.taskID].maxCount;
    }

    private bool checkTribeLevelup(MissionDynamicInfoObject mission)
    {
        return getTribeLevel() >= settings[mission.taskID].maxCount;
    }

    private int getTribeLevel() 
    {
        return dbManager.tribeInfo.tribalLevel;
    }

    private bool checkUpgradeHouse(MissionDynamicInfoObject mission)
    {
        foreach (var house in dbManager.tribeInfo.houses)
        {
            if (house.type == 1 && house.profitType != 6 && house.level >= settings[mission.taskID].maxCount)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shared by all daily-order groups; only the counter added through
    /// updateMissionProgress(group, n) moves these.
    /// </summary>
    private bool checkDailyOrderMission(MissionDynamicInfoObject mission)
    {
        return mission.count >= settings[mission.taskID].maxCount;
    }


    /// <summary>
    /// Despite the group name, this compares the accumulated counter, not the rune collection.
    /// </summary>
    private bool checkHadLevelTenRune(MissionDynamicInfoObject mission)
    {
        return mission.count >= settings[mission.taskID].maxCount;
    }

    //看是否完成新手引导
    public bool isTutorialFinished()
    {
        return getTutorialStage() == tutorialEnded;
    }

    //当前引导进度 
    public int getTutorialStage()
    {
        var tutorial = findMissionByGroup(MissionGroup.tutorial);
        if (tutorial == null || (tutorial.taskID == 1013 && tutorial.finished))
        {
            return tutorialEnded;
        }
        return tutorial.taskID;
    }

    /// <summary>
    /// Advances the step by one and stops at 1013; finished is not touched, so reaching
    /// tutorialEnded also needs that flag set elsewhere.
    /// </summary>
    public void upgradeTutorialProgress()
    {
        var tutorial = findMissionByGroup(MissionGroup.tutorial);
        if (tutorial != null && tutorial.taskID < 1013)
        {
            tutorial.taskID = tutorial.taskID + 1;
        }
    }

    /// <summary>
    /// For every static task whose groupType is 1, zeroes and unfinishes the matching mission, or
    /// appends a fresh one when the player has none. The list is neither re-sorted nor re-evaluated
    /// here.
    /// </summary>
    public void resetDailyMission()
    {
        foreach (KeyValuePair<int, MissionStaticInfoObject> dailyMission in settings)
        {
            if (dailyMission.Value.groupType == 1)
            {
                var mission = missions.Find(x =>
                {
                    return x.taskID == dailyMission.Value.taskID;
                });
                if (mission != null)
                {
                    mission.count = 0;
                    mission.finished = false;
                }
                else
                {
                    mission = new MissionDynamicInfoObject(dailyMission.Value.taskID, dailyMission.Value.groupID, 0, false);
                    missions.Add(mission);
                }
            }
        }
    }

    /// <summary>
    /// Matches group IDs 18 to 20, 21, 25, 28 and 33 to 37; unlike resetDailyMission, it goes by
    /// groupID, not by the static groupType.
    /// </summary>
    public static bool isDailyMission(MissionDynamicInfoObject mission)
    {
        return mission.groupID >= (int)MissionGroup.dailyOrderExecutedGacha && mission.groupID <= (int)MissionGroup.dailyOrderExecutedPVE ||
            mission.groupID == (int)MissionGroup.dailyOrderCraftDino ||
            mission.groupID == (int)MissionGroup.dailyOrderGetCoin ||
            mission.groupID == (int)MissionGroup.dailyOrderSendClover ||
            mission.groupID >= (int)MissionGroup.dailyOrderExplore && mission.groupID <= (int)MissionGroup.dailyOrderFinishAllDailyMission;
    }
}
