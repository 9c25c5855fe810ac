/*
 * Plays a timed sequence of construction sprites measured in milliseconds of DatabaseManager.now:
 * begin splits the time span evenly across the sprites and returns the end time, and Update shows
 * whichever step has been reached, clearing itself after the last one.
 */
using UnityEngine;
using System;

public class ConstructionAnimation : MonoBehaviour {

	public SpriteRenderer spriteRenderer;
	public Sprite[] sprites;

	[NonSerialized]
	public float minimumAnimationTime = 2.4f;
	private long[] timeSteps;

	public long begin(long startTime, long finishTime = -1) {
		reset();
		timeSteps = new long[sprites.Length + 1];
		timeSteps[0] = startTime;
		
		long deltaTime;
		// Spans shorter than minimumAnimationTime, including the default finishTime of -1, use the
		// minimum; a 10000 ms span over 4 sprites gives steps 2500 ms apart.
		if(finishTime - startTime < (minimumAnimationTime * 1000)) {
			deltaTime = (long)Mathf.Ceil(minimumAnimationTime / sprites.Length * 1000);
		} else {
			deltaTime = (long)Mathf.Ceil((finishTime - startTime) / (float)sprites.Length);
		}
		for(int i = 1 ; i < timeSteps.Length ; i++) {
			timeSteps[i] = timeSteps[i-1] + deltaTime;
		}

		SFXspeaker.play(gameObject, "build_start", 0.5f);

		return timeSteps[timeSteps.Length - 1];
	}

	private void Update() {
		if(timeSteps == null) {
			return;
		}

		long now = DatabaseManager.now;
		
		if(now > timeSteps[timeSteps.Length-1]) {
			reset();
			return;
		}
		
		// Searches from the latest step back; before the first step no sprite is set.
		for(int step = timeSteps.Length - 2 ; step >= 0 ; step--) {
			if(now > timeSteps[step]) {
				spriteRenderer.sprite = sprites[step];
				break;
			}
		}
	}

	public void reset() {
		timeSteps = null;
		spriteRenderer.sprite = null;
	}
}
