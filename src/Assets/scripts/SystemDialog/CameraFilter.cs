/*
 * Places a full-screen sprite that blocks input in front of the main camera at a chosen z. While
 * the sprite is shown, Update keeps it centered on the camera. initialize positions the filter,
 * makes its collider cover the screen, swallows all pointer events on it, and then hides it.
 */
using UnityEngine;

public class CameraFilter : MonoBehaviour {
	public const float defaultZ = -8.5f;

	private SpriteRenderer sprite;
	private Collider2D boxCollider2D;
	/// <summary>
	/// float.MinValue marks the filter as uninitialized, so Update does nothing until initialize
	/// has run.
	/// </summary>
	private float z = float.MinValue;

	public void initialize() {
		sprite = transform.Find("Sprite").GetComponent<SpriteRenderer>();
		boxCollider2D = GetComponent<Collider2D>();
		// This first placement happens while z is still float.MinValue; show places the filter at
		// a usable z later.
		trackCamera();

		UIEventListener.setToFullScreen(boxCollider2D as BoxCollider2D);

		UIEventListener uiEvent = GetComponent<UIEventListener>();
		uiEvent.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		uiEvent.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		uiEvent.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		uiEvent.OnTapDelegateList += UIEventListener.blockTapEvent;
		uiEvent.OnPressEndDelegateList += UIEventListener.blockTapEvent;

		z = 0;
		hide();
	}

	void Update() {
		if (z == float.MinValue)
			return;

		if (sprite.renderer.enabled == true) {
			trackCamera();
		}
	}

	private void trackCamera() {
		Vector3 newPos = Camera.main.transform.position;
		newPos.z = z;
		transform.position = newPos;
	}

	/// <summary>
	/// Tracks the camera immediately so the filter is in place on the same frame it appears.
	/// </summary>
	public void show(float zOverride = defaultZ) {
		sprite.renderer.enabled = true;
		boxCollider2D.enabled = true;
		z = zOverride;
		trackCamera();
	}

	/// <summary>
	/// z is left unchanged; Update stops following the camera because the renderer is disabled.
	/// </summary>
	public void hide() {
		sprite.renderer.enabled = false;
		boxCollider2D.enabled = false;
	}
}
