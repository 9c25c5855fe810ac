/*
 * Icon bubble over an NPC's head. speak removes any current icon, then instantiates the
 * "UI/DialogBubbles" prefab named by the line, or hides the bubble for an empty line. Awake starts
 * it hidden.
 */
using UnityEngine;

public class CutsceneSpeechBubble : MonoBehaviour
{
	SpriteRenderer quote;
	Transform iconHolder;
	Transform currentContext;

	void Awake ()
	{
		quote = GetComponent<SpriteRenderer> ();
		iconHolder = transform.Find ("Icon");
		speak (string.Empty);
	}

	public void speak (string line)
	{
		if (currentContext != null) {
			Destroy (currentContext.gameObject);
			currentContext = null;
		}

		if (string.IsNullOrEmpty (line)) {
			quote.enabled = false;
		} else {
			Transform contextTransform = Resources.Load<Transform> ("UI/DialogBubbles/" + line);
			// A missing prefab leaves the quote sprite's enabled state as it was.
			if (contextTransform != null) {
				quote.enabled = true;
				currentContext = Instantiate (contextTransform, iconHolder.position, Quaternion.identity) as Transform;
				currentContext.parent = iconHolder;
			}
		}
	}
}
