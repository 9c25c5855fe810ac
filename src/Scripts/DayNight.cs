using UnityEngine;

// The light of a tribe's backdrop: day or night by the clock, and a red sky while enemy ghost fires burn the village,
// which fades as they are harvested.
public class DayNight : MonoBehaviour
{
	public Color dayColor = new Color(1f, 1f, 1f);
	public Color nightColor = new Color(0.45f, 0.5f, 0.75f);
	public Color bloodyColor = new Color(1f, 0.35f, 0.3f);
	public float bloodyFadeTime = 3f;

	private float bloody;	// 1: all red
	private bool fading;

	// the sky turns red
	public void resetBloodySkyAnim()
	{
		bloody = 1f;
		fading = false;
	}

	// the red fades away
	public void startBloodySkyAnim()
	{
		fading = true;
	}

	void Update()
	{
		if (fading)
		{
			bloody -= Time.deltaTime / bloodyFadeTime;
			if (bloody <= 0f)
			{
				bloody = 0f;
				fading = false;
			}
		}
		System.DateTime now = System.DateTime.Now;
		float hour = now.Hour + now.Minute / 60f;
		float daylight = 0.5f + 0.5f * Mathf.Cos((hour - 12f) / 24f * 2f * Mathf.PI);
		Color sky = nightColor + (dayColor - nightColor) * daylight;
		sky = sky + (bloodyColor - sky) * bloody;
		foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
			sprite.color = new Color(sky.r, sky.g, sky.b, sprite.color.a);
	}
}
