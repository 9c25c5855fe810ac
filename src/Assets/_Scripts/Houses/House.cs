/*
 * Wraps one house: per-instance saved data lives in dynamicData, and the settings for its type and
 * level live in staticData, which is looked up from the database; most properties forward to one
 * of the two. initialize must run first, because it fetches the database, the tribe's managers,
 * the data object and the Spine avatar, and then loads staticData. Setting type resets level to 1,
 * and setting level reloads staticData and refreshes the level sprite on the house's flag. The
 * static helpers compute max HP, attack and DPS from the base stats plus the housed people's
 * stats, so they also work on plain data objects without a House.
 */
using UnityEngine;
using System.Collections.Generic;

public class House : MonoBehaviour
{
	// the kinds drawn with the BuildingAvatar (HouseManager.appendAvatar): their picture is avatar "building/pivot"
	public const int HQHouse = (int)DatabaseManager.HouseType.house;
	public const int CoconutHouse = (int)DatabaseManager.HouseType.arrowTower;
	public const int DomeHouse = (int)DatabaseManager.HouseType.wall;
	public const int NightHouse = (int)DatabaseManager.HouseType.space;

	// DataBase
	public DatabaseManager dbManager;
	public TribalManager tribalManager;
	public HouseManager houseManager;
	public PeopleManager peopleManager;

    public HouseDynamicInfoObject dynamicData { get; private set; }
    public HouseStaticInfoObject staticData { get; private set; }
	public virtual int id { get { return dynamicData.id; } }
    /// <summary>
    /// The localized name is keyed by the house type's enum name and by photoID, so two picture
    /// styles of one type can have different names.
    /// </summary>
    public virtual string name { get { return dbManager.localeString("houseNames", ((DatabaseManager.HouseType)type).ToString(), photoID); } }
    public virtual int type { 
        get { 
            return dynamicData.type; 
        } 
        set { 
            // Type is written before level is reset, so the level setter reloads staticData for
            // the new type at level 1.
            dynamicData.type = value;
            level = 1;
        }
    }
	public virtual int positionID {
		get { return dynamicData.positionID; }	
		set { dynamicData.positionID = value; }
	}
	public virtual int maxCapacity { get { return staticData.maxCapacity; } }
	public virtual int level {
		get { return dynamicData.level; }
		set { 
			dynamicData.level = value;
			// Each level change reloads staticData, so every stat read through staticData follows
			// the new level at once.
			updateHouseStaticInfoObject();
		}
	}
	public virtual int upRequireLv { get { return staticData.upRequireLv; } }
	public virtual int upRequireResource { get { return staticData.upRequireResource; } }
	
	public virtual float baseHP { get { return staticData.baseHP; } }
	public virtual float hpMultiplier { get { return staticData.hpMultiplier; } }
	public virtual float baseAtk { get { return staticData.baseAtk; } }
	public virtual float atkSpeed { get { return staticData.atkSpeed; }	}
	
 	public virtual float maxHP {
		get { return getMaxHP(dynamicData, staticData, tribalManager.tribe); }
	}

	public virtual float atk {
		get { return getATK(dynamicData, staticData, tribalManager.tribe, dbManager); }
	}

	public virtual float dps {
		get {
			return getDPS(dynamicData, staticData, tribalManager.tribe, dbManager);
		}
	}

	public virtual float profitBasis { get{ return staticData.profitBasis; } }
	public virtual int profitLimit { get { return staticData.profitLimit; } }
	public virtual int profitType { get { return dynamicData.profitType; } set { dynamicData.profitType = value; } }
	public virtual long profitStartTime{ get{ return dynamicData.profitStartTime; } set { dynamicData.profitStartTime = value; } }
	public virtual int profit { get { return dynamicData.profit; } set { dynamicData.profit = value; } }
    public virtual bool newConstructed { get; set; }

    // 建築物屬於哪種圖片樣式
	public virtual int photoID { get { return dynamicData.photoID; } set { dynamicData.photoID = value; }}

	public virtual List<int> peopleInHouse { get { return dynamicData.peopleInHouse; } }
	public virtual List<int> attackSkills { get { return dynamicData.attackSkills; } }

    public Transform avatar;
    public SkeletonAnimation sAnim;

    /// <summary>
    /// Adds each housed person's maxHP to baseHP and then multiplies by hpMultiplier; e.g. base
    /// 100, people with 20 and 30, multiplier 1.5 gives (100+20+30)*1.5 = 225. Every id in
    /// peopleInHouse must exist in the tribe's people list.
    /// </summary>
    public static float getMaxHP (HouseDynamicInfoObject dynamicData, HouseStaticInfoObject staticData, TribalInfoObject tribalInfoObject) {
        float heroMaxHp = staticData.baseHP;
        for (int i = 0; i < dynamicData.peopleInHouse.Count; i++)
        {
            PeopleInfoObject p = tribalInfoObject.people.Find(x => x.id == dynamicData.peopleInHouse[i]);
            heroMaxHp += p.maxHP;
        }
        heroMaxHp *= staticData.hpMultiplier;
        return heroMaxHp;
    }

    /// <summary>
    /// Adds each housed person's atk to baseAtk and scales the sum by the tribe's houseAtk
    /// blessing; e.g. 10 + 5 with a blessing of 1.2 gives 18. hpMultiplier plays no part here.
    /// </summary>
    public static float getATK (HouseDynamicInfoObject dynamicData, HouseStaticInfoObject staticData, TribalInfoObject tribalInfoObject, DatabaseManager dbManager) {

        float houseAtk = staticData.baseAtk;
        for (int i=0; i<dynamicData.peopleInHouse.Count; i++)
        {
            PeopleInfoObject p = tribalInfoObject.people.Find(x => x.id == dynamicData.peopleInHouse[i]);
            houseAtk += p.atk;
        }

        houseAtk *= TribalInfoObject.getBlessingParameter(tribalInfoObject, dbManager, DatabaseManager.BlessingEffect.houseAtk);
        return houseAtk;
    }

    public static float getDPS (HouseDynamicInfoObject dynamicData, HouseStaticInfoObject staticData, TribalInfoObject tribalInfoObject, DatabaseManager dbManager) {
        // An atkSpeed of zero or less yields 0 instead of a division by zero; otherwise atk is
        // divided by atkSpeed, e.g. 18 / 0.5 = 36.
        if (staticData.atkSpeed <= 0f)
        {
            return 0f;
        }
        return getATK(dynamicData, staticData, tribalInfoObject, dbManager) / staticData.atkSpeed;
    }

    public static long getConstructionTime (HouseDynamicInfoObject dynamicData, DatabaseManager dbManager) {
        // Completion time is the start time plus the type's build cost; the difference from now is
        // taken as milliseconds and multiplied by 10000 into TimeSpan ticks, e.g. 30000 ms left
        // gives 300,000,000 ticks (30 s). The result turns negative once the build time has
        // passed.
        long completeTime = dynamicData.profitStartTime + dbManager.houseRequirement[dynamicData.type].timeCost;
        System.TimeSpan ts = new System.TimeSpan((completeTime - DatabaseManager.now) * 10000);
        return ts.Ticks;
    }

    public virtual void initialize(TribalManager tribalManager, HouseDynamicInfoObject data) {

        dbManager = DatabaseManager.getRuntime();
        this.tribalManager = tribalManager;
        houseManager = tribalManager.houseManager;
        peopleManager = tribalManager.peopleManager;
        dynamicData = data;

        // The avatar child is the one named after the part of this object's name before the first
        // '_', e.g. "Tower_2" looks up the child "Tower".
        avatar = transform.Find(gameObject.name.Split(new char[]{ '_' })[0]);
        sAnim = avatar.GetComponent<SkeletonAnimation>();

        newConstructed = false;

        // Runs last because it needs dbManager, dynamicData and sAnim, which are all set above.
        updateHouseStaticInfoObject();
    }

    /// <summary>
    /// Hides by pushing the avatar to local z 50 rather than deactivating it; showHosueAvatar puts
    /// it back at z 0.
    /// </summary>
    public void hideHosueAvatar () {
        Vector3 lp = avatar.localPosition;
        lp.z = 50f;
        avatar.localPosition = lp;
    }
    public void showHosueAvatar () {
        Vector3 lp = avatar.localPosition;
        lp.z = 0f;
        avatar.localPosition = lp;
    }


    private void updateHouseStaticInfoObject()
    {
        // Guards against level being set before initialize has fetched the database.
        if (dbManager == null)
        {
            Debug.LogError("Accessing un-initialized database");
            return;
        }
        staticData = dbManager.houseSettings[type][level];

        Transform flag = transform.Find("Flag");
        if (flag != null && houseManager.allFlags != null) {	// the watchtower is made before the house manager
            // Level is zero-padded to two digits, so level 3 picks the sprite "HouseLV_03".
            flag.Find("HouseLV").GetComponent<SpriteRenderer>().sprite = houseManager.allFlags.get("HouseLV_" + level.ToString("00"));
        }

        sAnim.Update(Time.deltaTime);
    }
}
