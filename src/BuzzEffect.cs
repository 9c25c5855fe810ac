using UnityEngine;

// Makes the object buzz: a quick small trembling round where it stands, until reset or for a number of seconds.
public class BuzzEffect : MonoBehaviour
{
	private int duration;		// seconds; negative: until reset
	private float frequencyX, frequencyY;	// trembles a second
	private float amplitudeX, amplitudeY;
	private float timer;
	private Vector3 origin;
	private bool buzzing;

	public BuzzEffect begin(int duration, float frequencyX, float frequencyY, float amplitudeX, float amplitudeY)
	{
		reset();
		this.duration = duration;
		this.frequencyX = frequencyX;
		this.frequencyY = frequencyY;
		this.amplitudeX = amplitudeX;
		this.amplitudeY = amplitudeY;
		origin = transform.localPosition;
		timer = 0f;
		buzzing = true;
		return this;
	}

	// stops, the object back where it stood
	public void reset()
	{
		if (buzzing)
			transform.localPosition = origin;
		buzzing = false;
	}

	void Update()
	{
		if (!buzzing)
			return;
		timer += Time.deltaTime;
		if (duration >= 0 && timer >= duration)
		{
			reset();
			Destroy(this);
			return;
		}
		transform.localPosition = origin + new Vector3(
			amplitudeX * Mathf.Sin(2f * Mathf.PI * frequencyX * timer),
			amplitudeY * Mathf.Sin(2f * Mathf.PI * frequencyY * timer),
			0f);
	}
}
