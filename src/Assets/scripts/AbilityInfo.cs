/*
 * Positions and toggles a tooltip built from three children: a bubble sprite, a pointer sprite
 * ("quote") and a text mesh inside the bubble. initialize must run first to look up those
 * children. show places the pointer at a world point given relative to this transform, slides the
 * bubble along its own range in proportion to where the pointer sits, sets the text and turns all
 * three renderers on. hide turns all three off, and isHiding reads that state back.
 */
using UnityEngine;

public class AbilityInfo : MonoBehaviour {
	
	SpriteRenderer bubble;
	SpriteRenderer quote;
	TextMeshEx info;
	
	public float bubbleLeftBound;
	public float bubbleRightBound;
	
	public float quoteLeftBound;
	public float quoteRightBound;

	public void initialize() {
		
		bubble = transform.Find("AbilityInfoBubble").GetComponent<SpriteRenderer>();
		quote = transform.Find("AbilityInfoQuote").GetComponent<SpriteRenderer>();
		
		info = transform.Find("AbilityInfoBubble/Info").GetComponent<TextMeshEx>();
		
	}
	
	public void show(string desc, Vector3 launchPosition) {
		
		float x = launchPosition.x - transform.position.x;
		float y = launchPosition.y - transform.position.y;
		
		// rate is the pointer's position between quoteLeftBound and quoteRightBound. For example,
		// bounds -1 and 1 with x = 0 give 0.5. It is not clamped, so an x outside the bounds gives
		// a rate below 0 or above 1.
		float rate = (x - quoteLeftBound) / (quoteRightBound - quoteLeftBound);
		
		Vector3 pos = quote.transform.localPosition;
		pos.x = x;
		pos.y = y;
		quote.transform.localPosition = pos;
		
		pos = bubble.transform.localPosition;
		// The same rate is mapped onto the bubble's bounds. With rate 0.5 and bubble bounds -2 and
		// 2, the bubble is centred at 0, and it sits 0.16 above the pointer.
		pos.x = (bubbleRightBound - bubbleLeftBound) * rate + bubbleLeftBound;
		pos.y = y + .16f;
		bubble.transform.localPosition = pos;
		
		info.setText(desc);
		
		bubble.enabled = true;
		quote.enabled = true;
		info.GetComponent<Renderer>().enabled = true;
	}
	
	public void hide() {
		bubble.enabled = false;
		quote.enabled = false;
		info.GetComponent<Renderer>().enabled = false;
	}
	/// <summary>
	/// Only the bubble renderer is checked, because show and hide switch all three renderers
	/// together.
	/// </summary>
	public bool isHiding() {
		return !bubble.enabled;
	}
	
	
}
