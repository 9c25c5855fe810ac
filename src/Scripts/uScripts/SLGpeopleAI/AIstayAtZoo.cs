/*
 * Keeps an idling person facing a zoo whenever it is grounded and not walking.
 */
using UnityEngine;

public class AIstayAtZoo : AIidle
{
	private Vector3 targetZooPos;

	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);
		targetZooPos = (param[0] as Zoo).transform.position;
	}

	public override string getGossipGroupName()
	{
		// A missing zoo, or one without a dino, selects the woDino group.
		if (param[0] == null || (param[0] as Zoo).dino == null)
		{
			return "AIstayAtZoo(woDino)";
		}
		return "AIstayAtZoo(wDino)";
	}

	private void Update()
	{
		if (!slgPeople.isInAir() && !slgPeople.isWalking())
		{
			faceToTarget(targetZooPos);
		}
	}
}
