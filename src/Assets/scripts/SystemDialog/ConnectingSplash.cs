/*
 * Shows a connection indicator. The full-screen blocker takes input at once, while the animated
 * sprite and the camera filter appear only after a delay. isHiding guards show and hide, so
 * repeated calls to either do nothing. While shown, Update advances the skeleton animation by hand
 * with Time.deltaTime and follows the camera. initialize must run first; it sets isHiding through
 * hide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConnectingSplash : MonoBehaviour {
	/// <summary>
	/// Starts false so that the hide call in initialize runs its body and leaves the splash hidden.
	/// </summary>
	private bool isHiding;
	private Renderer sprite;
	private SkeletonFixedAnimation sAnim;
	private BoxCollider2D uiblocker;
	private Coroutine splashAnim = null;

	public void initialize() {
		sprite = transform.Find("ConnectingSplash").GetComponent<Renderer>();
		sAnim = sprite.GetComponent<SkeletonFixedAnimation>();
		uiblocker = transform.Find("UIBlocker").GetComponent<BoxCollider2D>();

		UIEventListener uiEvent = uiblocker.GetComponent<UIEventListener>();
		uiEvent.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		uiEvent.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		uiEvent.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		uiEvent.OnTapDelegateList += UIEventListener.blockTapEvent;
		uiEvent.OnPressEndDelegateList += UIEventListener.blockTapEvent;

		hide();
	}

	void Update() {
		if (isHiding == false) {
			sAnim.Update(Time.deltaTime);
			trackCamera();
		}
	}

	private void trackCamera() {
		Vector3 newPos = Camera.main.transform.position;
		// This is 1.1 units along z from the camera, just past the dialogs' offset of 1.
		newPos.z += 1.1f;
		transform.position = newPos;
	}

	/// <summary>
	/// A show while already shown is ignored and keeps the original delay.
	/// </summary>
	public void show(float delay) {
		if (isHiding == true) {
			uiblocker.enabled = true;
			isHiding = false;
			sAnim.state.SetAnimation(0, "animation", true);
			splashAnim = StartCoroutine(showSplashAnim(delay));
		}
	}

	/// <summary>
	/// The sprite and filter appear only if this coroutine survives the delay; hide stops it
	/// otherwise.
	/// </summary>
	private IEnumerator showSplashAnim(float delay) {
		yield return new WaitForSeconds(delay);
		SystemDialog.showCameraFilter();
		sprite.enabled = true;
	}

	public void hide() {
		if (isHiding == false) {
			// Stopping the pending coroutine keeps the filter and sprite from appearing after hide
			// has run.
			if (splashAnim != null) {
				StopCoroutine(splashAnim);
				splashAnim = null;
			}
			isHiding = true;
			// The filter is hidden even if the delay had not yet elapsed and it was never shown.
			SystemDialog.hideCameraFilter();
			sprite.enabled = false;
			uiblocker.enabled = false;
		}
	}
}
