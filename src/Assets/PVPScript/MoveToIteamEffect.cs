/*
 * Once startMove is set, moves the object toward target each frame with iTween.MoveUpdate. Within
 * 0.4 vertically of a point just below the target, and 0.7 horizontally, it adds a UIFadeOutEffect
 * whose callback destroys the object.
 */
using UnityEngine;

public class MoveToIteamEffect : MonoBehaviour
{
	public Transform target;
	public bool startMove;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (startMove)
			iTween.MoveUpdate (gameObject, target.position, 1.0f);

		if (System.Math.Abs (transform.position.y - (target.position.y - 0.01f)) <= 0.4f) {
			if (System.Math.Abs (transform.position.x - target.position.x) <= 0.7f) {
				gameObject.AddComponent<UIFadeOutEffect>().begin(endEffect);
			}
		}
	}
	
	public void endEffect (GameObject go)
	{
		Destroy (gameObject);
	}
}
