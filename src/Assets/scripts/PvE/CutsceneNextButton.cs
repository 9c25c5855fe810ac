/*
 * Blinking next-line button in the talk bubble. While shown, Update toggles its sprite every
 * blinkDelay seconds, and a tap or press end turns on the player's bubbleClicked trigger. hide
 * also disables the collider, so a hidden button takes no input.
 */
using UnityEngine;

public class CutsceneNextButton : MonoBehaviour
{
	SpriteRenderer spriteRenderer;
	BoxCollider2D boxCollider2D;
	
	public float blinkDelay;
	float timer;
	bool isHide = true;
	bool blink = true;
	
	public void initialize (CutscenePlayer cutscenePlayer)
	{
		spriteRenderer = GetComponent<SpriteRenderer> ();
		boxCollider2D = GetComponent<BoxCollider2D> ();
		
		UIEventListener handler = GetComponent<UIEventListener> ();
		handler.OnTapDelegateList += new VoidDelegate (cutscenePlayer.bubbleClicked.turnOn);
		handler.OnPressEndDelegateList += new VoidDelegate (cutscenePlayer.bubbleClicked.turnOn);

		hide ();
	}

	void Update ()
	{
		if (!isHide) {
			timer += Time.deltaTime;
			// A blinkDelay of 0.5 gives half a second visible, half hidden.
			if (timer > blinkDelay) {
				blink = !blink;
				timer = 0.0f;
			}
			spriteRenderer.enabled = blink;
		}
	}
	
	public void show ()
	{
		isHide = false;
		blink = true;
		timer = 0.0f;
		spriteRenderer.enabled = true;
		boxCollider2D.enabled = true;
	}
	
	public void hide ()
	{
		isHide = true;
		spriteRenderer.enabled = false;
		boxCollider2D.enabled = false;
	}
}
