/*
 * Shows people chatting. On each frame where the person is grounded and has arrived, chat
 * alternates a blank bubble with a random emote, each turn lasting 1.5 to 3 seconds, and the
 * behaviour ends after duration. setTargetPeople makes this side the follower, which also keeps
 * facing its partner. Time spent in the air or walking is skipped, so it does not count toward
 * duration.
 */
using UnityEngine;

public class AIsocial : AIbase
{
	private SLGwalker slgWalker;

	private SLGtalker slgTalker;

	private bool slave;

	private People targetPeople;

	private bool silent;

	private float chatTimer;

	/// <summary>
	/// -1 makes the first chat call act at once.
	/// </summary>
	private float chatTimerMax = -1f;

	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);
		slgWalker = slgPeople.slgWalker;
		slgTalker = slgPeople.slgTalker;
		StartCoroutine(AIidle.idleAnim(slgPeople, new string[4] { "action_happy_02", "action_happy_01", "action_happy_04", "action_happy_05" }, -1f));
	}

	protected override void applyMood()
	{
		float num = aiCtrl.likeableLevel(AIcontroller.EmotionTargetType.social);
		aiCtrl.disgustLevel -= num;
		aiCtrl.tensionLevel -= 1f * aiCtrl.neuroticism * 0.1f;
		aiCtrl.updateMoods();
	}

	public void setTargetPeople(SLGpeople targetSLGpeople)
	{
		targetPeople = targetSLGpeople.people;
		slave = true;
		// Starting silent offsets the follower, so it blanks while a leader, which starts not
		// silent, speaks.
		silent = true;
		aiCtrl.addAI("AIhesitate", Random.Range(0.1f, 0.6f));
	}

	public override void ending()
	{
		slgTalker.say(string.Empty, -1f);
		base.ending();
	}

	private void Update()
	{
		if (aiCtrl == null || slgPeople.isInAir() || !slgWalker.isReachTarget)
		{
			return;
		}
		if (slave)
		{
			socialSlave();
		}
		else
		{
			socialMaster();
		}
		timer += Time.deltaTime;
		if (timer > duration)
		{
			ending();
		}
	}

	private void socialSlave()
	{
		if (targetPeople != null)
		{
			faceToTarget(targetPeople.transform);
			chat();
		}
	}

	private void socialMaster()
	{
		chat();
	}

	private void chat()
	{
		chatTimer += Time.deltaTime;
		if (chatTimer > chatTimerMax)
		{
			if (silent)
			{
				slgTalker.say(string.Empty, -1f);
			}
			else
			{
				saySomething();
			}
			silent = !silent;
			rollChatTimer();
			chatTimer = 0f;
		}
	}

	private void rollChatTimer()
	{
		chatTimerMax = Random.Range(1.5f, 3f);
	}

	private void saySomething()
	{
		string[] array = new string[5] { "Gossiping1", "Gossiping2", "Gossiping3", "HappyBubble1", "HappyBubble2" };
		// The int overload excludes the upper bound, giving an index of 0 to 4.
		int num = Random.Range(0, array.Length);
		slgTalker.say("emote:" + array[num], -1f);
	}
}
