/*
 * Runs a dino's walk-in and walk-out sequence with two waits on triggers in between.
 * startMoveInPeopleAnim runs it: reset places the dino off screen left, it walks right to the drop
 * point, plays a random put-down and a random bend pose, waits for startDrag, shakes until
 * endDrag, then walks back off screen left. stopMoveInPeopleAnim cancels it and resets.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class Maiasaura : MonoBehaviour {

	public const float dinoWidth = 4f;

	public const float enterSpeed = 4f;

	public const float leaveSpeed = 6f;

	public const float dropPositionOffset = -2f;


	private TribalManager tribalManager;

	private SLGpeopleManager slgPeopleManager;

	private SkeletonAnimation sAnim;


	private float startLocation;


	public CoroutineUtility.Trigger startDrag = new CoroutineUtility.Trigger(); 

	public CoroutineUtility.Trigger endDrag = new CoroutineUtility.Trigger();





	public void initialize(TribalManager tribalManager) {
		this.tribalManager = tribalManager;
		this.slgPeopleManager = tribalManager.gameObject.GetComponent<SLGpeopleManager>();
		this.sAnim = GetComponent<SkeletonAnimation>();
	}
	
	private IEnumerator moveInPeopleAnim(People people) {
		reset();

		// Walks right at enterSpeed until dropPositionOffset left of the tribal boundary; with
		// xMin 0 and a screen width of 20, it starts at -14 and stops at -2.
		while(transform.position.x < (tribalManager.tribalBoundary.xMin + dropPositionOffset)) {
			transform.position += Vector3.right * enterSpeed * Time.deltaTime;
			yield return null;
		}
		// Random.Range with int bounds excludes the upper one, so r is 1 or 2 and the animation is
		// put_down_01 or put_down_02.
		int r = Random.Range(1, 3);
		sAnim.state.SetAnimation(0, "put_down_" + r.ToString("00"), false);
		sAnim.state.AddAnimation(0, "haha", false, 0f);
		string pose = Random.Range(0, 2) == 0? "higher" : "lower";
		sAnim.state.AddAnimation(0, "bend_" + pose, false, 0f);
		sAnim.state.AddAnimation(0, "waiting_" + pose, true, 0f);

		yield return StartCoroutine(startDrag.wait());

		sAnim.state.SetAnimation(0, "transition_" + pose, false);
		sAnim.state.AddAnimation(0, "shaking_" + pose, true, 0);

		yield return StartCoroutine(endDrag.wait());

		sAnim.state.SetAnimation(0, "return_" + pose, false);
		yield return new WaitForSeconds(0.3f);

		// Leaves by half a screen width plus dinoWidth from where it stands.
		float endLocation = transform.position.x - (CameraControl.screenBoundary.width / 2f) - dinoWidth;
		while(transform.position.x > endLocation) {
			transform.position += Vector3.left * leaveSpeed * Time.deltaTime;
			yield return null;
		}
	}

	public void startMoveInPeopleAnim(People people) {
		// Started by name so stopMoveInPeopleAnim can stop it with StopCoroutine(string).
		StartCoroutine("moveInPeopleAnim", people);
	}

	public void stopMoveInPeopleAnim() {
		StopCoroutine("moveInPeopleAnim");
		reset();
	}

	private void reset() {
		startLocation = tribalManager.tribalBoundary.xMin - (CameraControl.screenBoundary.width / 2f) - dinoWidth;
		transform.position = new Vector3(startLocation, slgPeopleManager.ground, slgPeopleManager.layer + 0.01f);
		// Clearing both triggers makes a rerun wait for fresh drag events.
		startDrag.reset();
		endDrag.reset();
		sAnim.state.SetAnimation(0, "enter", true);
	}
}
