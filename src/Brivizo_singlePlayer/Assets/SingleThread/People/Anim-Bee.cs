/*
 * A bee flies toward one SLGpeople target, drives other tribe members near it away, and is
 * dismissed by taps. initialize must run first, because Update does nothing until the skeleton
 * animation is set. Each frame the bee moves in x and y toward the target and signals the target's
 * AIbeeAttack when it reaches the target's x. Every applyAIperiod seconds it sends nearby people
 * into AIescape. Once it has arrived, the first tap starts the target's gossip and accepts the
 * mission, and the second tap sends the bee away.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bee : MonoBehaviour {
	
	private const float effectRadius = 1.2f;
	private const float movementSpeed = 2.9f;
	
	private const float applyAIperiod = 0.8f;
		
	private SLGpeopleManager slgPeopleManager;
	
	private SkeletonAnimation sAnim;
	private SLGpeople target;
	private bool informBeeArrive;
	private bool dying;
	private int tapCount;
	
	/// <summary>
	/// Countdown to the next applyAI call; starting at the full period delays the first scatter by
	/// 0.8 s.
	/// </summary>
	private float timer = applyAIperiod;

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere (transform.position, effectRadius);
	}

	public void initialize(SLGpeople target) {
		slgPeopleManager = GameObject.Find ("Managers").GetComponent<SLGpeopleManager>();
		
		this.target = target;
		
		Vector3 position = transform.position;
		// Places the bee 0.1 below the target's z, the same offset used when it snaps onto the
		// target.
		position.z = target.transform.position.z - .1f;
		transform.position = position;
		
		sAnim = transform.Find ("Bee").GetComponent<SkeletonAnimation> ();
		sAnim.state.SetAnimation (0, "start", false);
		sAnim.state.AddAnimation (0, "loop", true, 0);

		UIEventListener eventListener = GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += onTap;
	}
	
	private void Update() {
		if (sAnim == null) {
			return;
		}
		
		if (target == null) {
			die ();
			return;
		}
		
		Vector3 toTarget = new Vector3(target.transform.position.x - transform.position.x, target.transform.position.y - transform.position.y);
		float s = Time.deltaTime * movementSpeed;
		
		// Snapping when the remaining distance is shorter than one step stops overshoot, and it
		// lets the exact x comparison below succeed.
		if (toTarget.magnitude < s) {
			transform.position = target.transform.position + Vector3.back * .1f;
		} else {
			transform.position += toTarget.normalized * s;
		}
		
		if (!informBeeArrive) {
			if (transform.position.x == target.transform.position.x) {
				(target.aiCtrl.getCurrentAI() as AIbeeAttack).beeArrive.turnOn();
				informBeeArrive = true;
			}
		}

		timer -= Time.deltaTime;
		if (timer < 0) {
			applyAI();
			timer = applyAIperiod;
		}
	}
	
	private void applyAI() {
		// Find other active people
		List<SLGpeople> nearbyPeoples = new List<SLGpeople>();
		
		foreach (People p in slgPeopleManager.peopleInTribe) {
			SLGpeople sp = p.slgPeople;
			
		 	// Skips the target and anyone fading in or out.
		 	if (sp != target && sp.aiCtrl.getCurrentAIname() != "AIfadein" && sp.aiCtrl.getCurrentAIname() != "AIfadeout") {
				nearbyPeoples.Add (sp);
			}
		}
				
		// Find people nearby
		foreach (SLGpeople p in nearbyPeoples) {
			// Only horizontal distance counts: with radius 1.2, a person 1.0 to either side is
			// sent escaping, with the bee's transform passed to the AI.
			if (Mathf.Abs (p.transform.position.x - transform.position.x) < effectRadius) {
				p.aiCtrl.setAI ("AIescape", -1, transform);
			}
		}
		
	}
	
	public void onTap(GameObject go) {
		if (!informBeeArrive) {
			return;
		}
		
		// tapCount keeps increasing, so taps after the second do nothing.
		if (tapCount == 0) {		// first tap, read spec
			target.startGossiping (go);
			(target.aiCtrl.getCurrentAI() as AIbeeAttack).acceptMission.turnOn ();
			
		} else if (tapCount == 1) {	// second tap, dismiss
			(target.aiCtrl.getCurrentAI() as AIbeeAttack).beeLeave.turnOn ();
			die ();
			SFXspeaker.play (gameObject, "random_bee", 1.0f);
		}
		
		tapCount++;
	}
	
	public void die() {
		// dying stops a second end animation and a second scheduled Destroy when both Update and
		// onTap call die.
		if (!dying) {
			dying = true;
		
			sAnim.state.SetAnimation (0, "end", false);
			Destroy (this.gameObject, .9f);
		}
	}
}
