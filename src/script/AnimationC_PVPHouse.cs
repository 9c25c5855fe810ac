/*
 * Animates a PVP house building whose Spine skeleton sits on a child object. Only houses whose
 * House info has type 3 play an attack clip, so init must supply that info before the first attack
 * request. Status effects work through animation speed. ConcussiveShot stops the skeleton with
 * time scale 0, normalAnimation sets it back to 1 when _animationType leaves the normal state, and
 * Invincible is recorded after restoring normal speed.
 */
using System;
using UnityEngine;

 public class AnimationC_PVPHouse : MonoBehaviour, IAminationController
{
	private SkeletonAnimation sAnim;
	
	private DamageType _animationType;
	
	private Transform invincibleEffect;

    private House houseInfo;
	
	
	private void Start()
	{
        // GetComponentInChildren also searches this object itself.
        this.sAnim = this.transform.GetComponentInChildren<SkeletonAnimation>();
	}
	
	
	private void Update()
	{
	}
	
	public void init(House info)
    {
        this.houseInfo = info;
    }
	
	public void pause()
	{
	}
	
	
	public void playAttackAnimation(DamageType _type)
	{
		if (_type == DamageType.Invincible)
		{
			this.invincibleAnimation();
			return;
		}
		// The early return means a stunned house neither resumes speed nor attacks.
		if (_type == DamageType.ConcussiveShot)
		{
			this.concussiveShot();
			return;
		}
		this.normalAnimation();
        if (this.houseInfo.type == 3)
        {
            // The whole state text is compared, not a substring.
            if(this.sAnim.state.ToString() != "attack")
            {
                this.sAnim.state.SetAnimation(0, "attack", false);    
            }
        }
	}
	
	
	public void playDeadAnimation(DamageType _type)
    {
        this.normalAnimation();
        // Speed is restored before the collapse, so a stunned house still falls.
        this.deadAnimation();
    }
	
	
	public void playRetreatAnimation(DamageType _type)
	{
		this.normalAnimation();
		this.retreatAnimation();
	}
	
	
	public void playRunAnimation(DamageType _type)
	{
		if (_type == DamageType.Invincible)
		{
			this.invincibleAnimation();
			return;
		}
		this.normalAnimation();
	}
	
	
	public void playIdleAnimation(DamageType _type)
	{
		if (_type == DamageType.Invincible)
		{
			this.invincibleAnimation();
			return;
		}
		this.normalAnimation();
	}
	
	
	public void playVictoryAnimation(DamageType _type)
	{
		this.victoryAnimation();
	}

    public void playRestreatAfterDeadAnimation(DamageType _type){}

    public void playSkillAnimation(DamageType _type){}
	
	
	public void setAnimationSpeed(float speed)
	{
		this.sAnim.timeScale = speed;
	}
	
	
	private void runAnimation()
	{
	}
	
	
	private void attackAnimation()
	{
	}
	
	
	/// <summary>
	/// Collapse plays once and isn't restarted by later calls.
	/// </summary>
	private void deadAnimation()
    {
        if (!this.sAnim.state.ToString().Contains("collapse"))
		{
			this.sAnim.state.SetAnimation(0, "collapse", false);
		}
	}
	
	
	private void idleAnimation()
	{
	}
	
	
	private void victoryAnimation()
	{
	}
	
	
	private void retreatAnimation()
	{
	}
	
	
	private void concussiveShot()
	{
		// Time scale 0 holds the house on its current frame until a normal request restores it.
		if (this._animationType != DamageType.ConcussiveShot)
		{
			this.setAnimationSpeed(0f);
			this._animationType = DamageType.ConcussiveShot;
		}
	}
	
	
	private void invincibleAnimation()
	{
		if (this._animationType != DamageType.Invincible)
		{
            // Drops any concussion stop before marking the house invincible.
            this.normalAnimation();
			this._animationType = DamageType.Invincible;
		}
	}
	
	
	private void normalAnimation()
	{
		if (this._animationType != DamageType.Normal)
		{
			this.setAnimationSpeed(1f);
			this._animationType = DamageType.Normal;
		}
	}
}
