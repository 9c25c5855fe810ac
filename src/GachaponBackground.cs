/*
 * Drives the highlight-reel backdrop. begin hides the colour layer, fades in a spinning godlight,
 * then shows colorBG's looping "color_bg" animation and clears its track 1.84 s later. end stops
 * that coroutine and resets the renderers, alpha, spin and rotation, so begin can run again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaponBackground : MonoBehaviour
{
	public Transform colorBG;
	public Transform godlight;

	private Vector3 origin;

	public void begin()
	{
		colorBG.GetComponent<Renderer>().enabled = false;
		godlight.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
		StartCoroutine("update");
	}

	private IEnumerator update()
	{
		godlight.gameObject.AddComponent<SpinEffect>().begin(-1, 270f);
		float a = 0f;
		while (a < 1f)
		{
			// Alpha rises 2.5 per second from 0, so the fade takes about 0.4 s.
			a += Time.deltaTime * 2.5f;
			if (a > 1f)		a = 1f;
			godlight.GetComponent<SpriteRenderer>().color = new Color(1,1,1,a);
			yield return null;
		}

		colorBG.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "color_bg", true);
		colorBG.GetComponent<Renderer>().enabled = true;

		yield return new WaitForSeconds(1.84f);
		colorBG.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
	}

	public void end()
	{
		StopCoroutine("update");
		colorBG.GetComponent<Renderer>().enabled = false;
		godlight.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
		// update adds a new SpinEffect on each begin, so end removes it and zeroes the rotation
		// before the next run.
		Destroy(godlight.GetComponent<SpinEffect>());
		godlight.localRotation = Quaternion.identity;
	}
}
