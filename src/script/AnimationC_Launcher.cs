/*
 * Launcher variant of AnimationC_Soldier that picks its own Spine clips: a single attack_01, a run
 * that leads into a two-stage spear rush, a random dead clip, and a victory clip from the
 * PVPGameManager random list. Its attack and idle hooks also advance upDateTime, on top of the
 * base class increment.
 */
using System;
using UnityEngine;

public class AnimationC_Launcher : AnimationC_Soldier, IAminationController
{
	protected override void attackAnimation()
	{
        if (this.transform.localScale.x == -1)
        {
            this.transform.localScale = new Vector3(1, 1);
        }
		if (!this.sAnim.state.ToString().Contains("attack"))
		{
            this.sAnim.state.SetAnimation(0, "attack_01", false);
        }
        // With the base playAttackAnimation increment, each attack request moves upDateTime by
        // two, even when an attack is already playing.
        this.upDateTime++;

	}
	
	
	protected override void deadAnimation()
	{
		if (!this.sAnim.state.ToString().Contains("dead"))
		{
			this.sAnim.state.TimeScale = 1f;
			// Thresholds split dead_01, dead_02 and dead_03 at about 30%, 35% and 35%.
			float num = UnityEngine.Random.Range(0f, 1f);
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
		if (!this.sAnim.state.ToString().Contains("idle"))
		{
			this.sAnim.state.SetAnimation(0, "idle", true);
		}
        this.upDateTime++;
	}
	
	
	protected override void runAnimation()
	{
        if (this.transform.localScale.x == -1)
        {
            this.transform.localScale = new Vector3(1, 1);
        }
		// Skipping while run or rush is current lets the looping spear_rush_02 continue instead of
		// restarting the sequence.
		if (!this.sAnim.state.ToString().Contains("run") && !this.sAnim.state.ToString().Contains("rush"))
		{
			this.sAnim.state.SetAnimation(0, "run_01", false);
			// run_01 plays once, then spear_rush_01 once, then spear_rush_02 loops.
			this.sAnim.state.AddAnimation(0, "spear_rush_01", false, 0f);
			this.sAnim.state.AddAnimation(0, "spear_rush_02", true, 0f);
		}
	}
	
	
	protected override void victoryAnimation()
	{
		if (!this.sAnim.state.ToString().Contains("victory"))
		{
			int num = this.pvpGameManager.randomList[this.upDateTime % this.pvpGameManager.randomList.Count];
			// num % 5 + 1 gives victory_01 to victory_05 for non-negative entries; an entry of 12
			// gives victory_03.
			string str = "victory_" + (num % 5 + 1).ToString("00");
			this.sAnim.state.SetAnimation(0, str, false);
			this.sAnim.state.AddAnimation(0, "idle", true, 0f);
		}
	}
	
	
	protected override void retreatAfterDeadAnimation()
	{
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
}
