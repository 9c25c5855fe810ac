/*
 * Attack pattern aimed at every soldier the soldier manager reports in the launcher state. When
 * that list is empty, it falls back to a fixed scene point that it reads through the house
 * manager. Awake takes both managers from the PVPManagers object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 폭탄병사 공격 패턴
/// </summary>
public class AttackPattern_HitLauncherSoliders : AttackPattern 
{
    private PVPSoldierCreateManager pvpSoldierCreateManager;

    private PVPHouseCreateManger pvpHouseCreateManger;


	// Use this for initialization
	void Awake () {
        pvpSoldierCreateManager = GameObject.Find("PVPManagers").GetComponent<PVPSoldierCreateManager>();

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
        List<Soldier> __soldiers = pvpSoldierCreateManager.getAllSoldiersOfState(Soldier.SoldierState.launcher);

        //폭탄병이 없을 때 중앙에 던진다.
        if (__soldiers.Count == 0)
        {
            // With no launcher soldiers, ten attack messages all go to the same
            // SoldierPoint_LauncherCenter point. The method then returns without reaching the
            // per-soldier loop.
            for (int i = 0; i < 10; i++)
            {
                Transform target = pvpHouseCreateManger.sceneAttackPoint.FindChild("SoldierPoint_LauncherCenter");

                if (target == null)
                {
                    Debug.Log("Not Have SoldierPoint_LauncherCenter");
                }

                this.sendAttackMessage(target.gameObject);
            }

            return;
        }

        // Sends one attack message per launcher soldier and skips any entry whose gameObject is
        // null.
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
