/*
 * Builds the player's dinosaur for a PVP match and passes frame ticks to it. creatDino loads a
 * prefab by static ID and initializes the Dino. It then adds and wires PVPDino, DamageController,
 * animation and special-attack components, connects the health bar and floating text, sets the
 * active ability, and attaches passive defence senders, taken either from the dinosaur's own
 * passive or from summed rune bonuses. Ticks reach PVPDino through SendMessage, either from Update
 * with an internal counter or from onGamePlayUpDate. The HP getters read the created dinosaur, so
 * creatDino has to run before them.
 */
using UnityEngine;

public class PVPDinoCreateManager : MonoBehaviour
{
    /// <summary>
    /// creatDino overwrites this with DatabaseManager.getRuntime(), so any value set in the
    /// inspector is replaced.
    /// </summary>
    public DatabaseManager dbManager;
    public PVPDino pvpDino;
    /// <summary>
    /// This reference and the soldier manager are copied into the new components at creation time,
    /// so values assigned after creatDino do not reach them.
    /// </summary>
    public PVPHouseCreateManger pvpHouseCreatManager;
    public PVPSoldierCreateManager pvpSldierCreatManager;
    public DinoDynamicInfoObject dinoInfo;
    //using another update
    public bool useUpdate;
    //useUpdate時的Frame計算計數器
    int fameInt;

    //在進行PVE模式時隱藏抵銷數值
    public bool counteractShow = true;
    // Use this for initialization
    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {
        // This is the self-driven clock. pvpDino must be set before it runs, either by creatDino
        // or in the inspector.
        if (useUpdate)
        {
            pvpDino.SendMessage("onGamePlayUpDate", fameInt);
            fameInt += 1;
        }
    }

    public PVPDino creatDino(TribalInfoObject tribe, DinoDynamicInfoObject info, Vector2 startPoint)
    {
        dbManager = DatabaseManager.getRuntime();
        dinoInfo = info;
        // The "000" format zero-pads the ID, so staticDataID 7 loads "Dino/Dino_007".
        Transform dinoTransform = Resources.Load<Transform>("Dino/" + "Dino_" + dinoInfo.staticDataID.ToString("000"));
        // Only startPoint.x is used; the height and z coordinate are fixed.
        Transform dinoInstance = Instantiate(dinoTransform, new Vector3(startPoint.x, 0.02075195f, 0), Quaternion.identity) as Transform;
        Dino dinoC = dinoInstance.GetComponent<Dino>();
        dinoC.initialize(tribe, dinoInfo);
        pvpDino = dinoC.gameObject.AddComponent<PVPDino>();
        pvpDino.pvpHouseCreateManger = pvpHouseCreatManager;
        pvpDino.atkSpeed = dinoC.atkSpeed;
        // Attack is stored divided by attack speed, and setAbility later scales some special
        // values by this figure.
        pvpDino.atk = dinoC.atk / dinoC.atkSpeed;
        // The ability ID is also cast to DinoSpecialAttackType here and below, so the enum values
        // have to match the ability IDs.
        int abilityID = dbManager.dinoSettings[dinoInfo.staticDataID].abilityID;
        pvpDino.damageController = pvpDino.gameObject.AddComponent<DamageController>();
        pvpDino.specialAttack = (DinoSpecialAttackType)abilityID;
        dinoC.gameObject.AddComponent<AnimationC_Dino>();
        SpecialAttackController_Dino specialAttackController_Dino = dinoC.gameObject.AddComponent<SpecialAttackController_Dino>();
        specialAttackController_Dino.setPVPActor(pvpDino);
        specialAttackController_Dino.pvpHouseCreatManager = pvpHouseCreatManager;
        specialAttackController_Dino.pvpSoldierCreateManager = pvpSldierCreatManager;
        specialAttackController_Dino.setSpecialType((DinoSpecialAttackType)abilityID);
        Transform dinoFloatTxtTransform = dinoC.transform.Find("FloatTxt");
        CreatHitFloatTextController creatController = dinoFloatTxtTransform.GetComponent<CreatHitFloatTextController>();
        HealthBar healthBar = pvpDino.transform.Find("HPBar").GetComponent<HealthBar>();
        HPController hpController = dinoC.GetComponent<HPController>();
        hpController.healthBar = healthBar;
        hpController.setMaxHP(dinoC.maxHP);
        hpController.floatTextController = creatController;
        // PVPDino sits on the same GameObject as dinoC, so this finds the same FloatTxt child as
        // the lookup above.
        GameObject show = pvpDino.transform.FindChild("FloatTxt").gameObject;
        pvpDino.damageController.counteractShowTraget = show;
        // The target object is set either way; when the flag is false, only the text controller is
        // held back.
        if (counteractShow)
        {
            pvpDino.damageController.counteractShow = show.GetComponent<CreatHitFloatTextController>();
        }

        // This has to follow the atk assignment above, because setAbility scales some values by
        // pvpDino.atk.
        setAbility(abilityID, pvpDino.atk);

        //被動符文技能設置
        //石頭防禦技能 被動
        if (dbManager.dinoSettings[dinoInfo.staticDataID].passiveAbilityID == 2)
        {
            setPassiveAbility(DatabaseManager.ItemType.runeOfRock, dinoC.gameObject);

        }
        else
        {
            float rockBuff = getRuneBuff(dinoInfo.runeID, 150);
            if (rockBuff != 0)
            {
                setPassiveAbility(DatabaseManager.ItemType.runeOfRock, dinoC.gameObject, rockBuff);
            }
        }

        //毒防禦技能
        if (dbManager.dinoSettings[dinoInfo.staticDataID].passiveAbilityID == 3)
        {
            setPassiveAbility(DatabaseManager.ItemType.runeOfPoison, dinoC.gameObject);

        }
        else
        {
            float poisonBuff = getRuneBuff(dinoInfo.runeID, 160);
            if (poisonBuff != 0)
            {
                setPassiveAbility(DatabaseManager.ItemType.runeOfPoison, dinoC.gameObject, poisonBuff);
            }
        }

        //冰防禦技能
        if (dbManager.dinoSettings[dinoInfo.staticDataID].passiveAbilityID == 4)
        {
            setPassiveAbility(DatabaseManager.ItemType.runeOfCold, dinoC.gameObject);

        }
        else
        {
            float coldBuff = getRuneBuff(dinoInfo.runeID, 170);
            if (coldBuff != 0)
            {
                setPassiveAbility(DatabaseManager.ItemType.runeOfCold, dinoC.gameObject, coldBuff);
            }
        }

        //搶劫者防禦技能
        if (dbManager.dinoSettings[dinoInfo.staticDataID].passiveAbilityID == 5)
        {
            // For raid, the dinosaur's own passive uses 0.05 instead of the default 1.
            setPassiveAbility(DatabaseManager.ItemType.runeOfRaid, dinoC.gameObject, 0.05f);

        }
        else
        {
            float raidBuff = getRuneBuff(dinoInfo.runeID, 180);
            if (raidBuff != 0)
            {
                setPassiveAbility(DatabaseManager.ItemType.runeOfRaid, dinoC.gameObject, raidBuff);
            }
        }

        //流星石防禦技能
        if (dbManager.dinoSettings[dinoInfo.staticDataID].passiveAbilityID == 6)
        {
            setPassiveAbility(DatabaseManager.ItemType.runeOfStun, dinoC.gameObject);

        }
        else
        {
            // info and dinoInfo are the same object, assigned at the top of creatDino.
            float stunBuff = getRuneBuff(info.runeID, 190);
            if (stunBuff != 0)
            {
                setPassiveAbility(DatabaseManager.ItemType.runeOfStun, dinoC.gameObject, stunBuff);
            }
        }

        //擊退防禦技能
        if (dbManager.dinoSettings[dinoInfo.staticDataID].passiveAbilityID == 7)
        {
            setPassiveAbility(DatabaseManager.ItemType.runeOfRepel, dinoC.gameObject);

        }
        else
        {
            float repelBuff = getRuneBuff(dinoInfo.runeID, 200);
            if (repelBuff != 0)
            {
                setPassiveAbility(DatabaseManager.ItemType.runeOfRepel, dinoC.gameObject, repelBuff);
            }
        }

        //木桶防禦技能
        if (dbManager.dinoSettings[dinoInfo.staticDataID].passiveAbilityID == 8)
        {
            setPassiveAbility(DatabaseManager.ItemType.runeOfWood, dinoC.gameObject);

        }
        else
        {
            float woodBuff = getRuneBuff(dinoInfo.runeID, 210);
            if (woodBuff != 0)
            {
                setPassiveAbility(DatabaseManager.ItemType.runeOfWood, dinoC.gameObject, woodBuff);
            }
        }

        //碎石防禦技能
        if (dbManager.dinoSettings[dinoInfo.staticDataID].passiveAbilityID == 9)
        {
            setPassiveAbility(DatabaseManager.ItemType.runeOfGeavel, dinoC.gameObject);

        }
        else
        {
            float gravelBuff = getRuneBuff(dinoInfo.runeID, 220);
            if (gravelBuff != 0)
            {
                setPassiveAbility(DatabaseManager.ItemType.runeOfGeavel, dinoC.gameObject, gravelBuff);
            }
        }

        //黏液防禦技能
        if (dbManager.dinoSettings[dinoInfo.staticDataID].passiveAbilityID == 10)
        {
            setPassiveAbility(DatabaseManager.ItemType.runeOfGlue, dinoC.gameObject);

        }
        else
        {
            float glueBuff = getRuneBuff(dinoInfo.runeID, 230);
            if (glueBuff != 0)
            {
                setPassiveAbility(DatabaseManager.ItemType.runeOfGlue, dinoC.gameObject, glueBuff);
            }
        }

        //箭支防禦技能
        if (dbManager.dinoSettings[dinoInfo.staticDataID].passiveAbilityID == 11)
        {
            setPassiveAbility(DatabaseManager.ItemType.runeOfArrow, dinoC.gameObject);

        }
        else
        {
            float arrowBuff = getRuneBuff(dinoInfo.runeID, 240);
            if (arrowBuff != 0)
            {
                setPassiveAbility(DatabaseManager.ItemType.runeOfArrow, dinoC.gameObject, arrowBuff);
            }
        }

        //詛咒防禦技能
        if (dbManager.dinoSettings[dinoInfo.staticDataID].passiveAbilityID == 12)
        {
            setPassiveAbility(DatabaseManager.ItemType.runeOfCurse, dinoC.gameObject);

        }
        else
        {
            float curseBuff = getRuneBuff(dinoInfo.runeID, 250);
            if (curseBuff != 0)
            {
                setPassiveAbility(DatabaseManager.ItemType.runeOfCurse, dinoC.gameObject, curseBuff);
            }
        }

        // PVPDinoLayerSet is fetched, not added, so the prefab must already carry it.
        dinoC.gameObject.GetComponent<PVPDinoLayerSet>().setDinoLayer();
        pvpDino.state = PVPDino.AttackerState.idle;
        return pvpDino;

    }

    //取得符文能力的增益值
    float getRuneBuff(System.Collections.Generic.List<int> runes, int runeType)
    {
        // Adds up the parameter of every rune whose item type equals runeType and skips -1 slots.
        // For example, runes [-1, a, b], where a and b both match with parameters 0.1 and 0.05,
        // give 0.15. Each match logs the running total.
        float buffValue = 0;
        for (int i = 0; i < runes.Count; i++)
        {
            if (runes[i] != -1)
            {
                // Every rune ID other than -1 is used directly as a key into itemSettings.
                ItemStaticInfoObject item = dbManager.itemSettings[runes[i]];
                if (runeType == item.type)
                {
                    buffValue += item.parameter;
                    DatabaseManager.ItemType itemType = (DatabaseManager.ItemType)item.type;
                    Debug.Log(itemType.ToString() + " : " + buffValue);
                }
            }
        }
        return buffValue;
    }
    /// <summary>
    /// onUpdate的SendMessage
    /// </summary>
    public void onGamePlayUpDate(int frame)
    {
        // This only forwards when the manager is not running its own clock. It also syncs the
        // counter, so switching to useUpdate later continues from this frame.
        if (!useUpdate)
        {
            pvpDino.SendMessage("onGamePlayUpDate", frame);
            fameInt = frame;
        }
    }

    /// <summary>
    /// 供SendMessage使用 取得Dino目前的Hp值
    /// </summary>
    public float getDinoHp()
    {
        return pvpDino.GetComponent<HPController>().HP;
    }

    /// <summary>
    /// 供SendMessage使用 取得Dino目前的Hp Max值
    /// </summary>
    public int getDinoMaxHp()
    {
        // The int cast drops any fractional part of the maximum HP.
        return (int)pvpDino.GetComponent<HPController>().getMaxHP();
    }

    /// <summary>
    /// defencePercent defaults to 1, which the creatDino callers pass when the dinosaur's own
    /// passive applies. Rune sums pass other values.
    /// </summary>
    void setPassiveAbility(DatabaseManager.ItemType abilityType, GameObject dinoGO, float defencePercent = 1)
    {
        // creatDino added the DamageController earlier, so this lookup depends on that step having
        // run first.
        DamageController dController = dinoGO.GetComponent<DamageController>();
        DamageSender damageSender = null;
        // Any item type not listed here leaves damageSender null, and nothing is added.
        switch (abilityType)
        {
            case DatabaseManager.ItemType.runeOfRock:
                damageSender = dinoGO.AddComponent<DamageS_DefenceRockPercent>();
                break;
            case DatabaseManager.ItemType.runeOfPoison:
                // A value of exactly 1, including a rune sum that adds up to 1, picks the flat
                // poison sender. Any other value picks the percent sender.
                if (defencePercent == 1)
                {
                    damageSender = dinoGO.AddComponent<DamageS_DefencePoison>();
                }
                else
                {
                    damageSender = dinoGO.AddComponent<DamageS_DefencePoisonPercent>();
                }
                break;
            case DatabaseManager.ItemType.runeOfCold:
                damageSender = dinoGO.AddComponent<DamageS_DefenceFreeze>();
                break;
            case DatabaseManager.ItemType.runeOfRaid:
                damageSender = dinoGO.AddComponent<DamageS_RobberBuff>();
                break;
            case DatabaseManager.ItemType.runeOfStun:
                damageSender = dinoGO.AddComponent<DamageS_DefenceConcussiveShot>();
                break;
            case DatabaseManager.ItemType.runeOfRepel:
                damageSender = dinoGO.AddComponent<DamageS_DefenceShock>();
                break;
            case DatabaseManager.ItemType.runeOfWood:
                damageSender = dinoGO.AddComponent<DamageS_DefenceBarrelPercent>();
                break;
            case DatabaseManager.ItemType.runeOfGeavel:
                damageSender = dinoGO.AddComponent<DamageS_DefenceGravelPercent>();
                break;
            case DatabaseManager.ItemType.runeOfGlue:
                damageSender = dinoGO.AddComponent<DamageS_DefenceMucus>();
                break;
            case DatabaseManager.ItemType.runeOfArrow:
                damageSender = dinoGO.AddComponent<DamageS_DefenceTenArrowsShotPercent>();
                break;
            case DatabaseManager.ItemType.runeOfCurse:
                damageSender = dinoGO.AddComponent<DamageS_DefenceCurse>();
                break;
        }
        if (damageSender != null)
        {
            // The same strength value configures the sender before it is registered with the
            // dinosaur's DamageController.
            damageSender.damageSetting(defencePercent);
            dController.addDamage(damageSender, null);
        }
    }

    void setAbility(int abilityID, float atk)
    {
        // The ability cost becomes the anger maximum. parameters[0] becomes the special value, and
        // parameters[1] becomes its duration, with -1 turned into 0.
        AbilityInfoObject abilityInfo = dbManager.abilitySettings[abilityID];
        pvpDino.angerPointMax = abilityInfo.cost;
        pvpDino.specialFloat = (abilityInfo.parameters[0]);
        pvpDino.specialFloatTime = abilityInfo.parameters[1] == -1 ? 0 : abilityInfo.parameters[1];
        // For these three abilities the special value acts as a multiplier of attack. For example,
        // parameter 1.5 with atk 20 gives 30.
        if (abilityID == 122 || abilityID == 123 || abilityID == 124)
        {
            pvpDino.specialFloat *= atk;
        }
    }
}
