/*
 * Makes a person dash in short hops behind a panic emote until a repeat budget runs out, then
 * clears the bubble and ends.
 */
using UnityEngine;

public class AIpanic : AIbase
{
	private People people;

	private SLGwalker slgWalker;

	private SLGtalker slgTalker;

	private float targetX;

	private int repeatMax;

	private int repeat;

	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);
		people = slgPeople.people;
		slgWalker = slgPeople.slgWalker;
		slgTalker = slgPeople.slgTalker;
		// Random.Range(-1, 2) yields -1, 0 or 1, so neuroticism 4 gives a budget of 2 to 4 further
		// hops.
		repeatMax = 1 + aiCtrl.neuroticism / 2 + Random.Range(-1, 2);
		repeat = 0;
		slgTalker.clear();
		slgTalker.say("emote:PanicBubble", -1f);
		setTargetX();
	}

	protected override void applyMood()
	{
		float num = aiCtrl.likeableLevel(AIcontroller.EmotionTargetType.excite);
		aiCtrl.disgustLevel -= num;
		aiCtrl.tensionLevel += 2f + 1f * (float)aiCtrl.neuroticism * 0.1f;
		aiCtrl.updateMoods();
	}

	private void Update()
	{
		if (aiCtrl == null)
		{
			return;
		}
		if (slgPeople.isInAir())
		{
			// -1 marks a hop cut short by being airborne, so landing starts a new hop and counts
			// it.
			targetX = -1f;
		}
		else if (slgWalker.isReachTarget || targetX == -1f)
		{
			repeat++;
			if (repeat > repeatMax)
			{
				slgTalker.say(string.Empty, -1f);
				ending();
			}
			else
			{
				setTargetX();
			}
		}
	}

	private void setTargetX()
	{
		// Three samples in [-1, 1], summed and halved, give a hop of 0 to 3 units, most often near
		// 1.5.
		float num = 1.5f + (Random.Range(-1f, 1f) + Random.Range(-1f, 1f) + Random.Range(-1f, 1f)) * 0.5f;
		targetX = people.transform.position.x;
		if (people.transform.localScale.x < 0f)
		{
			targetX += num;
		}
		else
		{
			targetX -= num;
		}
		slgWalker.setTarget(targetX, 3);
	}
}
