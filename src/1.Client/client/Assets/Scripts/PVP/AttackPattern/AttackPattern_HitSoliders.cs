using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 공격이 가능한 모든 병사를 타겟, 맵에 따라 측면 3곳에 공격조각이 배치됨
/// </summary>
public class AttackPattern_HitSoliders : AttackPattern 
{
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
        // Attacks every soldier from getAllSoldier once, whatever its state. An empty list sends
        // nothing.
        List<Soldier> __soldiers = pvpSoldierCreateManager.getAllSoldier();
        for (int i = 0; i < __soldiers.Count; i++)
        {
            GameObject target = __soldiers[i].gameObject;
            if (target != null)
            {
                this.sendAttackMessage(target);
            }
        }
    }
}
