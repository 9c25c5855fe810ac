/*
 * Draggable coin for the insert step. A press fades in its glow and makes Update follow the mouse.
 * Releasing it over the totem's "Glow" collider turns on the parent GachaponAnimation's insertCoin
 * and destroys the coin; releasing it anywhere else glides it back and fades the glow out. The
 * trigger callbacks keep onTotem up to date and switch the totem's glow. The coin must be a child
 * of a GachaponAnimation before initialize runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaponCoin : MonoBehaviour
{
	private GachaponAnimation gachaAnim;
	private Transform glow;

	public Sprite soulgem;
	public Sprite soulgemGlow;
	public Sprite SummonPoint;
	public Sprite SummonPointGlow;
	public Sprite friendPoint;
	public Sprite friendPointGlow;

	public float glowSpeed = 3f;

	private bool mousePressing;
	private bool onTotem;

	public void initialize(int type)
	{
		gachaAnim = transform.parent.GetComponent<GachaponAnimation>();
		glow = transform.Find("Glow");

		switch (type)
		{
		case 2: GetComponent<SpriteRenderer>().sprite = soulgem;
			glow.GetComponent<SpriteRenderer>().sprite = soulgemGlow;
			break;
		case 3: GetComponent<SpriteRenderer>().sprite = SummonPoint;
			glow.GetComponent<SpriteRenderer>().sprite = SummonPointGlow;
			break;
		default: GetComponent<SpriteRenderer>().sprite = friendPoint;
			glow.GetComponent<SpriteRenderer>().sprite = friendPointGlow;
			break;
		}


		mousePressing = false;
		onTotem = false;

		glow.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
	}

	void Update()
	{
		// Until initialize has found the glow child, Update does nothing.
		if (glow == null)		return;

		if (mousePressing)
		{
			if (Input.GetMouseButtonUp(0))
			{
				// These coroutines are stopped by name, which only works because they are also
				// started by name.
				StopCoroutine("startGlow");
				StopCoroutine("endGlow");
				if (onTotem)
				{
					gachaAnim.insertCoin.turnOn();
					Destroy(gameObject, 0.01f);
				}
				else
				{
					mousePressing = false;
					StartCoroutine("startGoBack");
					StartCoroutine("endGlow");
				}
			}
			else
			{
				// Follows the mouse and keeps the coin's own depth.
				transform.position = CameraControl.convertMousePositionToWorld(Input.mousePosition, transform.position.z);
			}
		}
	}

	void OnMouseDown()
	{
		mousePressing = true;
		StopCoroutine("startGlow");
		StopCoroutine("endGlow");
		StopCoroutine("startGoBack");
		StartCoroutine("startGlow");
	}

	private IEnumerator startGlow()
	{
		// Starts from the current alpha, so a fade that is cut off and reversed carries on from
		// where it stopped; at glowSpeed 3 a full fade takes about a third of a second.
		float a = glow.GetComponent<SpriteRenderer>().color.a;
		while (glow.GetComponent<SpriteRenderer>().color.a < 1f)
		{
			a += glowSpeed*Time.deltaTime;
			if (a > 1f)		a = 1f;
			glow.GetComponent<SpriteRenderer>().color = new Color(1,1,1,a);
			yield return null;
		}
	}

	private IEnumerator endGlow()
	{
		float a = glow.GetComponent<SpriteRenderer>().color.a;
		while (glow.GetComponent<SpriteRenderer>().color.a > 0f)
		{
			a -= glowSpeed*Time.deltaTime;
			if (a < 0f)		a = 0f;
			glow.GetComponent<SpriteRenderer>().color = new Color(1,1,1,a);
			yield return null;
		}
	}

	private IEnumerator startGoBack()
	{
		// Glides back to the start point it first slid to in play.
		yield return StartCoroutine(AnimationManager.smoothMove(transform, new Vector3(-0.5f, 3f, -9.6f), Vector3.one, 0.3f, 0.8f));
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.name == "Glow")
		{
			onTotem = true;
			gachaAnim.totem.startGlow();
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.name == "Glow")
		{
			onTotem = false;
			gachaAnim.totem.endGlow();
		}
	}
}
