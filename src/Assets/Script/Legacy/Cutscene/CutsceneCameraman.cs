/*
 * Cutscene actor that drives camera fades through CameraControl. perform picks one movement from
 * the requested actions, anim starts the matching fade, and setToEnd snaps the fader to that
 * fade's final state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CutsceneCameraman : CutsceneActor {
	private CameraControl cameraCtrl;
	
	private string movement;
	
	private static Dictionary<string, int> wx;
	private static Dictionary<string, int> wy;
	private static Dictionary<string, int> wz;

	public override void initialize(CutscenePlayer cutscenePlayer) {
		cameraCtrl = CameraControl.getRuntime();
		
		base.initialize(cutscenePlayer);
	}

	public override void perform(List<string> actions) {
		movement = string.Empty;
		// Keeps the action with the lowest priority number, so [fadein, fadeout] picks fadeout (31
		// beats 32). Unknown actions score int.MaxValue, which is never below the start value, so
		// a list of only unknown actions leaves movement empty and nothing starts.
		int p = int.MaxValue;
		int pr;
		
		foreach(string ac in actions){
			pr = getActionPriority(ac);
			if(pr < p){
				p = pr;
				movement = ac;
			}
		}
		if(movement != string.Empty){
			base.perform(actions);
		}
	}
	
	protected override int getActionPriority(string action){
		switch(action){
		case "fadeout":
			return 31;
		case "fadein":
			return 32;
		default:
			return base.getActionPriority(action);
		}
	}
	
	protected override IEnumerator anim()
	{
		switch(movement) {
		case "fadeout":
			ete = 0.8f;
			// The fade runs as a separate coroutine that stopping anim does not end, which is why
			// setToEnd sets the fader directly.
			StartCoroutine(cameraCtrl.fadeOut());
			break;
		case "fadein":
			ete = 0.8f;
			StartCoroutine(cameraCtrl.fadeIn());
			break;
		}

		yield return null;
	}
	
	public override void setToEnd() {
		base.setToEnd();
		switch(movement) {
		case "fadeout":
			cameraCtrl.resetFaderToBlack();
			break;
		case "fadein":
			cameraCtrl.resetFaderToTransparent();
			break;
		}
	}
}
