/*
 * Attack pattern that always aims at the GroundPoint_Near child of the house manager's scene
 * attack point. Awake fetches that manager from the PVPManagers object, and each onPatternAttack
 * looks the child up again.
 */
using UnityEngine;

/// <summary>
/// 물리공격 패턴
/// </summary>
public class AttackPattern_HitGroundPointNear : AttackPattern {

    private PVPHouseCreateManger pvpHouseCreateManger;

	// Use this for initialization
	void Awake () {
        pvpHouseCreateManger = GameObject.Find("PVPManagers").GetComponent<PVPHouseCreateManger>();
	}

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public override void onPatternAttack()
    {
        Transform target = pvpHouseCreateManger.sceneAttackPoint.FindChild("GroundPoint_Near");

        if (target == null)
        {
            Debug.Log("Not Have GroundPoint_Near");
        }

        this.sendAttackMessage(target.gameObject);
    }
}
