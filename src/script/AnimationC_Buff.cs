/*
 * Shows and removes a two-part status effect on a unit as buffs arrive through onbuffGet. Start
 * loads the two effect prefabs. A Violent buff creates both under the unit's "BuffLayer" child,
 * placed from "StatusEffectPoint". Freeze or Mucus asks both instances to end. _animationType
 * records that the Violent visuals are up, and AnimationC_BuffAbility on the first instance calls
 * back when it is destroyed so a later Violent buff can spawn them again.
 */
using System;
using UnityEngine;

 public class AnimationC_Buff : MonoBehaviour
{
	
	private Transform effectPoint;
	
	private Transform effectObject;
	
	private Transform violentEffect_A;
	
	private Transform violentEffect_B;
	
	private Transform v_A;
	
	private Transform v_B;
	
	/// <summary>
	/// Set to Violent while the effect instances are up and back to Normal by buffOver; it gates
	/// violentAnimation so repeated Violent buffs don't stack instances.
	/// </summary>
	private DamageType _animationType;
	
	
	private void Start()
	{
		this.violentEffect_A = Resources.Load<Transform>("Ability/Ability_110_A");
		this.violentEffect_B = Resources.Load<Transform>("Ability/Ability_110_B");
	}
	
	
	private void Update()
	{
	}
	
	
	/// <summary>
	/// Buff types other than Freeze, Violent and Mucus are ignored here.
	/// </summary>
	public void onbuffGet(DamageType _type)
	{
		if (_type == DamageType.Freeze)
		{
			this.violenteffectDestroy();
		}
		else if (_type == DamageType.Violent)
		{
			this.violentAnimation();
		}
		else if (_type == DamageType.Mucus)
		{
			this.violenteffectDestroy();
		}
	}
	
	
	private void check()
	{
		this.effectPoint = base.transform.FindChild("StatusEffectPoint");
	}
	
	
	private void violentAnimation()
	{
		Debug.Log("IN Soldier ViolentAnimation ING !!!!");
		if (this._animationType != DamageType.Violent)
		{
			Debug.Log("IN Soldier ViolentAnimation ");
			// Earlier instances are asked to end first; the null checks below reuse an instance
			// that still exists instead of creating a second one.
			this.violenteffectDestroy();
			// effectPoint is looked up again on every activation because both effect positions are
			// taken from it.
			this.check();
			if (this.v_A == null)
			{
				this.v_A = (UnityEngine.Object.Instantiate(this.violentEffect_A, this.effectPoint.position, Quaternion.identity) as Transform);
			}
			if (this.v_B == null)
			{
				// The second effect sits at the unit's own x and y but takes its depth from the
				// effect point.
				this.v_B = (UnityEngine.Object.Instantiate(this.violentEffect_B, new Vector3(base.transform.position.x, base.transform.position.y, this.effectPoint.position.z), Quaternion.identity) as Transform);
			}
			v_A.parent = base.transform.FindChild("BuffLayer");
			v_B.parent = base.transform.FindChild("BuffLayer");
			// When the first instance is destroyed, its OnDestroy runs buffOver, resetting the
			// state so the next Violent buff plays again.
			this.v_A.GetComponent<AnimationC_BuffAbility>().overDelegate += buffOver;
			this._animationType = DamageType.Violent;
		}
	}
	
	
	private void violenteffectDestroy()
	{
		if (this.v_A != null)
		{
			this.v_A.GetComponent<AbilityEffectController>().endStepEnd();
		}
		if (this.v_B != null)
		{
			this.v_B.GetComponent<AbilityEffectController>().endStepEnd();
		}
		
	}
	
	private void buffOver(GameObject go){
		_animationType = DamageType.Normal;
	}
	
	
}


 /// <summary>
 /// Lifetime helper for a spawned ability effect. Callers or animation events set the Animator
 /// "LoopOver" flag to leave the loop, endStepEnd destroys the object, and OnDestroy passes this
 /// GameObject to every registered listener.
 /// </summary>
 public class AnimationC_BuffAbility : MonoBehaviour
{
	private Animator animator;

	public bool loopAbility;

	public DelegateList<VoidDelegate> overDelegate = new DelegateList<VoidDelegate>();
	
	private void Start()
	{
		this.animator = base.GetComponent<Animator>();
	}
	
	
	private void Update()
	{
	}
	
	private void OnDestroy()
	{
		if (this.overDelegate.Count != 0)
		{
			foreach (VoidDelegate current in this.overDelegate)
			{
				current(base.gameObject);
			}
		}
	}
	
	
	public void setLoopTime(float time)
	{
	}
	
	
	public void startStepEnd()
	{
	}
	
	
	public void endStepEnd()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
	
	
	public void loopSetpEnd()
	{
		// Looping abilities keep cycling; non-looping ones leave the loop at the first loop-step
		// end.
		if (!this.loopAbility)
		{
			this.animator.SetBool("LoopOver", true);
		}
	}
	
	
	public void hitTarget()
	{
		this.animator.SetBool("LoopOver", true);
	}
	
	
	public void stopLoop()
	{
		this.animator.SetBool("LoopOver", true);
	}
}
