using UnityEngine;

// Shakes the object (the camera at a heavy blow, a dialog, a collapsing house's icon) round where it is, less and less,
// then calls onEnd. It moves the object by its own offset only, so the object may move meanwhile.
public class ShakeEffect : MonoBehaviour
{
	private float duration;
	private VoidDelegate onEnd;
	private Vector3 period;		// seconds of one swing along each axis; 0 keeps that axis still
	private float magnitude;	// the first swing, fading to nothing at the end
	private float timer;
	private Vector3 offset;

	public void begin(float duration, VoidDelegate onEnd)
	{
		begin(duration, onEnd, 0.05f, 0.04f, 0f, 0.05f);
	}

	public void begin(float duration, VoidDelegate onEnd, float periodX, float periodY, float periodZ, float magnitude)
	{
		this.duration = duration;
		this.onEnd = onEnd;
		period = new Vector3(periodX, periodY, periodZ);
		this.magnitude = magnitude;
		timer = 0f;
	}

	void Update()
	{
		timer += Time.deltaTime;
		bool done = timer >= duration;
		Vector3 next = Vector3.zero;
		if (!done)
		{
			float strength = magnitude * (1f - timer / duration);
			next = new Vector3(swing(period.x), swing(period.y), swing(period.z)) * strength;
		}
		transform.localPosition += next - offset;
		offset = next;
		if (done)
		{
			Destroy(this);
			if (onEnd != null)
				onEnd(gameObject);
		}
	}

	private float swing(float p)
	{
		return p > 0f ? Mathf.Sin(2f * Mathf.PI * timer / p) : 0f;
	}
}
