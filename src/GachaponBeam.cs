/*
 * Shows the summon beam in the colour chosen by the resource type (2 purple, 3 red, anything else
 * green). initialize sets the sprite and spawns the matching lines and smoke as hidden children,
 * then starts update. update grows the beam to full size and reveals the lines, then the smoke 0.1
 * s later. initialize returns the GameObject so the caller can parent it and later destroy it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaponBeam : MonoBehaviour
{
	private Transform lines;
	private Transform smoke;

	public Sprite purpleBeam;
	public Sprite greenBeam;
	public Sprite redBeam;

	public Transform purpleLines;
	public Transform purpleSmoke;
	public Transform redLines;
	public Transform redSmoke;
	public Transform greenLines;
	public Transform greenSmoke;

	public GameObject initialize(int type)
	{
		switch (type)
		{
		case 2:	GetComponent<SpriteRenderer>().sprite = purpleBeam;
			lines = Instantiate(purpleLines, transform.position + new Vector3(0, 1.22f, -0.03f), Quaternion.identity) as Transform;
			smoke = Instantiate(purpleSmoke, transform.position + new Vector3(-0.02f, 0.16f, -0.03f), Quaternion.identity) as Transform;
			break;
		case 3: GetComponent<SpriteRenderer>().sprite = redBeam;
			lines = Instantiate(redLines, transform.position + new Vector3(0, 1.22f, -0.03f), Quaternion.identity) as Transform;
			smoke = Instantiate(redSmoke, transform.position + new Vector3(-0.02f, 0.16f, -0.03f), Quaternion.identity) as Transform;
			break;
		default: GetComponent<SpriteRenderer>().sprite = greenBeam;
			lines = Instantiate(greenLines, transform.position + new Vector3(0, 1.22f, -0.03f), Quaternion.identity) as Transform;
			smoke = Instantiate(greenSmoke, transform.position + new Vector3(-0.02f, 0.16f, -0.03f), Quaternion.identity) as Transform;
			break;
		}
		lines.parent = transform;
		smoke.parent = transform;

		// The tiny starting scale hides the beam until update's first frame sets it to 0.2.
		transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		lines.GetComponent<Renderer>().enabled = false;
		smoke.GetComponent<Renderer>().enabled = false;

		StartCoroutine("update");
		return gameObject;
	}

	private IEnumerator update()
	{
		float t = 8;
		float s = 0.2f;
		// s grows 8 per second from 0.2, so full size comes after about 0.1 s. The loop checks the
		// scale already applied, so one more pass runs after s clamps, leaving the scale at
		// exactly 1.
		while (transform.localScale.x < 1f)
		{
			transform.localScale = new Vector3(s, s, 1f);
			s += t*Time.deltaTime;
			if (s > 1f)		s = 1f;
			yield return null;
		}
		lines.GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		smoke.GetComponent<Renderer>().enabled = true;
	}
}
