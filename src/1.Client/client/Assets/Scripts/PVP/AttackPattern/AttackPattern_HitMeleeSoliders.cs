/*
 * Attack pattern that sends one attack message to each soldier the soldier manager reports in the
 * melee state. The manager is taken from the PVPManagers object in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 근접병사 공격 패턴
/// </summary>
public class AttackPattern_HitMeleeSoliders : AttackPattern {

    private PVPSoldierCreateManager pvpSoldierCreateManager;

	// Use this for initialization
	void Awake () {
        pvpSoldierCreateManager = GameObject.Find("PVPManagers").GetComponent<PVPSoldierCreateManager>();
	}

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public override void onPatternAttack()
    {
        List<Soldier> __soldiers = pvpSoldierCreateManager.getAllSoldiersOfState(Soldier.SoldierState.melee);

        // An empty list sends nothing, and any entry whose gameObject is null is skipped.
        for (int i= 0 ; i < __soldiers.Count; i++)
        {
            GameObject target = __soldiers[i].gameObject;
            if (target != null)
            {
                this.sendAttackMessage(target);
            }
        }
    }
}
