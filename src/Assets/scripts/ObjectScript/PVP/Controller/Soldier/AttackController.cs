/*
 * Base attack component that stores damage, damage timing, float-text type and the owning actor,
 * each filled in by its setter before an attack. Subclasses override onAttack to hit a given
 * target and onPatternAttack to choose their own target.
 */
using UnityEngine;

public class AttackController : MonoBehaviour 
{
	public PVPActor pvpActor;
	
	public float attackDamage;
	
	public float attackTime;
	
 	public CreatHitFloatTextController.FloatTextType floatTextType;
	
	public virtual void setArrackDamageTime(float time)
	{

		
		attackTime = time;
	}
	
	public virtual void setAttackDamage(float damage)
	{

		attackDamage = damage;
	}
	
	public void setFloatTextType(CreatHitFloatTextController.FloatTextType type)
	{
		floatTextType = type;
	}
	
	public void setPVPActor(PVPActor actor)
	{
		this.pvpActor = actor;
	}
	
	public virtual void onAttack(Transform _attackTarget)
	{
		
	}
	
	public virtual void onPatternAttack()
	{
		
	}
	
}
