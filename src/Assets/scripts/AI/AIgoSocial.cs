/*
 * Picks another settled villager, holds them in AIwaitSocial, walks over, then starts AIsocial for
 * both with one shared duration. If nobody qualifies, the AI ends at once. If the partner has left
 * the waiting AI by the time this person arrives, a brief hesitation is queued instead.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Scripts/AI/AIgoSocial")]
public class AIgoSocial : AIbase
{
	const float peopleWidth = 0.6f;


	People people;
	SLGwalker slgWalker;

	People targetPeople;
	AIcontroller targetPeopleAI;
	float targetX;


	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);

		people = slgPeople.people;
		slgWalker = slgPeople.slgWalker;


		if(getTargetPeople() == false)
		{
			ending();
			return;
		}

		informTargetPeopleWait();
		slgWalker.setTarget(targetX, -1);
	}

	public override string getGossipGroupName()
	{
		return "AIsocial";
	}


	private void Update()
	{
		if(aiCtrl == null)
			return;

		if(slgPeople.isInAir())
		{
			return;
		}

		if(slgWalker.isReachTarget)
		{
			informTargetPeopleStartSocial();
			ending();
		}
	}


	private bool getTargetPeople()
	{
		List<People> candidates = new List<People>();
		foreach(People p in slgPeopleManager.peopleInTribe)
		{
			if(p == people)
				continue;

			SLGpeople slgTarget = p.slgPeople;
			string aiName=  slgTarget.aiCtrl.getCurrentAIname();
			// Candidates must be running a resting or social AI and must have reached their walk
			// target.
			if(aiName == "AIidle" || aiName == "AIstayAtHome" || aiName == "AIstayAtTotem" ||
				aiName == "AIstayAtZoo" || aiName == "AIsocial")
			{
				if(slgTarget.slgWalker.isReachTarget)
				{
					candidates.Add(p);
				}
			}
		}

		if(candidates.Count < 1)
			return false;

		targetPeople = candidates[Random.Range(0, candidates.Count)];
		targetPeopleAI = targetPeople.slgPeople.aiCtrl;
		targetX = slgPeopleManager.getNearestAvailablePosition(targetPeople.transform.position.x, people.transform.position.x);

		return true;
	}

	private void informTargetPeopleWait()
	{
		// setAI replaces the partner's whole queue, so their queued plans are dropped.
		targetPeopleAI.setAI("AIwaitSocial", 20f);
	}

	private void informTargetPeopleStartSocial()
	{
		if(targetPeopleAI.getCurrentAIname() != "AIwaitSocial")
		{
			aiCtrl.addAI("AIhesitate", 0.1f);
		}
		else
		{
			// The duration comes from this person's neuroticism and is given to both, and the
			// partner is told who it talks to.
			float duration = AIcontroller.normalRoll(aiCtrl.neuroticism, 8f, 1.5f, 1);
			aiCtrl.addAI("AIsocial", duration);
			targetPeopleAI.setAI("AIsocial", duration);
			(targetPeopleAI.getCurrentAI() as AIsocial).setTargetPeople(slgPeople);
		}
	}
}
