using UnityEngine;

/// <summary>
/// 다이노 공격이 아닌 milee 병사 혹은 pike 병사 중 HP가 낮은 병사를 공격
/// </summary>
public class AttackPattern_HitLowerHPSolider : AttackPattern {

    private PVPSoldierCreateManager pvpSoldierCreateManager;

    public int randomTimes;

    void Awake()
    {
        pvpSoldierCreateManager = GameObject.Find("PVPManagers").GetComponent<PVPSoldierCreateManager>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void onPatternAttack()
    {
        // Aims at the soldier chosen by getOneHpLowerSoldier. When that returns null, no attack is
        // sent.
        Soldier __soldier = pvpSoldierCreateManager.getOneHpLowerSoldier();

        if (__soldier != null)
        {
            this.sendAttackMessage(__soldier.gameObject); 
        }
    }
}
