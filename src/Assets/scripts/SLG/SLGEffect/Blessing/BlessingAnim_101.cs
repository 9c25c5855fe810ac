/*
 * Skips the fade-in and starts at full alpha, so End fades it out over the full transitionTime.
 */
using UnityEngine;

public class BlessingAnim_101 : BlessingAnim {

	public override void Start() {
		alpha = 1f;
	}
}
