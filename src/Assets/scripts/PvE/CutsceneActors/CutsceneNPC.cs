/*
 * Cutscene character driven by text actions. perform ranks an action list, keeps the best action
 * as the movement and the best expression as the speech icon, parses anchor indices out of
 * movement strings, then calls base.perform. anim turns the chosen action into a Spine clip or a
 * slide along x between stage anchors and reports its length in ete. setToEnd snaps the character
 * to its end position and idle pose, so the next screenplay step starts settled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-expression settings set in the inspector: clip, optional sound, repeatTime (0 loops forever,
/// n plays n times then idles) and the ete duration reported to the player.
/// </summary>
[System.Serializable]
public class CutsceneNPCanimSetting {
	public string clipName;
	public AudioClip sound;
	public int repeatTime;
	public float ete;
}

public class CutsceneNPC : CutsceneActor
{
	protected SkeletonAnimation sAnim;
	protected CutsceneSpeechBubble speechBubble;
	
	public CutsceneNPCanimSetting likeable;
	public CutsceneNPCanimSetting fulfilled;
	public CutsceneNPCanimSetting calm;
	public CutsceneNPCanimSetting sad;
	public CutsceneNPCanimSetting disgust;
	public CutsceneNPCanimSetting angry;
	public CutsceneNPCanimSetting suprise;
	public CutsceneNPCanimSetting happy;
	public CutsceneNPCanimSetting speak;

	protected string movement;
	protected string speech;
	protected Vector3 startPosition;
	protected Vector3 endPosition;
	
	protected string moveClipName;
	protected float moveSpeed;

	public override void initialize (CutscenePlayer cutscenePlayer)
	{
		sAnim = GetComponent<SkeletonAnimation>();
		speechBubble = transform.Find ("Head/CutsceneSpeechBubble").GetComponent<CutsceneSpeechBubble> ();
		base.initialize (cutscenePlayer);
	}
	
	public override void perform (List<string> actions)
	{
		// Both are cleared first so an empty list carries nothing over from the previous step.
		movement = string.Empty;
		speech = string.Empty;
		
		int minSpeechP = int.MaxValue;
		int minMovementP = int.MaxValue;
		int tempP;
		foreach (string action in actions) {
			tempP = getActionPriority(action);
			// movement takes the lowest priority of all actions, so without a move it holds an
			// expression. For ["walk0>3","happy","sad"] the priorities are 3, 18 and 14, so
			// movement is "walk0>3", speech is "sad", and only the walk is animated.
			if (tempP < minMovementP) {
				minMovementP = tempP;
				movement = action;
			}
			// Only the 11–19 band, the expressions, counts as speech.
			if (10 < tempP && tempP < 20 && tempP < minSpeechP) {
				minSpeechP = tempP;
				speech = action;
			}
		}

		parsePositionAction ();
		speechBubble.speak (speech);
		
		base.perform (actions);
	}
	
	protected override IEnumerator anim ()
	{
		switch (movement) {
		case "set":
			sAnim.state.SetAnimation(0, "idle_village", true);
			ete = 0.0f;
			setToEnd ();
			break;

		case "run":
			moveClipName = "run_village";
			moveSpeed = 2.5f;
			yield return StartCoroutine ("move");
			break;

		case "walk":
			moveClipName = "walk_village_fast";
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
	
	protected override int getActionPriority (string action)
	{
		// Movement actions carry anchor indices, as in "run2>7", so only their prefix is matched.
		if (action.StartsWith ("set")) {
			action = "set";
		} else if (action.StartsWith ("run")) {
			action = "run";
		} else if (action.StartsWith ("walk")) {
			action = "walk";
		}
		// Movements (1–3) always outrank expressions (11–19), since perform keeps the lowest
		// value.
		switch(action) {
		case "set":
			return 1;
			
		case "run":
			return 2;
			
		case "walk":
			return 3;
			
		case "likeable":
			return 11;
			
		case "fulfilled":
			return 12;
			
		case "calm":
			return 13;
			
		case "sad":
			return 14;
			
		case "disgust":
			return 15;
			
		case "angry":
			return 16;
			
		case "suprise":
			return 17;
			
		case "happy":
			return 18;
			
		case "speak":
			return 19;
			
		default:
			return base.getActionPriority (action);
		}
	}
	
	public override void setToEnd ()
	{
		StopCoroutine ("move");
		speechBubble.speak (string.Empty);
		
		base.setToEnd ();
		
		transform.position = endPosition;
		if (transform.position.x > cutscenePlayer.transform.position.x) {
			transform.localScale = new Vector3 (-1.0f, 1.0f, 1.0f);
		} else {
			transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		}
		sAnim.state.AddAnimation(0, "idle_village", true, 0.0f);
	}

	protected void parsePositionAction() {
		if (movement.StartsWith ("set")) {
			startPosition = transform.position;
			// "set5" ends at anchor 5. A non-numeric suffix makes Convert.ToInt32 throw.
			endPosition = cutscenePlayer.getPosition (System.Convert.ToInt32 (movement.Substring (3)));
			movement = "set";
		} else if (movement.StartsWith ("run")) {
			int arrow = movement.IndexOf (">");
			if (arrow < 0) {
				Debug.Log ("CutsceneNPC: command parse error (" + movement + ")");
				movement = string.Empty;
			} else {
				// For "run2>7" the start index is the text between the three-letter prefix and
				// '>', here 2, and the end index is 7. walk does the same past its four-letter
				// prefix.
				startPosition = cutscenePlayer.getPosition (System.Convert.ToInt32 (movement.Substring (3, arrow - 3)));
				endPosition = cutscenePlayer.getPosition (System.Convert.ToInt32 (movement.Substring (arrow + 1)));
				movement = "run";
			}
		} else if (movement.StartsWith ("walk")) {
			int arrow = movement.IndexOf (">");
			if (arrow < 0) {
				Debug.Log ("CutsceneNPC: command parse error (" + movement + ")");
				movement = string.Empty;
			} else {
				startPosition = cutscenePlayer.getPosition (System.Convert.ToInt32 (movement.Substring (4, arrow - 4)));
				endPosition = cutscenePlayer.getPosition (System.Convert.ToInt32 (movement.Substring (arrow + 1)));
				movement = "walk";
			}
		} else {
			// Expressions and unparsed actions keep the character where it stands.
			startPosition = transform.position;
			endPosition = transform.position;
		}
		// Depth comes from the end position, so the slide in move keeps the destination's z the
		// whole way.
		startPosition.z = endPosition.z;
	}
	
	protected virtual void setAnim (CutsceneNPCanimSetting c)
	{
		if (c.repeatTime == 0) {
			sAnim.state.SetAnimation(0, c.clipName, true);
		} else {
			sAnim.state.SetAnimation(0, c.clipName, false);
			// The loop starts at 1 because SetAnimation already covers the first repetition.
			for (int i = 1; i < c.repeatTime; i++) {
				sAnim.state.AddAnimation(0, c.clipName, false, 0.0f);
			}
			sAnim.state.AddAnimation(0, "idle_village", true, 0.0f);
		}
		if (c.sound != null) {
			SFXspeaker.play (gameObject, c.sound, 0.8f, -1);
		}
		ete = c.ete;
	}
	
	protected virtual IEnumerator move ()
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

		// ete is travel time: 5 units at walk speed 1.9 gives about 2.63 s.
		ete = Mathf.Abs (endPosition.x - startPosition.x) / moveSpeed;
		// The timer starts at one frame's delta. The snap to endPosition afterwards corrects any
		// shortfall or overshoot of the frame-stepped slide.
		float timer = Time.deltaTime;
		while (timer < ete) {
			transform.position += Vector3.right * direction * moveSpeed * Time.deltaTime;
			timer += Time.deltaTime;
			yield return null;
		}
		transform.position = endPosition;
		// Scale x is 1 while moving right, so standing right of the player's origin mirrors the
		// character to face back toward it.
		if (transform.position.x > cutscenePlayer.transform.position.x) {
			transform.localScale = new Vector3 (-1.0f, 1.0f, 1.0f);
		} else {
			transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		}
		
		sAnim.state.SetAnimation(0, "idle_village", true);
	}
}
