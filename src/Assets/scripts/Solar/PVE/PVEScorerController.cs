/*
 * Tracks up to three level challenges, keyed by the ChallengeType values, and turns them into a
 * star count. init chooses which challenges exist from startType, and updateChallenge feeds
 * progress into them. checkStarNumber adds 1 star for passing, 1 for the time limit and 2 for the
 * soldier limit. A challenge that was not created counts as earned, and a startType of 4 or more
 * gives the full 4 stars.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVEScorerController : MonoBehaviour {

	public enum ChallengeType{
		PassLevelChallenge = 0,
		TimerChallenge = 1,
		SoldierChallenge = 2
	}

	public int startType = 0;
	private Dictionary<int, ChallengeInfoObject> challengeList = new Dictionary<int, ChallengeInfoObject>();


	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// A startType of 0 creates all three challenges, 1 creates time and soldier, 2 creates only
	/// soldier, and 3 creates only time. Calling init again throws, since Dictionary.Add rejects
	/// keys that already exist.
	/// </summary>
	public void init(float soldierNum, float timerTarget, int startType = 0)
	{
		this.startType = startType;

		if(startType >= 4)
		{
			return;
		}

		if(startType < 1)
		{
			ChallengeInfoObject passLevel = new ChallengeInfoObject(0);
			challengeList.Add(0, passLevel);
		}
		if(startType != 2)
		{
			ChallengeInfoObject timeLimit = new ChallengeInfoObject(1, timerTarget);
			challengeList.Add(1, timeLimit);
		}
		if(startType != 3)
		{
			ChallengeInfoObject soldierLimit = new ChallengeInfoObject(2, soldierNum);
			challengeList.Add(2, soldierLimit);
		}
	}

	//这里的chelengeValue,在时间为float,注意传入数值为已用时间数值 soldier为int.通关为bool
	public void updateChallenge(ChallengeType type, float chelengeValue)
	{
		if(!challengeList.ContainsKey((int)type))
		{
			return;
		}

		ChallengeInfoObject challengeObject = challengeList[(int)type];

		switch(type)
		{
		case ChallengeType.PassLevelChallenge:
		{
			if(chelengeValue == 1)
			{
				challengeObject.finished = true;
			}
			else
			{
				challengeObject.finished = false;
			}
		}		
		break;
		case ChallengeType.SoldierChallenge:
		{
			// Soldier counts accumulate, and the challenge holds while the total stays at or below
			// the target.
			challengeObject.count = challengeObject.count + chelengeValue;
			if(challengeObject.targetCount < challengeObject.count)
			{	
				challengeObject.finished = false;
			}
			else
			{
				challengeObject.finished = true;
			}
		}
		break;
		case ChallengeType.TimerChallenge:
		{
			// The value replaces the elapsed time. The challenge holds only while that time is
			// strictly below the target, so 60 against a target of 60 fails.
			challengeObject.count = chelengeValue;
			if(challengeObject.targetCount > challengeObject.count)
			{
				challengeObject.finished = true;
			}
			else
			{
				challengeObject.finished = false;
			}
		}
		break;
		default:
			break;
		}
	}

	public bool checkChallengeWithType(ChallengeType type)
	{
		// Throws KeyNotFoundException for a challenge that init did not create.
		ChallengeInfoObject challengeObject = challengeList[(int)type];
		return challengeObject.finished;
	}

	public int checkStarNumber()
	{
		if(startType >= 4)
		{
			return 4; //实现三星后就是满分4星.
		}

		int starNumber = 0;
		ChallengeInfoObject challengeObject = null;

		if(challengeList.ContainsKey(0))
		{
			challengeObject = challengeList[0];
			starNumber = challengeObject.finished ? 1 : 0;
			// Failing the pass challenge gives 0 stars regardless of the others.
			if(starNumber == 0)
			{
				return 0;
			}
		}else{
			starNumber = 1;
		}

		if(challengeList.ContainsKey(1))
		{
			challengeObject = challengeList[1];
			starNumber += challengeObject.finished ? 1 : 0;
		}else{
			starNumber += 1;
		}

		if(challengeList.ContainsKey(2))
		{
			challengeObject = challengeList[2];
			starNumber += challengeObject.finished ? 2 : 0;
		}else{
			starNumber += 2;
		}

		return starNumber;
	}
}

public class ChallengeInfoObject
{
	public int type;
	public float count;
	public float targetCount;
	/// <summary>
	/// Starts true, so a challenge counts as met until updateChallenge says otherwise.
	/// </summary>
	public bool finished = true;

	public ChallengeInfoObject()
	{

	}
	public ChallengeInfoObject(int typeID , float targetCount = 0, float count = 0, bool finished = true)
	{
		init(typeID, targetCount, count, finished);
	}
	
	private void init(int typeID, float targetCount, float count, bool finished)
	{
		type = typeID;
		this.count = count;
		this.targetCount = targetCount;
		this.finished = finished;
	}
}
