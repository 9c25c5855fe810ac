/*
 * Spawns the ability prefab for a house special attack and configures it through SendMessage.
 * Start loads the fourteen ability prefabs from Resources and finds the game manager and the
 * database. setAttackDamage and setPVPActor store the base attack and the source actor.
 * specilAttack then reads the ability's settings by enum value, instantiates the matching prefab
 * at a named child spawn point, and sends it the actor, a HOUSE_HIT_ABILITY float text type, a
 * damage value and, for some types, a duration. specilAttack depends on Start having run, because
 * the prefabs and dbManager are set there.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 특수공격 컨트롤러 원래 AttackController는 일반공격 관리로 운용 및 수정 
/// </summary>
public class SpecialAttackController : MonoBehaviour 
{
	/// <summary>
	/// Prefabs loaded in Start from Ability_001 through Ability_014. Each specilAttack case
	/// instantiates exactly one of them.
	/// </summary>
	private Transform projectileRockPrefab;
	private Transform fireAttackPrefab;
	private Transform projectileConcussiveShotPrefab;
	private Transform freezeAttackPrefab;
	private Transform mucusAttackPrefab;
	private Transform shockAttackPrefab;
	private Transform replyHPAttackPrefab;
	private Transform poisonShotAttackPrefab;
	private Transform invincibleAttackPrefab;
    private Transform meleeSoldierShotAttackPrefab;
    private Transform launcherSoldierShotAttackPrefab;
    private Transform tenArrowsShotAttackPrefab;
	private Transform poisonFogAttackPrefab;
	private Transform curseAttackPrefab;
    /// <summary>
    /// Of these manager references, Start assigns only pvpGameManager, taking it from the
    /// PVPManagers object.
    /// </summary>
    public PVPGameManager pvpGameManager;
    public PVPSoldierCreateManager pvpSoldierCreateManager;
	public PVPDinoCreateManager pvpDinoCreateManager;
    public PVPProjectileCreateManager pvpProjectileCreateManager;
    public PVPEffectCreateManager pvpEffectCreateManager;

	/// <summary>
	/// Supplies abilitySettings, which specilAttack indexes by the SpecialAttackType value to get
	/// each ability's parameters.
	/// </summary>
	public DatabaseManager dbManager;

    public int houseHP;

    /// <summary>
    /// Actor sent to every spawned ability through setPVPActor. Each new ability gets whatever
    /// value is set at the moment it spawns.
    /// </summary>
    public PVPActor pvpAttackStartActor;

    /// <summary>
    /// Base attack used only by the types that scale with it: Rock, Fire, Barrel, Gravel and
    /// TenArrowsShot multiply it by parameters[0]. It starts at 0, so those types send 0 damage
    /// until setAttackDamage is called.
    /// </summary>
    private float atk = 0;

    void Start()
    {
        pvpGameManager = GameObject.Find("PVPManagers").GetComponent<PVPGameManager>();

        // Taken from the database runtime instance, so abilitySettings must be loaded before
        // specilAttack runs.
        dbManager = DatabaseManager.getRuntime();

        /// AbilityController에서 Abiilty_000은 인덱스에 맞지 않는 prefab이 들어 있으므로 수정해줌
        projectileRockPrefab = Resources.Load<Transform>("Ability/Ability_001");
        // A path missing from Resources leaves its field null, and the matching specilAttack case
        // then fails at Instantiate.
        fireAttackPrefab = Resources.Load<Transform>("Ability/Ability_002");
        projectileConcussiveShotPrefab = Resources.Load<Transform>("Ability/Ability_003");
        freezeAttackPrefab = Resources.Load<Transform>("Ability/Ability_004");
        mucusAttackPrefab = Resources.Load<Transform>("Ability/Ability_005");
        shockAttackPrefab = Resources.Load<Transform>("Ability/Ability_006");
        replyHPAttackPrefab = Resources.Load<Transform>("Ability/Ability_007");
        poisonShotAttackPrefab = Resources.Load<Transform>("Ability/Ability_008");
        invincibleAttackPrefab = Resources.Load<Transform>("Ability/Ability_009");
        meleeSoldierShotAttackPrefab = Resources.Load<Transform>("Ability/Ability_010");
        launcherSoldierShotAttackPrefab = Resources.Load<Transform>("Ability/Ability_011");
        tenArrowsShotAttackPrefab = Resources.Load<Transform>("Ability/Ability_012");
		curseAttackPrefab = Resources.Load<Transform>("Ability/Ability_013");
		poisonFogAttackPrefab = Resources.Load<Transform>("Ability/Ability_014");
    }

    void Update()
    {
        
    }
	
	/// <summary>
	/// Stores the base attack for later specilAttack calls. Abilities that have already spawned
	/// keep the damage they were sent.
	/// </summary>
	public void setAttackDamage(float atkFace)
	{
		atk = atkFace;
	}

    /// <summary>
    /// Looks up settings with the enum's integer value, so the order of abilitySettings must match
    /// SpecialAttackType. Each case finds its spawn child by name with FindChild, which searches
    /// direct children only. It then instantiates the prefab there with no rotation and sends the
    /// setup messages in a fixed order: the actor, the text type, then damage and duration.
    /// </summary>
    public void specilAttack(SpecialAttackType _type)
    {
        // The lookup runs before the switch, so a type with no settings entry throws even before
        // any prefab is chosen.
        AbilityInfoObject _akInfo = dbManager.abilitySettings[(int)_type];
        // A type with no case here spawns nothing, even though its settings were already read.
        switch(_type)
        {
        case SpecialAttackType.Rock:

            // Requires a direct child named Ability_001 to serve as the Rock spawn point.
            Transform spRock = transform.FindChild("Ability_001");

            Transform abRock = Instantiate(projectileRockPrefab, spRock.position, Quaternion.identity) as Transform;

            // DontRequireReceiver lets prefabs without a setPVPActor or setFloatTextType handler
            // ignore these two messages.
            abRock.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);

            abRock.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);

            // This is sent without DontRequireReceiver, so a prefab with no setAttackDamage
            // handler logs a Unity error. Damage scales with atk: atk 40 and parameters[0] 1.5
            // give 60.
            abRock.SendMessage("setAttackDamage", atk * _akInfo.parameters[0]);
            break;

        case SpecialAttackType.Fire:
            Transform spFire = transform.FindChild("Ability_002");
            Transform abFire = Instantiate(fireAttackPrefab, spFire.position, Quaternion.identity) as Transform;
            abFire.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
            abFire.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
            // Fire also scales parameters[0] by atk.
            abFire.SendMessage("setAttackDamage", atk * _akInfo.parameters[0]);
            break;

        case SpecialAttackType.ConcussiveShot:
            Transform spProj = transform.FindChild("Ability_003");
            Transform abProj = Instantiate(projectileConcussiveShotPrefab, spProj.position, Quaternion.identity) as Transform;
            abProj.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
            abProj.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
            // ConcussiveShot sends parameters[0] unchanged, so its damage does not depend on atk.
            abProj.SendMessage("setAttackDamage", _akInfo.parameters[0]);
            break;

        case SpecialAttackType.Freeze:
            Transform spFreeze = transform.FindChild("Ability_004");
            Transform abFreeze = Instantiate(freezeAttackPrefab, spFreeze.position, Quaternion.identity) as Transform;
            abFreeze.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
            abFreeze.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
            // Freeze sends parameters[1] as the duration before the damage. PoisonShot, Curse and
            // PoisonFog send the same two values in the reverse order.
            abFreeze.SendMessage("setArrackDamageTime", _akInfo.parameters[1]);
            abFreeze.SendMessage("setAttackDamage", _akInfo.parameters[0]);
            break;

        // Mucus, Shock, ReplyHP and Invincible share one shape: a fixed parameters[0] damage and
        // no duration. Each spawns at the child whose name matches its own prefab number.
        case SpecialAttackType.Mucus:
            Transform spMucus = transform.FindChild("Ability_005");
            Transform abMucus = Instantiate(mucusAttackPrefab, spMucus.position, Quaternion.identity) as Transform;
            abMucus.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
            abMucus.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
            abMucus.SendMessage("setAttackDamage", _akInfo.parameters[0]);
            break;

        case SpecialAttackType.Shock:
            Transform spShock = transform.FindChild("Ability_006");
            Transform abShock = Instantiate(shockAttackPrefab, spShock.position, Quaternion.identity) as Transform;
            abShock.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
            abShock.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
            abShock.SendMessage("setAttackDamage", _akInfo.parameters[0]);
            break;

        case SpecialAttackType.ReplyHP:
            Transform spReplyHP = transform.FindChild("Ability_007");
            Transform abReplyHP = Instantiate(replyHPAttackPrefab, spReplyHP.position, Quaternion.identity) as Transform;
            abReplyHP.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
            abReplyHP.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
            abReplyHP.SendMessage("setAttackDamage", _akInfo.parameters[0]);
            break;

        case SpecialAttackType.PoisonShot:
            Transform spPoisonShot = transform.FindChild("Ability_008");
            Transform abPoisonShot = Instantiate(poisonShotAttackPrefab, spPoisonShot.position, Quaternion.identity) as Transform;
            abPoisonShot.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
            abPoisonShot.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
            abPoisonShot.SendMessage("setAttackDamage", _akInfo.parameters[0]);
            abPoisonShot.SendMessage("setArrackDamageTime", _akInfo.parameters[1]);
            break;

        case SpecialAttackType.Invincible:
            Transform spInvincible = transform.FindChild("Ability_009");
            Transform abInvincible = Instantiate(invincibleAttackPrefab, spInvincible.position, Quaternion.identity) as Transform;
            abInvincible.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
            abInvincible.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
            abInvincible.SendMessage("setAttackDamage", _akInfo.parameters[0]);
            break;

        case SpecialAttackType.Barrel:
            Transform spBarrel = transform.FindChild("Ability_010");
            // Barrel uses the meleeSoldierShotAttackPrefab from Ability_010, spawns at
            // Ability_010, and scales its damage by atk.
            Transform abBarrel = Instantiate(meleeSoldierShotAttackPrefab, spBarrel.position, Quaternion.identity) as Transform;
            abBarrel.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
            abBarrel.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
            abBarrel.SendMessage("setAttackDamage", atk * _akInfo.parameters[0]);
            break;

        case SpecialAttackType.Gravel:
            Transform spGravel = transform.FindChild("Ability_011");
            // Gravel uses the launcherSoldierShotAttackPrefab from Ability_011, spawns at
            // Ability_011, and scales its damage by atk.
            Transform abGravel = Instantiate(launcherSoldierShotAttackPrefab, spGravel.position, Quaternion.identity) as Transform;
            abGravel.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
            abGravel.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
            abGravel.SendMessage("setAttackDamage", atk * _akInfo.parameters[0]);
            break;

        case SpecialAttackType.TenArrowsShot:
            // TenArrowsShot spawns at the Ability_007 child, the same point ReplyHP uses. It
            // scales its damage by atk and also sends parameters[1] as a duration.
            Transform spTenArrows = transform.FindChild("Ability_007");
            Transform abTenArrows = Instantiate(tenArrowsShotAttackPrefab, spTenArrows.position, Quaternion.identity) as Transform;
            abTenArrows.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
            abTenArrows.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
            abTenArrows.SendMessage("setArrackDamageTime", _akInfo.parameters[1]);
            abTenArrows.SendMessage("setAttackDamage", atk * _akInfo.parameters[0]);
            break;

        case SpecialAttackType.Curse:
            // Curse also spawns at the Ability_007 child but uses the Ability_013 prefab. Its
            // damage is a fixed parameters[0].
            Transform spCurse = transform.FindChild("Ability_007");
            Transform abCurse = Instantiate(curseAttackPrefab, spCurse.position, Quaternion.identity) as Transform;
            abCurse.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
            abCurse.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
            abCurse.SendMessage("setAttackDamage", _akInfo.parameters[0]);
            abCurse.SendMessage("setArrackDamageTime", _akInfo.parameters[1]);
            break;
		case SpecialAttackType.PoisonFog:
			// PoisonFog spawns at the Ability_002 child, which is Fire's spawn point, using the
			// Ability_014 prefab. It sends a fixed damage and a duration.
			Transform spPoisonFog = transform.FindChild("Ability_002");
			Transform abPoisonFog = Instantiate(poisonFogAttackPrefab, spPoisonFog.position, Quaternion.identity) as Transform;
			abPoisonFog.SendMessage("setPVPActor", pvpAttackStartActor, SendMessageOptions.DontRequireReceiver);
			abPoisonFog.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.HOUSE_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
			abPoisonFog.SendMessage("setAttackDamage", _akInfo.parameters[0]);
			abPoisonFog.SendMessage("setArrackDamageTime", _akInfo.parameters[1]);
			break;

        }
    }

	/// <summary>
	/// Only abilities spawned after this call receive the new actor.
	/// </summary>
	public void setPVPActor(PVPActor actor)
	{
		this.pvpAttackStartActor = actor;
	}

    public void setRandomList(List<int> list)
    {
    }
}
