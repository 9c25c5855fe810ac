using UnityEngine;

// The bounce of a dialog (or a house) that appears: its scale wobbles round its own, less and less, and settles back.
public class BouncyEffect : MonoBehaviour
{
	private float duration;
	private float frequencyX, frequencyY;	// wobbles over the whole effect
	private float amplitudeX, amplitudeY;	// the first wobble, a part of the scale (minus: squashed first)
	private float timer;
	private Vector3 originScale;
	private bool running;

	// the bounce of an opening dialog
	public void begin()
	{
		begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
	}

	public void begin(float duration, float frequencyX, float frequencyY, float amplitudeX, float amplitudeY)
	{
		originScale = transform.localScale;
		foreach (BouncyEffect other in GetComponents<BouncyEffect>())
		{
			if (other != this && other.running)
			{
				// opened again while bouncing: start from the settled scale
				originScale = other.originScale;
				other.running = false;
				Destroy(other);
			}
		}
		this.duration = duration;
		this.frequencyX = frequencyX;
		this.frequencyY = frequencyY;
		this.amplitudeX = amplitudeX;
		this.amplitudeY = amplitudeY;
		timer = 0f;
		running = true;
	}

	void Update()
	{
		if (!running)
			return;
		timer += Time.deltaTime;
		if (timer >= duration)
		{
			running = false;
			transform.localScale = originScale;
			Destroy(this);
			return;
		}
		float t = timer / duration;
		transform.localScale = new Vector3(
			originScale.x * (1f + amplitudeX * (1f - t) * Mathf.Sin(2f * Mathf.PI * frequencyX * t)),
			originScale.y * (1f + amplitudeY * (1f - t) * Mathf.Sin(2f * Mathf.PI * frequencyY * t)),
			originScale.z);
	}
}
