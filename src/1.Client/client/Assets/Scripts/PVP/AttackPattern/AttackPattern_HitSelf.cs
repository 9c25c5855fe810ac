using UnityEngine;

/// <summary>
/// 어떤 경우에도 공격의 타겟이 공격 시전 대상 자신
/// </summary>
public class AttackPattern_HitSelf : AttackPattern {

    public AttackPattern_HitSelf()
    {        
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void onPatternAttack()
    {
        // Hits the grandparent object, so this pattern must sit exactly two levels below the
        // attacking unit.
        this.sendAttackMessage(transform.parent.parent.gameObject);
    }
}
