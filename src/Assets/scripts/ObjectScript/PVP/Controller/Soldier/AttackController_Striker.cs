/*
 * Melee attack that passes the target straight to the DamageMaker on this object, with a zero hit
 * point and no ability transform; the DamageMaker is looked up on the first attack and then
 * reused.
 */
using UnityEngine;

public class AttackController_Striker : AttackController 
{

	private GameObject hitTargetGameObject;

	private DamageMaker damageMaker;
	
	public AttackController_Striker()
	{
		
	}
	
	public override void onAttack (Transform attackTarget)
	{
		if(damageMaker == null)
		{
			damageMaker = this.gameObject.GetComponent<DamageMaker>();
		}

		if(attackTarget != null)
		{
			hitTargetGameObject = attackTarget.gameObject;

			damageMaker.floatTextType = floatTextType;
			damageMaker.beforeDamageHitTarget(hitTargetGameObject, attackTime, attackDamage, Vector2.zero, null);

			
		}
	}
	
	
}
