/*
 * Plays a villager's idle loop with occasional random one-off animations. AIidle restarts the
 * static idleAnim coroutine until its duration passes, and AImoveHouse also calls idleAnim
 * directly with its own animation list.
 */
using UnityEngine;
using System.Collections;

public class AIidle : AIbase {
	private const float baseWinkDelay=5f;

	public AIidle() {
	}

	public override void begin(float duration, params object[] param) {
		base.begin(duration, param);
		StartCoroutine("update");
	}

	private IEnumerator update() {
		// With a duration of zero or less the loop never breaks, so only ending stops it.
		float endTime=Time.time+duration;
		while(true) {
			yield return StartCoroutine(idleAnim(slgPeople, new string[] {
				"action_scratch_ass",
				"action_drink",
				"action_hitten"
			}, duration));
			if(duration>0f&&Time.time>endTime) {
				break;
			}
		}
		ending();
	}

	public override void ending() {
		StopCoroutine("update");
		base.ending();
	}

	/// <summary>
	/// Returns when the villager is in the air or walking, or, when duration is positive, after
	/// that many seconds of idle frames. Frames spent in a wink add to neither timer. An empty name
	/// list falls back to one name, so Random.Range never indexes an empty array.
	/// </summary>
	public static IEnumerator idleAnim(SLGpeople slgPeople, string[] winkAnimationNames, float duration) {
		SkeletonAnimation sAnim=slgPeople.people.sAnim;
		float timer=0f;
		float winkDelay=getWinkDelay(slgPeople.aiCtrl.neuroticism);
		float winkTimer=0f;
		string winkingAnim=string.Empty;
		if(winkAnimationNames.Length==0) {
			winkAnimationNames=new string[] {
				"action_scratch_ass"
			};
		}
		while(true) {
			// Stop playing animation when villager is in air or walking.
			if(slgPeople.isInAir()||slgPeople.isWalking()) {
				break;
			}
			// Wait next frame when an adhoc animation. e.g. action_happy_02
			if(sAnim.state.GetCurrent(0)!=null&&sAnim.state.GetCurrent(0).ToString()==winkingAnim) {
				yield return null;
				continue;
			}
			winkTimer+=Time.deltaTime;
			if(winkTimer>winkDelay) {
				winkingAnim=playWinkAnim(sAnim, winkAnimationNames);
				winkDelay=getWinkDelay(slgPeople.aiCtrl.neuroticism);
				winkTimer=0f;
				yield return null;
				continue;
			}
			if(duration>0f) {
				timer+=Time.deltaTime;
				if(timer>duration) {
					break;
				}
			}
			// idle_village is set only when it is not already playing, so the loop is not
			// restarted every frame.
			if(sAnim.state.GetCurrent(0)==null||sAnim.state.GetCurrent(0).ToString()!="idle_village") {
				sAnim.state.SetAnimation(0, "idle_village", true);
			}
			yield return null;
		}
	}

	private static float getWinkDelay(float neuroticism) {
		// Example: neuroticism 1 and noise 0 give 5+1-2.5 = 3.5 seconds between winks.
		float addNoise=AIcontroller.normalRoll(0, 0f, 1f, -3f);
		float reaction=baseWinkDelay+neuroticism-2.5f+addNoise;
		return reaction;
	}

	private static string playWinkAnim(SkeletonAnimation sAnim, string[] animNames) {
		int randomIndex=Random.Range(0, animNames.Length);
		// action_happy_02 and action_happy_05 play three times in all, and action_hitten plays
		// twice with a -0.5 delay on the repeat. idle_village is always queued last. idleAnim
		// compares the returned name with the current track to wait out the wink.
		sAnim.state.SetAnimation(0, animNames[randomIndex], false);
		if(animNames[randomIndex]=="action_happy_02") {
			sAnim.state.AddAnimation(0, animNames[randomIndex], false, 0f);
			sAnim.state.AddAnimation(0, animNames[randomIndex], false, 0f);
		} else if(animNames[randomIndex]=="action_happy_05") {
			sAnim.state.AddAnimation(0, animNames[randomIndex], false, 0f);
			sAnim.state.AddAnimation(0, animNames[randomIndex], false, 0f);
		} else if(animNames[randomIndex]=="action_hitten") {
			sAnim.state.AddAnimation(0, animNames[randomIndex], false, -0.5f);
		}
		sAnim.state.AddAnimation(0, "idle_village", true, 0f);
		return animNames[randomIndex];
	}
}
