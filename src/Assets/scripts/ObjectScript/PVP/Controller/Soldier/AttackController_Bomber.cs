/*
 * Spawns effectPrefab at this object's position on every attack and hands it the actor, float-text
 * type and damage by message; the target argument is not read.
 */
using UnityEngine;

public class AttackController_Bomber : AttackController 
{
	
	public Transform effectPrefab;
	
	public AttackController_Bomber()
	{
		
	}
	
	public override void onAttack (Transform _attackTarget)
	{
		Transform effect = (Instantiate(effectPrefab, this.transform.position, Quaternion.identity)) as Transform;
		// setPVPActor and setFloatTextType are sent requiring a receiver, so the prefab must
		// handle them; only the damage message is optional.
		effect.SendMessage("setPVPActor", pvpActor);	
		effect.SendMessage("setFloatTextType", floatTextType);
		effect.SendMessage("setAttackDamage", attackDamage, SendMessageOptions.DontRequireReceiver);
		
	}
	
	
}
