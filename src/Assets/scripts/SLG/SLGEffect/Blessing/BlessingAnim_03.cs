/*
 * Fades in like its base and meanwhile fires the Hit trigger on a random thunder animator at
 * randomized intervals around delayTime; a delayTime of zero or less turns the strikes off.
 */
using UnityEngine;

public class BlessingAnim_03 : BlessingAnim {

	public float delayTime;
	/// <summary>
	/// Starts negative so the first strike happens on the first Update.
	/// </summary>
	private float timer = -1f;
	public Animator[] thunders;

	private int triggerHash;
	private int animationHash;

	public override void Start() {
		triggerHash = Animator.StringToHash("Hit");
		animationHash = Animator.StringToHash("Hitting");
		base.Start();
	}

	private void Update() {
		if(delayTime <= 0f) {
			return;
		}

		timer -= Time.deltaTime;
		if(timer < 0f) {
			hit();
			timer = delayTime * Random.Range(0.4f, 1.6f);
		}
	}

	private void hit() {
		// Tries up to thunders.Length random picks and triggers the first one not already in the
		// Hitting state; if every pick is busy, no strike happens this round.
		for(int count = 0 ; count < thunders.Length ; count++) {
			int index = Random.Range(0, thunders.Length);
			if(thunders[index].GetCurrentAnimatorStateInfo(0).fullPathHash != animationHash) {
				thunders[index].SetTrigger(triggerHash);
				break;
			}
		}
	}
}
