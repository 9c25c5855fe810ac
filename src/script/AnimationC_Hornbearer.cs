/*
 * Hornbearer variant of AnimationC_Soldier that overrides the clip hooks, while the base class
 * handles status tints and the upDateTime counter. inAttackAnimation makes the first attack after
 * running or idling play "attack_transition" before the attack clip; later attacks play the clip
 * directly. Run delay, attack choice and victory choice come from the PVPGameManager random list
 * indexed by upDateTime.
 */
using UnityEngine;

public class AnimationC_Hornbearer : AnimationC_Soldier, IAminationController
{

	/// <summary>
	/// Added to the counter in runAnimation so units with equal counter values can pick different
	/// start delays.
	/// </summary>
	public int randomSeed;

    bool inAttackAnimation;
	
	protected override void runAnimation()
	{
        inAttackAnimation = false;
        if (this.transform.localScale.x == -1)
        {
            this.transform.localScale = new Vector3(1, 1);
        }
		if (!this.sAnim.state.ToString().Contains("run") && !this.sAnim.state.ToString().Contains("rush"))
		{
			int num = this.pvpGameManager.randomList[(this.upDateTime + this.randomSeed) % this.pvpGameManager.randomList.Count];
            
            this.sAnim.state.SetAnimation(0, "run_01", false);
			// Example: an entry of 13 gives 13 % 5 = 3, so the looping run_01 is queued with a 0.3
			// delay after the first pass.
			this.sAnim.state.AddAnimation(0, "run_01", true, (float)(num % 5) * 0.1f);
        
		}
	}
	
	
	protected override void attackAnimation()
	{
        if (this.transform.localScale.x == -1)
        {
            this.transform.localScale = new Vector3(1, 1);
        }
		if (!this.sAnim.state.ToString().Contains("attack"))
		{
			int num = this.pvpGameManager.randomList[this.upDateTime % this.pvpGameManager.randomList.Count];
            string str = "attack_" + (num % 10 + 1).ToString("00");
			// Both branches queue idle afterwards; only the first swing of a sequence gets the
			// transition.
			if (!inAttackAnimation)
			{
                inAttackAnimation = true;
				this.sAnim.state.SetAnimation(0, "attack_transition", false);
				this.sAnim.state.AddAnimation(0, str, false, 0f);
			}else
            {
                this.sAnim.state.SetAnimation(0, str, false);
            }
			this.sAnim.state.AddAnimation(0, "idle", true, 0f);
		}
	}
	
	protected override void deadAnimation()
	{
		if (!this.sAnim.state.ToString().Contains("dead"))
		{
			this.sAnim.state.TimeScale = 1f;
			// Below 0.3 picks dead_01 (about 30%), below 0.65 picks dead_02 (35%), and anything
			// else picks dead_03.
			float num = Random.Range(0f, 1f);
			if (num < 0.3f)
			{
				this.sAnim.state.SetAnimation(0, "dead_01", false);
			}
			else if (num < 0.65f)
			{
				this.sAnim.state.SetAnimation(0, "dead_02", false);
			}
			else
			{
				this.sAnim.state.SetAnimation(0, "dead_03", false);
			}
		}
	}
	
	
	protected override void idleAnimation()
	{
        // Clears the flag so the next attack starts with the transition again.
        inAttackAnimation = false;
		if (!this.sAnim.state.ToString().Contains("idle"))
		{
			this.sAnim.state.SetAnimation(0, "idle", true);
		}
	}
	
	protected override void retreatAfterDeadAnimation()
	{
		// Checking both names keeps get_up, or the run_leave loop queued after it, from
		// restarting.
		if (!this.sAnim.state.ToString().Contains("get_up") && !this.sAnim.state.ToString().Contains("leave"))
		{
			this.sAnim.state.TimeScale = 1f;
			this.sAnim.state.SetAnimation(0, "get_up_03", false);
			this.sAnim.state.AddAnimation(0, "run_leave_03", true, 0f);
		}
	}
	
	
	protected override void retreatAnimation()
	{
		if (!this.sAnim.state.ToString().Contains("retreat"))
		{
			this.sAnim.state.SetAnimation(0, "retreat", false);
		}
	}

    protected override void victoryAnimation()
    {
        if (!this.sAnim.state.ToString().Contains("victory"))
        {
                int num = this.pvpGameManager.randomList[this.upDateTime % this.pvpGameManager.randomList.Count];
                string str = "victory_" + (num % 5 + 1).ToString("00");
                this.sAnim.state.SetAnimation(0, str, false);
                // The chosen clip is queued to repeat three more times as loops before idle.
                this.sAnim.state.AddAnimation(0, str, true, 0f);
                this.sAnim.state.AddAnimation(0, str, true, 0f);
                this.sAnim.state.AddAnimation(0, str, true, 0f);
                this.sAnim.state.AddAnimation(0, "idle", true, 0f);
        }
    }

}
