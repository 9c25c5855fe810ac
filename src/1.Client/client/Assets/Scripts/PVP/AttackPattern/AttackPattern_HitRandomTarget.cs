/*
 * Attack pattern that repeats a target pick randomTimes times, choosing between the dino and a
 * random soldier. The repeat count comes from setArrackDamageTime. Each pick uses the dino state
 * and the soldier list, both read once at the start of onPatternAttack, plus a coin flip from the
 * game manager's random source.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 랜덤으로 공격 패턴 50% 확률로 병사 혹은 다이노를 공격한다. 
/// </summary>
public class AttackPattern_HitRandomTarget : AttackPattern {

    private PVPSoldierCreateManager pvpSoldierCreateManager;

    private PVPDinoCreateManager pvpDinoCreateManager;

    public int randomTimes;

    private PVPGameManager pvpGameManager;

	// Use this for initialization
	void Awake () {
        pvpSoldierCreateManager = GameObject.Find("PVPManagers").GetComponent<PVPSoldierCreateManager>();

        pvpDinoCreateManager = GameObject.Find("PVPManagers").GetComponent<PVPDinoCreateManager>();

        pvpGameManager = GameObject.Find("PVPManagers").GetComponent<PVPGameManager>();
	}

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Reuses the damage-time setter to store a repeat count instead. A negative value is made
    /// positive and the cast drops the fraction, so -2.7 becomes 2 rounds.
    /// </summary>
    public override void setArrackDamageTime(float time)
    {
        if (time < 0)
        {
            time = Mathf.Abs(time);
        }

        this.randomTimes = (int)time;
    }

    public override void onPatternAttack()
    {
        PVPDino __dino = pvpDinoCreateManager.pvpDino;
        List<Soldier> __soldiers = pvpSoldierCreateManager.getAllSoldier();

        for (int i = 0; i < randomTimes; i++)
        {
            // While the dino is in action or idle it can be picked. In any other state only
            // soldiers are hit, and with no soldiers that round sends nothing.
            if (__dino.state == PVPDino.AttackerState.action || __dino.state == PVPDino.AttackerState.idle)
            {
                if (__soldiers.Count == 0)
                {
                    this.sendAttackMessage(__dino.gameObject);
                }
                else
                {
                    // An even random number picks a random soldier and an odd one picks the dino.
                    int tempRan = pvpGameManager.getRandomNumber() % 2;

                    if (tempRan == 0)
                    {
                        Soldier soldier = pvpSoldierCreateManager.getOneRandomSoldier();

                        this.sendAttackMessage(soldier.gameObject);
                    }
                    else
                    {
                        this.sendAttackMessage(__dino.gameObject);
                    }

                }
            }
            else
            {
                if (__soldiers.Count != 0)
                {
                    Soldier soldier = pvpSoldierCreateManager.getOneSoldier();

                    this.sendAttackMessage(soldier.gameObject);
                }
            }
        }
    }
}
