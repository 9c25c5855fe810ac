/*
 * Walks a person in pause-and-wander loops around targetPosX, with dragging locked. Update reads
 * currentMovement as a state: 0 waits for arrival, then gossips, drinks and waits; 1 counts down
 * and walks again; any other value plays a hello and falls back to 1. stopSearching freezes the
 * loop, and eventIssueing keeps the EventIssuer bubble shown. ending unlocks dragging and clears
 * gossipParams.
 */
using UnityEngine;

public class AIsearch : AIbase
{
	private const float yellTime = 2.5f;

	protected TribalManager tribalManager;

	protected People people;

	protected SLGwalker slgWalker;

	protected SLGdrager slgDrager;

	protected SLGtalker slgTalker;

	protected SkeletonAnimation sAnim;

	protected float targetPosX;

	protected bool eventIssueing;

	protected bool stopSearching;

	private float movementTimer;

	protected int currentMovement;

	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);
		tribalManager = houseManager.GetComponent<TribalManager>();
		people = slgPeople.people;
		slgWalker = slgPeople.slgWalker;
		slgDrager = slgPeople.slgDrager;
		slgTalker = slgPeople.slgTalker;
		sAnim = slgPeople.people.sAnim;
		// param[2] must be a boxed float; unboxing any other type throws InvalidCastException.
		targetPosX = (float)param[2];
		slgWalker.stop();
		slgDrager.dragLock = true;
		slgTalker.clear();
		currentMovement = 0;
	}

	protected virtual void Update()
	{
		if (aiCtrl == null)
		{
			return;
		}
		if (stopSearching)
		{
			return;
		}
		if (eventIssueing && slgTalker.currentDialogBubble == null)
		{
			slgTalker.say("EventIssuer", -1f);
		}
		if (currentMovement == 0)
		{
			if (slgWalker.isReachTarget)
			{
				slgPeople.startGossiping(base.gameObject);
				movementTimer = 2.5f;
				sAnim.state.SetAnimation(0, "action_drink", loop: false);
				sAnim.state.AddAnimation(0, "idle_village", loop: true, -0.033f);
				// Total wait is 4.1 to 4.7 seconds.
				movementTimer = 2.9f + Random.Range(1.2f, 1.8f);
				currentMovement = 1;
			}
		}
		else if (currentMovement == 1)
		{
			movementTimer -= Time.deltaTime;
			if (movementTimer < 0f)
			{
				// potentialWalk's result is added to the current x, so here it acts as an offset.
				slgWalker.setTarget(base.transform.position.x + AIcontroller.potentialWalk(base.transform.position.x, targetPosX, 1.8f, 6f), -1);
				currentMovement = 0;
			}
		}
		else
		{
			movementTimer -= Time.deltaTime;
			if (sAnim.state.GetCurrent(0) == null || sAnim.state.GetCurrent(0).ToString() != "action_hello")
			{
				sAnim.state.SetAnimation(0, "action_hello", loop: false);
				sAnim.state.AddAnimation(0, "idle_village", loop: true, -0.033f);
				movementTimer = 3.2f;
				currentMovement = 1;
			}
		}
	}

	public override void ending()
	{
		slgDrager.dragLock = false;
		aiCtrl.gossipParams = null;
		base.ending();
	}
}
