/*
 * Base controller for soldier units on a Spine skeleton. The public play methods turn a status
 * into a tint and decide whether the state's clip runs. The clip itself comes from virtual hooks
 * that subclasses override, since the base hooks do nothing. animationType records the current
 * tint so each colour is applied once per change, and upDateTime counts run, idle and attack
 * requests for subclasses that index the PVPGameManager random list.
 */
using UnityEngine;

public class AnimationC_Soldier : MonoBehaviour, IAminationController
{
	protected SkeletonAnimation sAnim;

    protected DamageType animationType;
	
	protected PVPGameManager pvpGameManager;
	
	protected int upDateTime;
	
	
	private void Start()
	{
		this.sAnim = base.GetComponent<SkeletonAnimation>();
		// Takes the runtime manager on Start; subclasses read its randomList.
		this.pvpGameManager = PVPGameManager.getRuntime();
	}
	
	
	public void pause()
	{
	}
	
	
	public void playAttackAnimation(DamageType _type)
    {
		// Freeze and PoisonShot only tint and then fall through to the attack. Mucus and Shock
		// leave the unit idling and return before the attack and before the counter step.
		if (_type == DamageType.Freeze)
		{
			this.freezeAnimation();
		}
		else if (_type == DamageType.PoisonShot)
		{
			this.posinFogAnimation();
		}
		else if (_type == DamageType.Mucus)
		{
			this.mucusAnimation();
			return;
		}
		else if (_type == DamageType.Shock)
		{
			this.idleAnimation();
			return;
		}
		else
		{
			this.normalAnimation();
		}
        this.attackAnimation();
		this.upDateTime++;
	}
	
	
	public void playDeadAnimation(DamageType _type)
	{
		// Tint returns to normal and speed to 1 first, so a slowed or tinted unit plays its death
		// at full speed and colour.
		this.normalAnimation();
		this.setAnimationSpeed(1f);
		this.deadAnimation();
	}

    public void playRestreatAfterDeadAnimation(DamageType _type)
    {
        this.normalAnimation();
        this.setAnimationSpeed(1f);
        this.retreatAfterDeadAnimation();
    }
	
	
	public void playRetreatAnimation(DamageType _type)
	{
		this.normalAnimation();
		this.setAnimationSpeed(1f);
		this.retreatAnimation();
	}
	
	
	public void playRunAnimation(DamageType _type)
	{
		if (_type == DamageType.Freeze)
		{
			this.freezeAnimation();
		}
		else if (_type == DamageType.PoisonShot)
		{
			this.posinFogAnimation();
		}
		else if (_type == DamageType.Mucus)
		{
			this.mucusAnimation();
			return;
		}
		else if (_type == DamageType.Shock)
		{
			this.idleAnimation();
			return;
		}
		else
		{
			this.normalAnimation();
		}
		// Same status handling as attack, ending in the run hook.
		this.runAnimation();
		this.upDateTime++;
	}
	
	
	public void playIdleAnimation(DamageType _type)
	{
		if (_type == DamageType.Freeze)
		{
			this.freezeAnimation();
		}
		else if (_type == DamageType.PoisonShot)
		{
			this.posinFogAnimation();
		}
		else if (_type == DamageType.Mucus)
		{
			this.mucusAnimation();
			return;
		}
		else if (_type == DamageType.Shock)
		{
			// Shock idles without touching the tint, so any earlier tint stays.
			this.idleAnimation();
			return;
		}
		else
		{
			this.normalAnimation();
		}
		// Runs for the normal, Freeze and PoisonShot paths; the counter still advances.
		this.idleAnimation();
		this.upDateTime++;
	}
	
	
	public void playVictoryAnimation(DamageType _type)
	{
		// Victory leaves tint and speed as they are.
		this.victoryAnimation();
	}
	
	
	public void setAnimationSpeed(float speed)
	{
		this.sAnim.timeScale = speed;
	}

    public void playSkillAnimation(DamageType _type){}
	
	
	protected virtual void runAnimation()
	{
	}
	
	
	protected virtual void attackAnimation() { }
	
	
	protected virtual void deadAnimation()
	{
		
	}
	
	
	protected virtual void idleAnimation()
	{
	}
	
	
	protected virtual void victoryAnimation()
	{
	}
	
	
	protected virtual void retreatAfterDeadAnimation()
	{
	}
	
	
	protected virtual void retreatAnimation()
	{
	}

    protected void freezeAnimation()
    {
        if (this.animationType != DamageType.Freeze)
        {
            this.sAnim.skeleton.R = 0.396f;
            this.sAnim.skeleton.G = 0.851f;
            this.animationType = DamageType.Freeze;
        }
    }

    protected void mucusAnimation()
    {
        if (this.animationType != DamageType.Mucus)
        {
            this.sAnim.skeleton.R = 0f;
            this.sAnim.skeleton.G = 1f;
            // Mucus forces idle once on entry; repeated Mucus requests after that play nothing.
            this.idleAnimation();
            this.animationType = DamageType.Mucus;
        }
    }

    protected void posinFogAnimation()
    {
        if (this.animationType != DamageType.PoisonShot)
        {
            // Red goes to 0 and green to 1, with blue untouched.
            this.sAnim.skeleton.R = 0f;
            this.sAnim.skeleton.G = 1f;
            this.animationType = DamageType.PoisonShot;
        }
    }

	protected void normalAnimation()
	{
		if (this.animationType != DamageType.Normal)
		{
			// Resets only red and green, the two channels the status tints change.
			this.sAnim.skeleton.R = 1f;
			this.sAnim.skeleton.G = 1f;

			this.animationType = DamageType.Normal;
		}
	}
}
