/*
 * Shows a hint sprite over the cutscene stage. perform ignores any action list without a "show"
 * entry. anim fades the sprite in over 0.4 s at the player's position and holds it for 1.6 s.
 * setToEnd fades it back out and disables the renderer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutsceneHint : CutsceneActor
{
	SpriteRenderer spriteRenderer;

	public override void initialize (CutscenePlayer cutscenePlayer)
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		base.initialize (cutscenePlayer);
	}

	public override void perform (List<string> actions)
	{
		// command only records whether "show" was found; the whole list still goes to base.perform
		// unchanged.
		string command = string.Empty;
		foreach (string action in actions) {
			if (action == "show") {
				command = action;
				break;
			}
		}
		
		if (command != string.Empty) {
			base.perform (actions);
		}
	}

	protected override IEnumerator anim ()
	{
		// 2.0 s is the 0.4 s fade-in plus the 1.6 s hold below.
		ete = 2.0f;
		
		spriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		spriteRenderer.enabled = true;
		// Vector3.back places the hint one unit lower on z than the player's origin.
		transform.position = cutscenePlayer.transform.position + Vector3.back;
		
		float currentTransparency = 0.0f;
		while (currentTransparency < 1.0f) {
			currentTransparency += Time.deltaTime / 0.4f;
			if (currentTransparency > 1.0f) {
				currentTransparency = 1.0f;
			}
			spriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, currentTransparency);
			yield return null;
		}
		yield return new WaitForSeconds (1.6f);
	}
	
	public override void setToEnd ()
	{
		base.setToEnd ();

		StartCoroutine (fadeOut ());
	}
	
	IEnumerator fadeOut ()
	{
		float currentTransparency = spriteRenderer.color.a;
		
		while (currentTransparency > 0.0f) {
			currentTransparency -= Time.deltaTime / 0.4f;
			if (currentTransparency < 0.0f) {
				currentTransparency = 0.0f;
			}
			spriteRenderer.color = new Color (1.0f, 1.0f, 1.0f, currentTransparency);
			yield return null;
		}
		spriteRenderer.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		spriteRenderer.enabled = false;
	}
}
