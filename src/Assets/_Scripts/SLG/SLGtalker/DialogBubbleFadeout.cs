/*
 * Floats a dialog bubble upward at speed units per second while fading it and its sprite children
 * by one alpha unit per second, so an opaque bubble is gone in about a second. initialize must
 * supply the SLGtalker first, because its clear is called once the alpha reaches zero.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class DialogBubbleFadeout : MonoBehaviour
{
	SLGtalker slgTalker;

	public readonly float 		speed = 0.3f;

    public void initialize(SLGtalker slgTalker){
        this.slgTalker = slgTalker;
    }

	void Update ()
	{
		transform.position += Vector3.up * speed*Time.deltaTime;
		GetComponent<SpriteRenderer>().color -= new Color(0,0,0,1) *Time.deltaTime;

		foreach(Transform child in transform)
		{
			var spriteRenderer = child.GetComponent<SpriteRenderer>();
			if(spriteRenderer != null)
				spriteRenderer.color -= new Color(0, 0, 0, 1) * Time.deltaTime;
		}

		if(GetComponent<SpriteRenderer>().color.a <= 0){
			slgTalker.clear();
		}
	}
}
