/*
 * Runs an NPC that alternates between standing still and short walks, with dragging locked for the
 * whole run. begin caches components and seeds disgust and tension, and Update then drives a
 * two-stage loop. In idle it counts movementTimer down and, when that expires, either ends or
 * picks the next move; in wander it waits for the walker to arrive. Every pick raises movementCnt,
 * which checkEnding passes to AIcontroller.normalTossing to decide when the behaviour finishes.
 */
using UnityEngine;

public class AInpcStone : AIbase
{
	private enum NPCstoneStages
	{
		idle,
		wander
	}

	private People people;

	private SLGwalker slgWalker;

	private SkeletonAnimation sAnim;

	private NPCstoneStages stage;

	/// <summary>
	/// Number of moves picked so far, idle or wander; only checkEnding reads it.
	/// </summary>
	private int movementCnt;

	private float movementTimer;

	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);
		people = slgPeople.people;
		slgWalker = slgPeople.slgWalker;
		sAnim = people.sAnim;
		slgPeople.slgDrager.dragLock = true;
		stage = NPCstoneStages.idle;
		movementCnt = 0;
		movementTimer = 0f;
		aiCtrl.disgustLevel = AIcontroller.normalRoll(0, 0.5f, 2f, -5f);
		aiCtrl.tensionLevel = AIcontroller.normalRoll(0, -2.5f, 3f, -5f);
	}

	public override string getGossipGroupName()
	{
		// Random.Range(0, 2) returns 0 or 1, so each level's sign flips with even odds,
		// independently, on every call.
		aiCtrl.disgustLevel *= ((Random.Range(0, 2) >= 1) ? (-1) : 1);
		aiCtrl.tensionLevel *= ((Random.Range(0, 2) >= 1) ? (-1) : 1);
		return "AIhint(TotemEditDialog)";
	}

	private void Update()
	{
		if (aiCtrl == null)
		{
			return;
		}
		switch (stage)
		{
		case NPCstoneStages.idle:
			movementTimer -= Time.deltaTime;
			if (movementTimer < 0f)
			{
				if (checkEnding())
				{
					break;
				}
				// Random.Range(0, 5) gives 0 to 4, and values 0 to 3 walk, so four picks in five
				// are a wander.
				if (Random.Range(0, 5) < 4)
				{
					pickWanderMovement();
				}
				else
				{
					pickIdleMovement();
				}
			}
			break;
		case NPCstoneStages.wander:
			if (slgWalker.isReachTarget)
			{
				if (checkEnding())
				{
					break;
				}
				pickIdleMovement();
			}
			break;
		}
	}

	private void pickIdleMovement()
	{
		slgWalker.stop();
		int[] weights = new int[4] { 30, 5, 5, 5 };
		int num = AIcontroller.selectFromWeights(weights);
		// Index 0 only waits 2.5 to 6 seconds; 1 to 3 each queue one happy animation three times
		// before looping idle, then wait 2.5 to 9 seconds.
		switch (num)
		{
		case 0:
			movementTimer = Random.Range(2.5f, 6f);
			break;
		case 1:
			sAnim.state.SetAnimation(0, "action_happy_01", loop: false);
			sAnim.state.AddAnimation(0, "action_happy_01", loop: false, 0f);
			sAnim.state.AddAnimation(0, "action_happy_01", loop: false, 0f);
			sAnim.state.AddAnimation(0, "idle_village", loop: true, 0f);
			movementTimer = Random.Range(2.5f, 9f);
			break;
		case 2:
			sAnim.state.SetAnimation(0, "action_happy_02", loop: false);
			sAnim.state.AddAnimation(0, "action_happy_02", loop: false, 0f);
			sAnim.state.AddAnimation(0, "action_happy_02", loop: false, 0f);
			sAnim.state.AddAnimation(0, "idle_village", loop: true, 0f);
			movementTimer = Random.Range(2.5f, 9f);
			break;
		case 3:
			sAnim.state.SetAnimation(0, "action_happy_03", loop: false);
			sAnim.state.AddAnimation(0, "action_happy_03", loop: false, 0f);
			sAnim.state.AddAnimation(0, "action_happy_03", loop: false, 0f);
			sAnim.state.AddAnimation(0, "idle_village", loop: true, 0f);
			movementTimer = Random.Range(2.5f, 9f);
			break;
		}
		stage = NPCstoneStages.idle;
		movementCnt++;
	}

	private void pickWanderMovement()
	{
		float position = AIcontroller.potentialWalk(people.transform.position.x, 0f, 2.5f, 4f);
		slgWalker.setTarget(position, 1);
		stage = NPCstoneStages.wander;
		movementCnt++;
	}

	private bool checkEnding()
	{
		bool flag = AIcontroller.normalTossing(movementCnt, 2f, 5);
		if (flag)
		{
			ending();
		}
		return flag;
	}
}
