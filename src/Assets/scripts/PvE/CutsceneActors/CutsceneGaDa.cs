/*
 * Variant of CutsceneNPC for a character whose resting clip is "haha" and whose walk and run both
 * play "enter". Action ranking, position parsing and speech come from CutsceneNPC. The overrides
 * here swap in these clips and play no expression sound. anim chooses by the parsed movement, move
 * slides along x and snaps to endPosition, and setToEnd stops both coroutines and queues the
 * resting loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CutsceneGaDa : CutsceneNPC
{
	protected override IEnumerator anim ()
	{
		switch (movement) {
		case "set":
			sAnim.state.SetAnimation(0, "haha", true);
			// "set" reports zero duration so the player has nothing to wait for, then jumps
			// straight to the end pose.
			ete = 0.0f;
			setToEnd ();
			break;

		case "run":
			moveClipName = "enter";
			moveSpeed = 2.5f;
			yield return StartCoroutine ("move");
			break;

		case "walk":
			moveClipName = "enter";
			moveSpeed = 1.9f;
			yield return StartCoroutine ("move");
			break;

		case "likeable":
			setAnim (likeable);
			break;

		case "fulfilled":
			setAnim (fulfilled);
			break;

		case "calm":
			setAnim (calm);
			break;

		case "sad":
			setAnim (sad);
			break;

		case "disgust":
			setAnim (disgust);
			break;

		case "angry":
			setAnim (angry);
			break;

		case "suprise":
			setAnim (suprise);
			break;

		case "happy":
			setAnim (happy);
			break;

		case "speak":
			setAnim (speak);
			break;
		}
	}
	
	public override void setToEnd ()
	{
		// Unlike CutsceneNPC.setToEnd, this override stops "anim" itself instead of calling the
		// base setToEnd.
		StopCoroutine ("move");
		speechBubble.speak (string.Empty);
		
		StopCoroutine ("anim");
		
		transform.position = endPosition;
		if (transform.position.x > cutscenePlayer.transform.position.x) {
			transform.localScale = new Vector3 (-1.0f, 1.0f, 1.0f);
		} else {
			transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		}
		sAnim.state.AddAnimation(0, "haha", true, 0.0f);
	}

	protected override void setAnim (CutsceneNPCanimSetting c)
	{
		if (c.repeatTime == 0) {
			sAnim.state.SetAnimation(0, c.clipName, true);
		} else {
			sAnim.state.SetAnimation(0, c.clipName, false);
			// With repeatTime 3, SetAnimation plus two queued copies gives three plays, then
			// "haha" loops. No sound is played here.
			for (int i = 1; i < c.repeatTime; i++) {
				sAnim.state.AddAnimation(0, c.clipName, false, 0.0f);
			}
			sAnim.state.AddAnimation(0, "haha", true, 0.0f);
		}
		ete = c.ete;
	}
	
	protected override IEnumerator move ()
	{
		transform.position = startPosition;
		float direction;
		if (startPosition.x < endPosition.x) {
			transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			direction = 1.0f;
		} else {
			transform.localScale = new Vector3 (-1.0f, 1.0f, 1.0f);
			direction = -1.0f;
		}
		sAnim.state.SetAnimation(0, moveClipName, true);
		
		ete = Mathf.Abs (endPosition.x - startPosition.x) / moveSpeed;
		float timer = Time.deltaTime;
		while (timer < ete) {
			transform.position += Vector3.right * direction * moveSpeed * Time.deltaTime;
			timer += Time.deltaTime;
			yield return null;
		}
		transform.position = endPosition;
		if (transform.position.x > cutscenePlayer.transform.position.x) {
			transform.localScale = new Vector3 (-1.0f, 1.0f, 1.0f);
		} else {
			transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		}

		sAnim.state.SetAnimation(0, "haha", true);
	}
}
