/*
 * Plays a cutscene as a coroutine. play blocks input, shows a stage title and syncs the actor
 * dictionary to the cutscene's cast, then runs each screenplay element in order. Each element
 * sends action lists to actors or the camera actor, then either shows a talk line and waits for a
 * tap through bubbleClicked, or waits for the longest reported ete. It then calls setToEnd on
 * every actor. Actors look up stage positions through getPosition. initialize must run before
 * play, since it resolves every child reference.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using CoroutineUtility;

public class CutscenePlayer : MonoBehaviour
{
	DatabaseManager dbManager;
	/// <summary>
	/// Stage anchors, indexed by the numbers in set, run and walk actions.
	/// </summary>
	public Transform[] positionAnchors = new Transform[10];

	Transform titleBar;
	TextMeshEx titleLabel;
	UIIcon talkBubble;
	TextMeshEx lineSpeaker;
	TextMeshEx lineText;
	SpriteRenderer lineIcon;
	BoxCollider2D screenBlocker;
	public Dictionary<string, CutsceneActor> actors = new Dictionary<string, CutsceneActor>();
	
	CutsceneNextButton nxtBtn;
	public Trigger bubbleClicked = new Trigger ();
	
	CutsceneActor cameraman;
	
	public void initialize (WindowManager windowManager)
	{
		dbManager = DatabaseManager.getRuntime ();
		
		titleBar = transform.Find ("TitleBar_BG");
		titleLabel = transform.Find ("TitleBar_BG/Title").GetComponent<TextMeshEx> ();
		titleBar.localPosition = new Vector3 (0.0f, windowManager.top.localPosition.y - 0.95f, -1.9f);
		talkBubble = transform.Find ("TalkBubble").GetComponent<UIIcon> ();
		lineSpeaker = transform.Find ("TalkBubble/Speaker").GetComponent<TextMeshEx> ();
		lineText = transform.Find ("TalkBubble/Text").GetComponent<TextMeshEx> ();
		lineIcon = transform.Find ("TalkBubble/Icon").GetComponent<SpriteRenderer> ();
		screenBlocker = transform.Find ("ScreenBlocker").GetComponent<BoxCollider2D> ();
		
		nxtBtn = transform.Find ("TalkBubble/NextLine").GetComponent<CutsceneNextButton> ();
		nxtBtn.initialize (this);

		// The CutsceneActor on this same object receives each step's "Camera" entries.
		cameraman = GetComponent<CutsceneActor> ();
		cameraman.initialize (this);
		
		UIEventListener handler = screenBlocker.GetComponent<UIEventListener> (); 
		handler.OnTouchStartDelegateList += new VoidDelegate (UIEventListener.blockTouchStartEvent);
		handler.OnPressStartDelegateList += new FloatDelegate (UIEventListener.blockPressStartEvent);
		handler.OnDragStartDelegateList += new VectorDelegate (UIEventListener.blockDragEvent);
		handler.OnTapDelegateList += new VoidDelegate (UIEventListener.blockTapEvent);
		handler.OnPressEndDelegateList += new VoidDelegate (UIEventListener.blockTapEvent);

		hide ();
	}
	
	public IEnumerator play (Cutscene cutscene, Vector3 origin)
	{
		screenBlocker.enabled = true;
		transform.position = origin;
		
		string cutsceneName;
		// "Cutscene" is eight characters, so Substring(8) leaves the stage id. It is shown as
		// chapter-stage plus its localized name; other ids get no title.
		if (cutscene.id.StartsWith ("Cutscene")) {
			Stage stage = new Stage(cutscene.id.Substring(8));
			cutsceneName = stage.ch + "-" + stage.st;
			titleLabel.setText (cutsceneName + " " + dbManager.localeString("pve", "stageNames", cutsceneName));
			titleBar.GetComponent<SpriteRenderer> ().enabled = true;
			titleLabel.renderer.enabled = true;
		} else {
			cutsceneName = cutscene.id;
		}
		
		// Every loaded actor starts as unused. Those the cutscene names are struck off and the
		// rest destroyed, so actors carry over between cutscenes and a repeated name is loaded
		// once.
		List<string> unusedActor = new List<string> ();
		foreach (KeyValuePair<string, CutsceneActor> actor in actors) {
			unusedActor.Add (actor.Key);
		}
		foreach (string actorName in cutscene.actors) {
			if (!actors.ContainsKey (actorName)) {
				loadCutsceneActor (actorName);
			} else {
				unusedActor.Remove (actorName);
			}
		}
		
		foreach (string actorName in unusedActor) {
			Destroy (actors [actorName].gameObject);
			actors.Remove (actorName);
		}
		
		foreach (ScreenplayElement e in cutscene.screenplay) {
			yield return StartCoroutine (playScreenplayElement (e.anim, e.line));
		}
		
		// Actors are parked at z 100 rather than destroyed, so the next play can reuse them.
		foreach (KeyValuePair<string, CutsceneActor> a in actors) {
			a.Value.transform.position = new Vector3 (0, 0, 100);
		}
		
		hide ();
		screenBlocker.enabled = false;
	}
	
	void loadCutsceneActor (string actorName)
	{
		Transform actorTransform = Resources.Load<Transform> ("PvE/CutsceneActors/" + actorName);
		// A missing prefab is logged and skipped. Its screenplay entries are then ignored, because
		// playScreenplayAnimation checks the dictionary.
		if (actorTransform == null) {
			Debug.Log ("Actor not found: " + actorName);
			return;
		}
		actorTransform = Instantiate (actorTransform, new Vector3 (0.0f, 0.0f, 50.0f), Quaternion.identity) as Transform;
		actorTransform.GetComponent<CutsceneActor> ().initialize (this);
		actors.Add (actorName, actorTransform.GetComponent<CutsceneActor> ());
	}
	
	IEnumerator playScreenplayElement (Dictionary<string, List<string>> anim, CutsceneLine line)
	{
		talkBubble.hide ();
		nxtBtn.hide ();
		
		float ete = playScreenplayAnimation (anim);

		if (line != null) {
			lineSpeaker.setText (dbManager.localeString ("NPC", "name", "color", line.speaker));
			float speakerWidth = lineSpeaker.GetComponent<Renderer>().bounds.size.x;
			// Both labels sit at -3.9 plus the name's width, and the text gets the rest of 7.96. A
			// 1.2-wide name gives x -2.7 and a text width of 6.76.
			lineSpeaker.transform.localPosition = new Vector3 (-3.9f + speakerWidth, 0.36f, -0.1f);
			lineText.transform.localPosition = new Vector3 (-3.9f + speakerWidth, 0.36f, -0.1f);
			lineText.width = 7.96f - speakerWidth;
			lineText.setText (line.text.Replace ("<userid>", dbManager.username));
			if (!string.IsNullOrEmpty (line.icon)) {
				lineIcon.sprite = Resources.Load<Sprite> ("PvE/CutsceneActors/Icons/" + line.icon);
			}

			talkBubble.show ();
			// The trigger is reset only after this half-second delay and just before the button
			// appears, then polled once per frame until it is on.
			yield return new WaitForSeconds (0.5f);
			
			bubbleClicked.reset ();
			nxtBtn.show ();
			while (true) {
				if (bubbleClicked.isOn ()) {
					break;
				}
				yield return null;
			}
			talkBubble.hide ();
			nxtBtn.hide ();
			lineIcon.sprite = null;

		} else if (ete > 0.0f) {
			// With a line shown, ete is ignored and only the tap ends the step. With neither a
			// line nor a positive ete, the step ends at once.
			yield return new WaitForSeconds (ete);
		}

		// Every actor is settled, including those not named in this step, so each begins the next
		// element from its end state.
		foreach (KeyValuePair<string, CutsceneActor> actor in actors) {
			actor.Value.setToEnd ();
		}
	}
	
	float playScreenplayAnimation (Dictionary<string, List<string>> anim)
	{
		float s = 0.0f;
		foreach (KeyValuePair<string, List<string>> entry in anim) {
			if (entry.Key == "Camera") {
				// ete is read right after perform, and the largest value becomes the step's wait.
				// Keys other than "Camera" and loaded actor names are ignored.
				cameraman.perform (entry.Value);
				if (cameraman.ete > s) {
					s = cameraman.ete;
				}
			} else if (actors.ContainsKey (entry.Key)) {
				CutsceneActor actor = actors [entry.Key];
				actor.perform (entry.Value);
				if (actor.ete > s) {
					s = actor.ete;
				}
			}
		}
		return s;
	}
	
	public Vector3 getPosition (int i)
	{
		// Out-of-range indices are logged and fall back to (0,0,70) instead of throwing.
		if (i < 0 || i >= positionAnchors.Length) {
			Debug.Log ("CutscenePlayer: Access to illegal stage position (" + i + ")");
			return new Vector3 (0, 0, 70);
		}
		return positionAnchors [i].position;
	}
	
	public void hide ()
	{
		titleBar.GetComponent<SpriteRenderer> ().enabled = false;
		titleLabel.renderer.enabled = false;
		talkBubble.hide ();
		screenBlocker.enabled = false;
		nxtBtn.hide ();
	}
}
