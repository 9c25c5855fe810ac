/*
 * Sends the person toward home, the totem or a dino zoo, and leaves the matching stay AI queued.
 * When param[0] is true the target is random, and when it is false the target is the personality
 * favorite. setTarget rebuilds param with that flag plus the chosen target object, which
 * getGossipGroupName reads. The AI ends when the walker arrives.
 */
using UnityEngine;


[AddComponentMenu("Scripts/AI/AIgoFavorate")]
public class AIgoFavorate : AIbase
{
	ZooManager zooManager;

	People people;
	SLGwalker slgWalker;
	SLGtalker slgTalker;

	int targetType;
	float targetX;


	public override void begin(float duration, params object[] param)
	{
		if((bool)param[0])
		{
			targetType = Random.Range(0, 3);
		}
		else
		{
			// Fetched directly because favorite is read before base.begin runs.
			aiCtrl = GetComponent<AIcontroller>();
			targetType = aiCtrl.favorite;
		}
		base.begin(duration, param);

		zooManager = GameObject.Find("Managers").GetComponent<ZooManager>();

		people = slgPeople.people;
		slgWalker = slgPeople.slgWalker;
		slgTalker = slgPeople.slgTalker;

		setTarget();
	}

	protected override void applyMood()
	{
		float likeableLevel = aiCtrl.likeableLevel((AIcontroller.EmotionTargetType)aiCtrl.favorite);
		// Lowers disgust by the likeable level of the favorite target and lowers tension by 0.1
		// per neuroticism point.
		aiCtrl.disgustLevel -= likeableLevel;
		aiCtrl.tensionLevel -= 1 * aiCtrl.neuroticism * 0.1f;
		aiCtrl.updateMoods();
	}

	public override string getGossipGroupName()
	{
		if(targetType == 0)
		{
			return "AIstayAtHome";
		}
		else if(targetType == 1)
		{
			return "AIstayAtTotem";
		}
		else
		{
			if(param[1] == null || (param[1] as Zoo).dino == null)
			{
				return "AIstayAtZoo(woDino)";
			}
			else
			{
				return "AIstayAtZoo(wDino)";
			}
		}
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
			ending();
		}
	}


	private void setTarget()
	{
		float duration = AIcontroller.normalRoll(aiCtrl.neuroticism, 8f, 1.5f, 1);
		float anchor;
		float offsetRange;
		bool restoreParam = (bool)param[0];
		param = new object[2];
		param[0] = restoreParam;

		switch(targetType)
		{
			case 0:
				// A homeless person falls through to the zoo case.
				House house = houseManager.getHouseByPeople(slgPeople.people.data.id);
				if(house == null)
				{
					targetType = 2;
					goto default;
				}
				anchor = house.transform.Find("Door").position.x;
				offsetRange = 1.4f;
				param[1] = house;
				slgTalker.say("emote:HomeBubble", 1.5f);
				aiCtrl.addAI("AIstayAtHome", duration, param[1]);
				break;

			case 1:
				Totem totem = GameObject.Find("Totem(Clone)").GetComponent<Totem>();
				anchor = 0;
				offsetRange = 1.6f;
				param[1] = totem;
				slgTalker.say("emote:TotemBubble", 1.5f);
				aiCtrl.addAI("AIstayAtTotem", duration, param[1]);
				break;

			default:
				Zoo sZoo;
				// With no zoos the person still heads to zoo position 1, and param[1] stays null,
				// which gives the woDino gossip group.
				if(zooManager.zoos.Count == 0)
				{
					param[1] = null;
					anchor = ZooManager.getPositionX(1);
				}
				else
				{
					sZoo = zooManager.zoos[Random.Range(0, zooManager.zoos.Count)];
					param[1] = sZoo;
					anchor = ZooManager.getPositionX(sZoo.positionID);
				}
				offsetRange = 4.7f;
				slgTalker.say("emote:DinoZooBubble", 1.5f);
				aiCtrl.addAI("AIstayAtZoo", duration, param[1]);
				break;
		}

		// The offset spreads the spot around the anchor by up to 3 × range × extraversion/10,
		// about 7 units for a zoo at extraversion 5; extraversion 0 targets the anchor itself.
		float offset = Random.Range(-1f, 1f) + Random.Range(-1f, 1f) + Random.Range(-1f, 1f);
		targetX = slgPeopleManager.getNearestAvailablePosition(anchor + offset * offsetRange * aiCtrl.extraversion / 10,
            people.transform.position.x);

        slgWalker.setTarget(targetX, -1);
	}
}
