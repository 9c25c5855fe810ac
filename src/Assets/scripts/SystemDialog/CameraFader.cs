/*
 * initialize hides the sprite and collider and wires every touch, press, drag and tap on the
 * collider to blocking handlers. As a result, input behind the fader is swallowed only while it is
 * visible. fadeTo is a coroutine: it enables both parts, steps the color linearly each frame,
 * snaps to the target color at the end, and turns both parts off again when the final alpha is
 * zero or less.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 顯示在相機前可控制顏色與淡入淡出的全螢幕物件
/// 用來做轉場效果
/// 
/// 呼叫 initialize() 進行初始化
/// </summary>
public class CameraFader : MonoBehaviour {
	public const float defaultTransitTime = 0.8f;
	private SpriteRenderer sprite;
	private Collider2D boxCollider2D;

	public void initialize() {
		sprite = transform.Find("Sprite").GetComponent<SpriteRenderer>();
		boxCollider2D = GetComponent<Collider2D>();

		UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());

		UIEventListener uiEvent = GetComponent<UIEventListener>();
		uiEvent.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		uiEvent.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		uiEvent.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		uiEvent.OnTapDelegateList += UIEventListener.blockTapEvent;
		uiEvent.OnPressEndDelegateList += UIEventListener.blockTapEvent;

		sprite.color = new Color(0, 0, 0, 0);
		sprite.renderer.enabled = false;
		boxCollider2D.enabled = false;
	}

	/// <summary>
	/// The step is the per-second change from the current color. Example: alpha 0 to 1 over 0.8
	/// seconds is 1.25 per second, about 0.021 per frame at 60 fps. With a transitTime of 0 the
	/// loop never runs and the color is set directly.
	/// </summary>
	public IEnumerator fadeTo(Color targetColor, float transitTime = defaultTransitTime) {
		if (sprite.renderer.enabled == false) {
			sprite.renderer.enabled = true;
			boxCollider2D.enabled = true;
		}

		Color step = (targetColor - sprite.color) / transitTime;
		float timer = 0;
		while (timer < transitTime) {
			sprite.color = sprite.color + step*Time.deltaTime;
			timer += Time.deltaTime;
			yield return null;
		}

		// The snap removes any overshoot or shortfall left by frame-time steps.
		sprite.color = targetColor;

		if (sprite.color.a <= 0) {
			sprite.renderer.enabled = false;
			boxCollider2D.enabled = false;
		}
	}
}
