/*
 * Drives a wolf that wanders the tribe scene and sends nearby villagers into the escape AI until
 * the player taps it. Update switches the wolf between walking and idle moves: a walk ends when
 * PetWalker reaches its target, and an idle ends when movementTimer runs out. Every applyAIperiod
 * seconds it also scans for villagers to scare. A tap cages the wolf, tells the issuing villager's
 * wolf-attack AI, fades the wolf out and destroys it. cancelEvent instead makes it leave and
 * destroy itself once off screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Wolf : MonoBehaviour
{
	private enum PetStates
	{
		wandering,
		getCaught,
		leaving
	}
	
	private const float movementTime = 5f;
	private const float effectRadius = 2f;
	private const float applyAIperiod = 0.6f;
	
	private SLGpeopleManager slgPeopleManager;
	
	private SkeletonAnimation sAnim;
	private PetWalker petWalker;
	
	private SkeletonAnimation cageF;
	private SkeletonAnimation cageR;
	
	private PetStates currentState;
	private float movementTimer = -1f;
	/// <summary>
	/// Starts at idle with movementTimer at -1, so the first Update picks a walking move at once.
	/// </summary>
	private int currentMovement = 1;		// 0: walk, 1: idle
	
	private float timer = applyAIperiod;

	private SLGpeople eventIssuer;

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, effectRadius);
	}
	
	public void initialize(SLGpeople eventIssuer)
	{
		slgPeopleManager = GameObject.Find("Managers").GetComponent<SLGpeopleManager>();
		this.eventIssuer = eventIssuer;
		
		sAnim = transform.Find("Wolf").GetComponent<SkeletonAnimation>();
		petWalker = GetComponent<PetWalker>();
		petWalker.initialize(sAnim, new WalkParameter("walk", 0.9f), new WalkParameter("run", 2.5f));
		
		cageF = transform.Find("CageFront").GetComponent<SkeletonAnimation>();
		cageF.GetComponent<Renderer>().enabled = false;
		cageR = transform.Find("CageRear").GetComponent<SkeletonAnimation>();
		cageR.GetComponent<Renderer>().enabled = false;

		UIEventListener listener = GetComponent<UIEventListener>();
		listener.OnTapDelegateList += onTap;
		currentState = PetStates.wandering;
	}

	private void Update()
	{
		if (slgPeopleManager == null) return;
		
		if (currentMovement == 0)
		{
			if (petWalker.isReachTarget) pickMovement();
		}
		else
		{
			movementTimer -= Time.deltaTime;
			if (movementTimer < 0) pickMovement();
		}
		
		timer -= Time.deltaTime;
		// A caught wolf stops scaring people, but the timer keeps counting down.
		if (timer < 0 && currentState != PetStates.getCaught)
		{
			applyAI();
			timer = applyAIperiod;
		}
	}

	private void applyAI()
	{
		List<SLGpeople> victims = new List<SLGpeople>();
		
		// If people is not the player and in the effect range
		foreach (People people in slgPeopleManager.peopleInTribe)
		{
			SLGpeople p = people.slgPeople;
			
			string aiName = p.aiCtrl.getCurrentAIname();
			// Skips the villager who issued the event and anyone fading in or out. Range is
			// checked on the x axis only.
			if (p != eventIssuer && aiName != "AIfadein" && aiName != "AIfadeout") victims.Add(p);
		}
		
		// Apply AI for selected people
		foreach (SLGpeople victim in victims)
		{
			if (Mathf.Abs(victim.transform.position.x - transform.position.x) < effectRadius)
			{
				victim.aiCtrl.setAI("AIescape", -1, transform);
			}
		}
	}
	
	public void cancelEvent()
	{
		// Only a wandering wolf can be sent away; a caught wolf finishes its fade-out instead.
		if (currentState == PetStates.wandering) currentState = PetStates.leaving;
	}
	
	private void pickMovement()
	{
		// If being caught, stop current action
		if (currentState == PetStates.getCaught)
		{
			// A huge timer keeps the idle branch in Update from picking another move while the
			// cage plays.
			movementTimer = float.MaxValue;
			return;
		}
			
		// If leaving and not in screen, destroy gameObject
		if (currentState == PetStates.leaving && !CameraControl.isInScreen(transform.position, 5))
		{
			Destroy(gameObject);
			return;
		}
			
		// Walks and idles take turns: after a walk comes an idle move, and after an idle move
		// comes a walk.
		if (currentMovement == 0)
		{
			pickIdleMovement();
		}
		else
		{
			pickWalkingMovement();
		}
	}
	
	private void pickIdleMovement()
	{
		int[] weights = new int[]{30, 10, 10};
		int index = AIcontroller.selectFromWeights(weights);
		
		switch (index)
		{
		case 0:
			sAnim.state.SetAnimation(0, "idle", true);
			movementTimer = Random.Range(1.2f, 1.4f);
			break;
		case 1:
			sAnim.state.SetAnimation(0, "action_01", false);
			SFXspeaker.play(gameObject, "random_wolf", 1f);
			// action_01 is queued to loop before idle. Since it loops, the idle queued after it
			// does not start on its own, and the wolf keeps playing action_01 until the next move
			// is picked.
			sAnim.state.AddAnimation(0, "action_01", true, 0);
			sAnim.state.AddAnimation(0, "idle", true, 0);
			movementTimer = Random.Range(5.2f, 6f);
			break;
		case 2:
			sAnim.state.SetAnimation(0, "action_02", false);
			SFXspeaker.play(gameObject, "random_wolf", 1f);
			sAnim.state.AddAnimation(0, "idle", true, 0);
			movementTimer = Random.Range(5.2f, 6f);
			break;
		}
		
		currentMovement = 1;
	}
	
	private void pickWalkingMovement()
	{
		float extension;
		// A wandering wolf looks for people up to 6 units away; a leaving wolf looks only within
		// effectRadius, which is 2.
		if (currentState == PetStates.wandering) extension = 4f + effectRadius;
		else extension = effectRadius;
		
		// Try to find a target
		People target = null;
		foreach (People people in slgPeopleManager.peopleInTribe)
		{
			// Takes the first person in list order who is within range, not the nearest one.
			if (Mathf.Abs(people.transform.position.x-transform.position.x) < extension)
			{
				target = people;
				break;
			}
		}
		
		// Ignore the target with probability
		if (target != null)
		{
			int[] weights = new int[]{90, 10};
			int index = AIcontroller.selectFromWeights(weights);
			if (index == 1) target = null;
		}
		
		// Passed to AIcontroller.potentialWalk as its second argument; a leaving wolf passes -100
		// instead of 0.
		float pos = (currentState==PetStates.wandering) ? 0 : -100;
		
		// Walk to target
		if (target != null)
		{
			petWalker.setTarget(target.transform.position.x, 1);
		}
		// Else walk randomly
		else
		{
			petWalker.setTarget(transform.position.x + AIcontroller.potentialWalk(transform.position.x, pos, 4.5f, 6.0f),
			                    Random.Range(0, 2)==0 ? 0 : 1);
		}
		
		currentMovement = 0;
	}
	
	public void onTap(GameObject go)
	{
		if (currentState == PetStates.wandering)
		{
			currentState = PetStates.getCaught;
			petWalker.stop();
			sAnim.state.SetAnimation(0, "idle", true);
			
			cageF.GetComponent<Renderer>().enabled = true;
			cageR.GetComponent<Renderer>().enabled = true;
			cageF.state.SetAnimation(0, "fall", false);
			cageR.state.SetAnimation(0, "fall", false);
			
			(eventIssuer.aiCtrl.getCurrentAI() as AIwolfAttack).wolfArrested();
			StartCoroutine("fadeout");
		}
	}

	private IEnumerator fadeout()
	{
		yield return new WaitForSeconds(1.4f);
		
		sAnim.state.SetAnimation(0, "cage_fall", false);
		SFXspeaker.play(gameObject, "random_wolf", 1f);
		sAnim.state.AddAnimation(0, "cage_inside", true, 0);
		
		yield return new WaitForSeconds(1f);
		float alpha = 1f;
		while (alpha > 0)
		{
			// Alpha drops from 1 to 0 over 0.3 seconds and is clamped at 0, so the last frame
			// draws fully transparent before the wolf is destroyed.
			alpha -= Time.deltaTime/0.3f;
			if (alpha < 0) alpha = 0;
			sAnim.skeleton.a = alpha;
			cageF.skeleton.a = alpha;
			cageR.skeleton.a = alpha;
			yield return null;
		}
		
		Destroy(gameObject);
	}
}
