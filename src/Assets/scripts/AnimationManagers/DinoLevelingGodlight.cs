/*
 * Fades a spinning godlight sprite in over 0.4 seconds, holds it for 0.5, fades it out over 0.5
 * and then destroys its own object. begin starts this sequence.
 */
using UnityEngine;
using System.Collections;

public class DinoLevelingGodlight : MonoBehaviour
{
	const float fadeinTime = 0.4f;
	const float holdTime = 0.5f;
	const float fadeoutTime = 0.5f;

	public SpriteRenderer godlight;

	void Start()
	{
		godlight.color = new Color(1f, 1f, 1f, 0f);
	}
	public void begin()
	{
		StartCoroutine("anim");
	}

	IEnumerator anim()
	{
		godlight.gameObject.AddComponent<SpinEffect>().begin(-1f, 270f);

		float timer = 0f;
		while(timer < 1f)
		{
			// Dividing by the fade time turns elapsed seconds into a 0 to 1 alpha, clamped so the
			// last step lands exactly on the limit.
			timer += Time.deltaTime / fadeinTime;
			if(timer > 1f)
			{
				timer = 1f;
			}
			godlight.color = new Color(1f, 1f, 1f, timer);
			yield return null;
		}
		yield return new WaitForSeconds(holdTime);
		timer = 1f;
		while(timer > 0f)
		{
			timer -= Time.deltaTime / fadeoutTime;
			if(timer < 0f)
			{
				timer = 0f;
			}
			godlight.color = new Color(1f, 1f, 1f, timer);
			yield return null;
		}

		Destroy(gameObject);
	}

}
