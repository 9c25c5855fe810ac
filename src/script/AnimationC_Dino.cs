/*
 * Drives a dinosaur unit's Spine skeleton through the IAminationController calls. Each run, idle
 * or attack request first passes its status through effectSetAndCheckAnimationIsNormal, which
 * tints the skeleton and decides whether the requested clip may play. animationType remembers the
 * current tint so it is applied only when it changes. The attack clip is chosen from the random
 * list of the PVPGameManager found on the "PVPManagers" object, indexed by upDateTime.
 */
using System;

using UnityEngine;

 public class AnimationC_Dino : MonoBehaviour, IAminationController
{

	private SkeletonAnimation sAnim;
	
	private DamageType animationType;
	
	private PVPGameManager pvpGameManager;
	
	/// <summary>
	/// Index into the manager's random list; it rises on every run, idle and attack request, even
	/// when no clip changes.
	/// </summary>
	private int upDateTime;

	/// <summary>
	/// Set after the first victory so later calls don't restart it.
	/// </summary>
	private bool victoryType;
	
	
	private void Start()
	{
		this.sAnim = base.GetComponent<SkeletonAnimation>();
		this.pvpGameManager = GameObject.Find("PVPManagers").GetComponent<PVPGameManager>();
	}
	
	
	private void Update()
	{
	}
	
	
	public void pause()
	{
	}
	
	
	public void playAttackAnimation(DamageType _type)
	{
		if (this.effectSetAndCheckAnimationIsNormal(_type))
		{
			this.attackAnimation();
		}
		this.upDateTime++;
	}
	
	
	public void playDeadAnimation(DamageType _type)
	{
		// Tint is reset and speed set to 1 before dying, so a frozen or poisoned unit doesn't keep
		// its colour.
		this.normalAnimation();
		this.setAnimationSpeed(1f);
		this.deadAnimation();
	}
	
	
	public void playRunAnimation(DamageType _type)
	{
		if (this.effectSetAndCheckAnimationIsNormal(_type))
		{
			this.runAnimation();
		}
		this.upDateTime++;
	}
	
	
	public void playIdleAnimation(DamageType _type)
	{
		if (this.effectSetAndCheckAnimationIsNormal(_type))
		{
			this.idleAnimation();
		}
		this.upDateTime++;
	}
	
	
	public void playVictoryAnimation(DamageType _type)
	{
		this.normalAnimation();
		this.setAnimationSpeed(1f);
		this.victoryAnimation();
	}
	
	
	public void playSkillAnimation(DamageType _type)
	{
		this.skillAnimation();
	}
	
	
	public void setAnimationSpeed(float speed)
	{
		this.sAnim.timeScale = speed;
	}
	
	
	public void playRetreatAnimation(DamageType _type)
	{
	}
	
	
	public void playRestreatAfterDeadAnimation(DamageType _type)
	{
	}
	
	
	public void attackAnimation()
	{
		// Skips when the state's text already names an attack clip, so repeated calls don't
		// restart a swing.
		if (!this.sAnim.state.ToString().Contains("attack"))
		{
			// Example: upDateTime 7 with a 5-entry list reads index 2; if that entry is 23, 23 %
			// 10 + 1 = 4 gives "attack_04", so non-negative entries give attack_01 to attack_10.
			int num = pvpGameManager.randomList[this.upDateTime % pvpGameManager.randomList.Count];
			string animationName = "attack_" + (num % 10 + 1).ToString("00");
			this.sAnim.state.SetAnimation(0, animationName, false);
			// The queued idle loops once the one-shot attack ends.
			this.sAnim.state.AddAnimation(0, "idle", true, 0f);
		}
	}
	
	
	public void skillAnimation()
	{
		if (!this.sAnim.state.ToString().Contains("skill"))
		{
			this.sAnim.state.SetAnimation(0, "skill", false);
			this.sAnim.state.AddAnimation(0, "idle", true, 0f);
		}
	}
	
	
	public void deadAnimation()
	{
		if (!this.sAnim.state.ToString().Contains("dead"))
		{
			this.sAnim.state.SetAnimation(0, "dead", false);
		}
	}
	
	
	public void idleAnimation()
	{
		if (!this.sAnim.state.ToString().Contains("idle"))
		{
			this.sAnim.state.SetAnimation(0, "idle", true);
		}
	}
	
	
	public void runAnimation()
	{

		if (!this.sAnim.state.ToString().Contains("walk"))
		{
			this.sAnim.state.SetAnimation(0, "walk", true);
		}
	}
	
	
	public void victoryAnimation()
	{
		if (!this.victoryType)
		{
			this.sAnim.state.SetAnimation(0, "victory", false);
			this.sAnim.state.AddAnimation(0, "idle", true, 0f);
			this.victoryType = true;
		}
	}
	
	
	/// <summary>
	/// Returns false for ConcussiveShot and Shock, where the unit only idles and the requested clip
	/// is skipped. Freeze and PoisonShot tint but still allow the clip, and every other type
	/// restores the normal tint.
	/// </summary>
	private bool effectSetAndCheckAnimationIsNormal(DamageType _type)
	{
		if (_type == DamageType.Freeze)
		{
			this.freezeAnimation();
			return true;
		}
		if (_type == DamageType.ConcussiveShot)
		{
			this.concussiveShot();
			return false;
		}
		if (_type == DamageType.PoisonShot)
		{
			this.poisonShotAnimation();
			return true;
		}
		if (_type == DamageType.Shock)
		{
			this.idleAnimation();
			return false;
		}
		this.normalAnimation();
		return true;
	}
	
	
	private void concussiveShot()
	{
		// Idles once on entering the stunned state; later calls leave whatever is playing.
		if (this.animationType != DamageType.ConcussiveShot)
		{
			this.idleAnimation();
			this.animationType = DamageType.ConcussiveShot;
		}
	}
	
	
	private void poisonShotAnimation()
	{
		if (this.animationType != DamageType.PoisonShot)
		{
			// Red goes to zero and green to full, with blue unchanged.
			this.sAnim.skeleton.R = 0f;
			this.sAnim.skeleton.G = 1f;
			this.animationType = DamageType.PoisonShot;
		}
	}
	
	
	private void freezeAnimation()
	{
		if (this.animationType != DamageType.Freeze)
		{
			// Fixed red and green values give the frozen tint; blue stays as it was.
			this.sAnim.skeleton.R = 0.396f;
			this.sAnim.skeleton.G = 0.851f;
			this.animationType = DamageType.Freeze;
		}
	}
	
	
	private void normalAnimation()
	{
		if (this.animationType != DamageType.Normal)
		{
			this.sAnim.skeleton.R = 1f;
			this.sAnim.skeleton.G = 1f;

			this.animationType = DamageType.Normal;
		}
	}
}
