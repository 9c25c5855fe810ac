/*
 * Keeps a dino's looping Spine animation in step with its health: zoo type 3 uses the _village
 * variants, health below 0.4 swaps idle for fail and recovery swaps back, and each frame the
 * skeleton is advanced and the HP display updated.
 */
using UnityEngine;
using Spine;

public class SLGDino : MonoBehaviour {

	public Dino dino;

	private SkeletonFixedAnimation sAnim;


	public void initialize() {
		dino = GetComponent<Dino>();
		sAnim = dino.GetComponent<SkeletonFixedAnimation>();
		if (dino.dinoZooType == 3) {
			sAnim.state.SetAnimation(0, "idle_village", true);
		} else {
			sAnim.state.SetAnimation(0, "idle", true);
		}
	}

	private void Update () {
		// Nothing runs until initialize has set dino.
		if(dino == null) {
			return;
		}
		
		// Only switches away from the matching idle or fail animation, so any other animation on
		// track 0 is left alone.
		if(dino.hp < 0.4f) {
			if (dino.dinoZooType == 3) {
				if (sAnim.state.GetCurrent(0).ToString() == "idle_village") {
					sAnim.state.SetAnimation(0, "fail_village", true);
				}
			} else {
				if(sAnim.state.GetCurrent(0).ToString() == "idle") {
					sAnim.state.SetAnimation(0, "fail", true);
				}
			}
		} else {
			if (dino.dinoZooType == 3) {
				if (sAnim.state.GetCurrent(0).ToString() == "fail_village") {
					sAnim.state.SetAnimation(0, "idle_village", true);
				}
			} else {
				if(sAnim.state.GetCurrent(0).ToString() == "fail") {
					sAnim.state.SetAnimation(0, "idle", true);
				}
			}
		}

		sAnim.Update(Time.deltaTime);

		dino.hpCtrl.setCurrentHP(dino.hp);
	}
}
