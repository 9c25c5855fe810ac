/*
 * Base for pattern attacks that pick their own target. Subclasses call sendAttackMessage, which
 * feeds the target to whichever DamageMaker, launcher and skill actor sit on this object, then
 * removes this component unless keepAttackPattern is set.
 */
using UnityEngine;

public class AttackPattern : AttackController {
	
	public bool keepAttackPattern;
	
	public bool setDamageOneTime = true;

	protected bool setDamage;
	protected bool getSender;

	public Transform abilityTransform;

	protected DamageMaker damageMaker;
	protected AttackController_Launcher launcher;
	protected DinoSkillActor skillActor;

	public override void setAttackDamage (float damage)
	{
		// With setDamageOneTime true, only the first damage value sticks and every later call is
		// ignored.
		if(setDamage)
		{
			return;
		}
		
		attackDamage = damage;
		
		if(setDamageOneTime)
		{
			setDamage = true;
		}
	}
	
	protected void sendAttackMessage(GameObject go)
	{

		// Sibling components are looked up once, so components added after the first attack are
		// not seen.
		if(!getSender)
		{
			damageMaker = this.gameObject.GetComponent<DamageMaker>();
			launcher = this.gameObject.GetComponent<AttackController_Launcher>();
			skillActor = this.gameObject.GetComponent<DinoSkillActor>();

			getSender = true;
		}


		if(go != null)
		{
			if(damageMaker != null)
			{
				damageMaker.floatTextType = floatTextType;
				// The hit point is this object's own x and y, not the target's.
				damageMaker.beforeDamageHitTarget(go, attackTime, attackDamage, new Vector2(this.transform.position.x, this.transform.position.y), abilityTransform);
			}

			if(launcher != null)
			{
				launcher.onAttack(go.transform);
			}

			if(skillActor != null)
			{
				skillActor.hightLightSet(go.transform);
			}

		}
		
		
		// A one-shot pattern removes itself even when the target was null.
		if(!keepAttackPattern)
		{
			Destroy(this);
		}
	}
	
}
