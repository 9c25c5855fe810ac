/*
 * Declares a component whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class CameraBlocker : MonoBehaviour {
	void Start() {
	}

	void Update() {
		
	}
}
