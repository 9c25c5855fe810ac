using UnityEngine;

/// <summary>
/// 다이노 공격이 아닌 병사 중 1마리를 공격
/// </summary>
public class AttackPattern_HitOneSolider : AttackPattern {

    private PVPSoldierCreateManager pvpSoldierCreateManager;

    public int randomTimes;

    void Awake()
    {
        pvpSoldierCreateManager = GameObject.Find("PVPManagers").GetComponent<PVPSoldierCreateManager>();
    }

	// Use this for initialization
	void Start () 
    {

	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public override void onPatternAttack()
    {
        // Each call sends exactly one attack, aimed at the soldier that getOneSoldier returns.
        Soldier __soldier = pvpSoldierCreateManager.getOneSoldier();
        this.sendAttackMessage(__soldier.gameObject);
    }
}
