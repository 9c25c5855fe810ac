/*
 * Turns a mouse press followed by a release on this object into one OnTap call on its
 * UIEventListener, ignoring presses while the main camera has a Raycaster.
 */
using UnityEngine;

[RequireComponent(typeof(UIEventListener))]
public class SimpleMouseEvent : MonoBehaviour {
	private UIEventListener uie;

	private bool isPressed;

	void Start() {
		uie = GetComponent<UIEventListener>();
	}

	void OnMouseDown() {
		if (isPressed == false && Camera.main.GetComponent<Raycaster>() == null) {
			isPressed = true;
		}
	}

	void OnMouseUp() {
		if (isPressed == true) {
			isPressed = false;

			uie.OnTap();
		}
	}
}
