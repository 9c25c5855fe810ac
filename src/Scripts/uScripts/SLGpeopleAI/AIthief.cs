/*
 * Drives the fleeing thief of a thief event. curMovement 0 is a stun after a tap, 1 is running
 * toward x 100 while dropping coins, and 2 is arrested. The chaser reads isStopping and calls
 * underArrest. ending unsubscribes onTap and queues AIfadeout.
 */
using System.Collections;
using UnityEngine;

public class AIthief : AIbase
{
	private const float coinDelay = 0.5f;

	private SLGwalker slgWalker;

	private SLGpeople eventIssuer;

	private Transform coinPrefab;

	private float coinTimer;

	/// <summary>
	/// Starts at 0 with movementTimer at 0, so the first Update already switches to running.
	/// </summary>
	private int curMovement;

	private float movementTimer;

	public override void begin(float duration, params object[] param)
	{
		base.begin(duration, param);
		slgWalker = slgPeople.slgWalker;
		eventIssuer = param[0] as SLGpeople;
		coinPrefab = Resources.Load<Transform>("Tribe/ThiefCoin");
		UIEventListener component = GetComponent<UIEventListener>();
		// Existing tap handlers are cleared before onTap is added.
		component.OnTapDelegateList.Clear();
		component.OnTapDelegateList += onTap;
		slgPeople.slgDrager.dragLock = true;
		slgWalker.setTarget(100f, 2);
	}

	private void Update()
	{
		coinTimer -= Time.deltaTime;
		if (coinTimer < 0f)
		{
			if (curMovement == 1)
			{
				generateCoin();
			}
			// The next coin comes in 0.1 to 0.5 seconds; the timer keeps cycling in other states
			// but drops nothing.
			coinTimer = Random.Range(0.2f, 1f) * 0.5f;
		}
		if (curMovement == 0)
		{
			movementTimer -= Time.deltaTime;
			if (movementTimer < 0f)
			{
				slgWalker.setTarget(100f, 2);
				curMovement = 1;
			}
		}
	}

	public void onTap(GameObject go)
	{
		// Taps are ignored once arrested; otherwise each tap drops a coin and stuns for 0.9
		// seconds.
		if (curMovement != 2)
		{
			slgWalker.stop();
			generateCoin();
			movementTimer = 0.9f;
			curMovement = 0;
			slgPeople.people.sAnim.state.SetAnimation(0, "action_hitten", loop: false);
			slgPeople.people.sAnim.state.AddAnimation(0, "idle_village", loop: true, 0f);
		}
	}

	private void generateCoin()
	{
		ThiefCoin component = (Object.Instantiate(coinPrefab, slgPeople.people.transform.position + new Vector3(0f, 0.5f, -0.1f), Quaternion.identity) as Transform).GetComponent<ThiefCoin>();
		component.ground = slgPeopleManager.ground;
		component.initialSpeed = new Vector3(Random.Range(-1.5f, 0.8f), Random.Range(1f, 4f));
	}

	public bool isStopping()
	{
		return curMovement == 0;
	}

	public void underArrest()
	{
		curMovement = 2;
		StartCoroutine(underArrestAnim());
	}

	private IEnumerator underArrestAnim()
	{
		// Steps 0.6 right of the chaser, moves to 0.6 left of it after 2.55 seconds, then heads
		// for x -100 0.8 seconds later.
		slgWalker.setTarget(eventIssuer.transform.position.x + 0.6f, 2);
		faceToTarget(eventIssuer.transform.position);
		slgPeople.people.sAnim.state.SetAnimation(0, "action_hitten", loop: false);
		slgPeople.people.sAnim.state.AddAnimation(0, "action_hitten", loop: true, 0f);
		slgPeople.people.sAnim.state.AddAnimation(0, "action_hitten", loop: true, 0f);
		yield return new WaitForSeconds(2.55f);
		slgWalker.setTarget(eventIssuer.transform.position.x - 0.6f, 1);
		yield return new WaitForSeconds(0.8f);
		slgWalker.setTarget(-100f, 1);
	}

	public override void ending()
	{
		GetComponent<UIEventListener>().OnTapDelegateList -= onTap;
		aiCtrl.addAI("AIfadeout", -1f);
		base.ending();
	}
}
