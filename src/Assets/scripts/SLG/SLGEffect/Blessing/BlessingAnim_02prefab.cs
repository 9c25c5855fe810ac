/*
 * Bobs the fire and shadow objects up and down together on a cosine wave around their starting
 * local positions, with amp as the height and period in seconds; startTime sets the shared phase
 * of both animators and of the wave.
 */
using UnityEngine;

public class BlessingAnim_02prefab : MonoBehaviour {

	public Animator fire;
	public Animator shadow;

	private Vector3 fireStartLocation;
	private Vector3 shadowStartLocation;

	public float startTime;
	public float period;

	public float amp;
	private float timer = 0;

	private void Start() {
		fireStartLocation = fire.transform.localPosition;
		shadowStartLocation = shadow.transform.localPosition;


		AnimatorStateInfo info = fire.GetCurrentAnimatorStateInfo(0);
		fire.CrossFade(info.fullPathHash, 0f, 0, startTime);
		info = shadow.GetCurrentAnimatorStateInfo(0);
		shadow.CrossFade(info.fullPathHash, 0f, 0, startTime);

		// startTime is a normalized phase, so 0.25 with period 2 gives timer 0.5 and a first swing
		// of cos(π/2)·amp, about 0.
		timer = startTime * period;
	}

	private void Update() {
		float swing = Mathf.Cos((timer / period) * Mathf.PI * 2f) * amp;
		timer += Time.deltaTime;
		if(timer > period) {
			timer -= period;
		}

		fire.transform.localPosition = fireStartLocation + (Vector3.up * swing);
		shadow.transform.localPosition = shadowStartLocation + (Vector3.up * swing);
	}
}
