/*
 * Spawns rising star instances at staggered positions inside startLocation, offset from this
 * object, and tracks them until they are destroyed. Start skips the base fade-in and only seeds
 * lastX; the overridden fadeOut run by End stops new spawns and destroys this object once every
 * star is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlessingAnim_04 : BlessingAnim {

	public float delayTime;
	private float timer = -1f;

	public float z;
	public Rect startLocation;
	public float density;
	/// <summary>
	/// x of the previous star; each new star steps right from it so the stars spread across the
	/// rectangle.
	/// </summary>
	private float lastX;

	public float speed;
	public float speedVariant;

	public Transform blessing_04prefab;

	private List<Transform> stars = new List<Transform>();

	public override void Start() {
		lastX = Random.Range(startLocation.xMin, startLocation.xMax);
	}

	protected override IEnumerator fadeOut() {
		while(stars.Count > 0) {
			// An infinite timer keeps Update from spawning more stars while the remaining ones
			// finish.
			timer = float.PositiveInfinity;
			yield return null;
		}
		Destroy(gameObject);
	}

	private void Update() {
		if(delayTime <= 0f) {
			return;
		}

		timer -= Time.deltaTime;
		if(timer < 0f) {
			createStar();
			timer = delayTime * Random.Range(0.6f, 1.4f);
		}
		// Drops stars that have been destroyed, which is how fadeOut learns they are gone.
		stars.RemoveAll(delegate(Transform x) {
			return x == null;
		});
	}

	private void createStar() {
		float x = lastX + (density * Random.Range(0.8f, 1.2f));
		float y = Random.Range(startLocation.yMin, startLocation.yMax);
		// Wraps back by one rectangle width: with xMin 0, xMax 10, lastX 9 and density 3, an x of
		// about 12 becomes about 2.
		if(x > startLocation.xMax) {
			x -= startLocation.width;
		}

		lastX = x;

		Transform instance = Instantiate(blessing_04prefab, transform.position + new Vector3(x, y, z), Quaternion.identity) as Transform;
		instance.GetComponent<BlessingAnim_04prefab>().speed = speed + Random.Range(-1f * speedVariant, speedVariant);




		instance.parent = transform;


		stars.Add(instance);
	}

	private void OnDrawGizmos() {
		Vector3 bl = new Vector3(startLocation.xMin, startLocation.yMax);
		Vector3 br = new Vector3(startLocation.xMax, startLocation.yMax);
		Vector3 tl = new Vector3(startLocation.xMin, startLocation.yMin);
		Vector3 tr = new Vector3(startLocation.xMax, startLocation.yMin);

		Debug.DrawLine(transform.position + bl, transform.position + br, Color.cyan);
		Debug.DrawLine(transform.position + br, transform.position + tr, Color.cyan);
		Debug.DrawLine(transform.position + tr, transform.position + tl, Color.cyan);
		Debug.DrawLine(transform.position + tl, transform.position + bl, Color.cyan);
	}
}
