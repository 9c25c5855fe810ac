/*
 * Moves a star straight up in world space at speed units per second until ending destroys it.
 */
using UnityEngine;

public class BlessingAnim_04prefab : MonoBehaviour {

	public float speed;

	private void Update() {
		transform.position += Vector3.up * Time.deltaTime * speed;
	}

	public void ending() {
		Destroy(gameObject);
	}
}
