/*
 * A base component for one damage or effect attached to an object. It holds damage amounts and
 * keeps a list of the PVP actors that started the attack, subscribing to each actor's attack,
 * death, destroy and hit delegate lists. It exposes virtual hooks and value getters for subclasses
 * to override; the base getters return neutral values, 1 for speed multipliers and 0 for damage
 * and coin amounts. Two callback lists are fired: damageSendDelegate when
 * activityAndDestoryDamageSender runs, and damageDestroyDelegate in OnDestroy, after which the
 * actor subscriptions are removed.
 */
using UnityEngine;
using Spine;
using System.Collections.Generic;

public class DamageSender : MonoBehaviour
{
	/// <summary>
	/// Values for defenceAttackType; the base property always reports 0, the None value.
	/// </summary>
	public static class DefenceAttackType { public const int None = 0, Defence = 1, Percent = 2; }
	public static class WhatAttackTypeCanResetDamage { public const int None = 0; }
	public CreatHitFloatTextController.FloatTextType floatTextType;
	public int hitDamage;
	public float hitPercentDamage;
	public bool startDamage;
	/// <summary>
	/// Starts at -1; the base class never reads or writes it, so any use is left to subclasses.
	/// </summary>
	public float hitTime = -1;
	
	/// <summary>
	/// Taken from the first actor added to the list; actors added later do not change it.
	/// </summary>
	public PVPActor.ActorType attackStartActorType;
	public List<PVPActor> pvpAttackStartActorList = new List<PVPActor>();
	
	public bool divertDamageToDino;
	
	public virtual DamageType damageType{get;set;}
	public virtual bool negativeDamage{get;set;}
	/// <summary>
	/// The base buffType, damageWillBeReset and defenceAttackType ignore writes and return
	/// constants, so a subclass must override both accessors to store a value.
	/// </summary>
	public virtual bool buffType{get{return false;}set{}}
	public virtual int damageWillBeReset{get{return 0;}set{}}
	public virtual int defenceAttackType{get{return 0;}set{}}
	
	public DelegateList<DamageSenderDelegate> damageSendDelegate = new DelegateList<DamageSenderDelegate>();
	public DelegateList<DamageSenderDelegate> damageDestroyDelegate = new DelegateList<DamageSenderDelegate>();	
			
	void Start ()
	{	}
	
	void Awake ()
	{
		// Runs before Start and overrides any value set in the inspector with 1.
		hitDamage = 1;
	}

	void Update ()
	{	}
	
	void OnDestroy()
	{
		// A callback may remove itself while the loop runs. When the count changes, i is stepped
		// back so the entry that shifted into slot i is still called. With three callbacks where
		// the first removes itself, the second moves to index 0, and i-- followed by i++ visits
		// index 0 again.
		if(damageDestroyDelegate.Count != 0)
        {
  			for(int i = 0;i < damageDestroyDelegate.Count;i++)
			{               
				int countNow = damageDestroyDelegate.Count;
                damageDestroyDelegate[i](this);
				
				//if damageSender is destroy
				if(countNow != damageDestroyDelegate.Count)
				{
					i--;
				}
			}
        }	
		
		// Unsubscribes from every start actor, so a destroyed sender is not called back by their
		// events.
		removeAllPVPAttackDelegate();
	}
	
	public void removeDamage()
	{
		// Destroys only this component, not its GameObject; OnDestroy then fires the destroy
		// callbacks.
		Destroy(this);
	}

	public virtual void damageSetting(float damageIndex)
	{	}
	
	public virtual void damageTimeSetting(float time)
	{	}
	
	public virtual void onGamePlayUpDate (int frame)
	{	}	
	
	/// <summary>
	/// A null actor is ignored. An actor already in the list is neither added nor subscribed again,
	/// but onSetDamagePVPActor is still called on every call.
	/// </summary>
	public virtual void setDamagePVPActor(PVPActor actor)
	{
		if(actor == null)
			return;
		
		//set attack type if first time add attack
		if(pvpAttackStartActorList.Count == 0)
		{
			attackStartActorType = actor.actorType;
		}
		
		if(!pvpAttackStartActorList.Contains(actor))
		{			
			pvpAttackStartActorList.Add(actor);
			
			actor.onAttackDelegateList += onPVPAttackStartActorAttack;
			actor.onDeadDelegateList += onPVPAttackStartActorDead;
			actor.onDestroyDelegateList += onPVPAttackStartActorDestroy;
			actor.onHitDelegateList += onHitPVPAttackStartActor;
		}
		
		onSetDamagePVPActor();
	}
	
	protected virtual void onSetDamagePVPActor()
	{	}
	
	protected void removeAllPVPAttackDelegate()
	{
		if(pvpAttackStartActorList.Count == 0)
			return;
		
		// Only unsubscribes; the actors stay in pvpAttackStartActorList.
		foreach(PVPActor actor in pvpAttackStartActorList)
		{			
			actor.onAttackDelegateList -= onPVPAttackStartActorAttack;
			actor.onDeadDelegateList -= onPVPAttackStartActorDead;
			actor.onDestroyDelegateList -= onPVPAttackStartActorDestroy;
			actor.onHitDelegateList -= onHitPVPAttackStartActor;
		}
	}

	public virtual void onHitPVPAttackStartActor(GameObject obj)
	{	}
	
	public virtual void onPVPAttackStartActorAttack(GameObject obj)
	{	}
	
	public virtual void onPVPAttackStartActorDead(GameObject obj)
	{	}
	
	public virtual void onPVPAttackStartActorDestroy(GameObject obj)
	{		
		PVPActor pvpActor = obj.GetComponent<PVPActor>();
		// Dropping the destroyed actor means removeAllPVPAttackDelegate will not touch it later.
		pvpAttackStartActorList.Remove(pvpActor);
	}

	/// <summary>
	/// Fires every send callback in list order and then destroys the component, which in turn runs
	/// OnDestroy and its destroy callbacks. This loop does not step back when the count changes.
	/// </summary>
	public virtual void activityAndDestoryDamageSender ()
	{
		if(damageType==DamageType.Curse)
			Debug.Log("activityAndDestoryDamageSender");
		
		if(damageSendDelegate.Count != 0)
        {
  			for(int i = 0;i < damageSendDelegate.Count;i++)
			{               
				damageSendDelegate[i](this);
			}
        }	
		
		Destroy(this);
	}

	public virtual float getMoveSpeedValue()
	{	return 1f;	}
	
	public virtual float getAnimationSpeedValue()
	{	return 1f;	}
	
	public virtual int getNormalDamageValue()
	{	return 0;	}
	
	public virtual float getNormalPercentDamageValue()
	{	return 0f;	}
	
	public virtual int getFireDamageValue()
	{	return 0;	}

    public virtual int getRockDamageValue()
    { return 0; }

    public virtual float getPoisonShotDamageValue()
    { return 0f; }

	public virtual int getBarrelDamageValue()
	{	return 0;	}
	
	public virtual int getGravelDamageValue()
	{	return 0;	}

	public virtual int getTenArrowsDamageValue()
	{	return 0;	}
	
	public virtual float getRobberPercentCoin()
	{	return 0f;	}
	
	public virtual int getRobberCoin()
	{	return 0;	}
	
	public virtual float checkDefenceAttackPercent()
	{	return 0f;	}

	public virtual float getDamageIncreaseValue()
	{	return 0f;	}
	
	public virtual float getAttackIncreaseValue()
	{	return 0f;	}
	
	/// <summary>
	/// Returns the divertDamageToDino field, which subclasses may override.
	/// </summary>
	public virtual bool checkDivertDamageToDino()
	{	return divertDamageToDino;	}
	
	public virtual void restDamage()
	{	}
}
