/*
 * Fades a blessing effect and every renderer under it in and out, then destroys it. Start runs
 * fadeIn, End stops it and runs fadeOut from whatever alpha was reached, and setAlpha pushes each
 * value through the whole child hierarchy.
 */
using UnityEngine;
using System.Collections;

public class BlessingAnim : MonoBehaviour {

	protected float alpha;
	public float transitionTime = 1f;

	public virtual void Start() {
		// Started by name so that End can stop it with StopCoroutine(string).
		StartCoroutine("fadeIn");
	}

	public virtual void End() {
		StopCoroutine("fadeIn");
		StartCoroutine(fadeOut());
	}

	protected virtual IEnumerator fadeIn() {
		float timer = 0f;
		while(timer <= transitionTime) {
			alpha = timer / transitionTime;
			setAlpha(transform, alpha);

			timer += Time.deltaTime;
			yield return null;
		}
		alpha = 1f;
	}

	protected virtual IEnumerator fadeOut() {
		// Starting from the current alpha keeps an interrupted fade-in smooth: with transitionTime
		// 1 and alpha 0.5, the fade-out lasts about 0.5 seconds before the object is destroyed.
		float timer = alpha * transitionTime;
		while(timer > 0f) {
			alpha = timer / transitionTime;
			setAlpha(transform, alpha);

			timer -= Time.deltaTime;
			yield return null;
		}
		Destroy(gameObject);
	}

	private void setAlpha(Transform target, float alpha) {
		if(target.GetComponent<SkeletonAnimation>() != null) {
			target.GetComponent<SkeletonAnimation>().skeleton.a = alpha;
		}
		if(target.GetComponent<SpriteRenderer>() != null) {
			Color color = target.GetComponent<SpriteRenderer>().color;
			color.a = alpha;
			target.GetComponent<SpriteRenderer>().color = color;
		}
		foreach(Transform child in target) {
			setAlpha(child, alpha);
		}
	}
}
