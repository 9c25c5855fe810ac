/*
 * Attack pattern that spawns up to two effect prefabs at this object's position, skipping any
 * empty slot. Through SendMessage it hands each one the float text type, the attack damage and
 * this transform as its hit target.
 */
using UnityEngine;

public class AttackPattern_TwoEffects : AttackPattern
{
    public Transform effectOne;
    public Transform effectTwo;

    public AttackPattern_TwoEffects()
    {
	}

    public override void onPatternAttack()
    {
        if(effectOne != null)
        {
			Transform obj1 = Instantiate(effectOne, transform.position, Quaternion.identity) as Transform;
			obj1.SendMessage("setFloatTextType", floatTextType);
			obj1.SendMessage("setAttackDamage", attackDamage);
			// Of the three messages, only the hit-target one tolerates a prefab with no matching
			// method.
			obj1.SendMessage("setHitTarget", transform, SendMessageOptions.DontRequireReceiver);
        }

        if(effectTwo != null)
        {
			Transform obj2 = Instantiate(effectTwo, transform.position, Quaternion.identity) as Transform;
			obj2.SendMessage("setFloatTextType", floatTextType);
			obj2.SendMessage("setAttackDamage", attackDamage);
			obj2.SendMessage("setHitTarget", transform, SendMessageOptions.DontRequireReceiver);
        }
    }
}
