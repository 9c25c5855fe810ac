/*
 * Spawns one ability prefab at a dino's StatusEffectPoint child and configures it with values
 * stored beforehand. The setters store the actor, a duration and a value that is sent as the
 * attack damage. Either setSpecialType or the first specilAttack loads the prefab from Resources
 * by the type's integer value, and later calls reuse it.
 */
using UnityEngine;


/// <summary>
/// 건물 4번 특수스킬 컨트롤러
/// </summary>
public class SpecialAttackController_Dino : MonoBehaviour {

    public PVPSoldierCreateManager pvpSoldierCreateManager;

	public PVPHouseCreateManger pvpHouseCreatManager;

    public PVPActor pvpActor;

    public PVPDino dino;

    /// <summary>
    /// Sent as the ability's attack damage in specilAttack. It stays 0 until setSpecialFloat is
    /// called.
    /// </summary>
    private float specialFloat = 0;
    private float specialAttackTime = 0;
    private Transform therapyAbilityPrefab;
    // Use this for initialization
    void Awake () 
    {
        dino = gameObject.GetComponent<PVPDino>();
	}

    public void setPVPActor(PVPActor actor)
    {
        this.pvpActor = actor;
    }

    public void setSpecialTime(float time)
    {
        specialAttackTime = time;
    }

	public void setAttackDamage(float atkFace)
	{
	}

    ///special버프는 최대치로 적용
    public void setSpecialFloat(float special)
    {
        specialFloat = special;
    }

    public void setSpecialType(DinoSpecialAttackType _type)
    {
        //1~4번이 없어서 4번 때문에 이렇게 처리
        if(therapyAbilityPrefab == null)
        {
            // The path is the enum value zero-padded to three digits, so a value of 4 loads
            // Ability/Ability_004. Because of the null check, the first prefab loaded stays in
            // place even if a different type is passed later.
            therapyAbilityPrefab = Resources.Load<Transform>("Ability/Ability_" + ((int)_type).ToString("000"));
        }
    }

    public void specilAttack(DinoSpecialAttackType _type)
    {
        Transform damagePoint = transform.FindChild("StatusEffectPoint").transform;
        //1~4번이 없어서 4번 때문에 이렇게 처리
        if (therapyAbilityPrefab == null)
        {
            therapyAbilityPrefab = Resources.Load<Transform>("Ability/Ability_" + ((int)_type).ToString("000"));
        }

        Transform ab = Instantiate(therapyAbilityPrefab, damagePoint.position, Quaternion.identity) as Transform;
        // This message has no DontRequireReceiver, so the prefab is expected to handle
        // setPVPActor, along with setAttackDamage and setArrackDamageTime.
        ab.SendMessage("setPVPActor", pvpActor);
        ab.SendMessage("setFloatTextType", CreatHitFloatTextController.FloatTextType.DINO_HIT_ABILITY, SendMessageOptions.DontRequireReceiver);
        ab.SendMessage("setAttackDamage", specialFloat);
        ab.SendMessage("setArrackDamageTime", specialAttackTime);
        ab.SendMessage("setHitTarget", damagePoint, SendMessageOptions.DontRequireReceiver);
    }
}
