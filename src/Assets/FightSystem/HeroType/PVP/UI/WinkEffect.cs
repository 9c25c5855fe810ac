using UnityEngine;

// Blinks the object's sprite: each wink hides it for half the interval and shows it at the given alpha for the other
// half. After the winks it stays shown, or hidden, and onEnd is called.
public class WinkEffect : MonoBehaviour
{
	private float interval;
	private int times;
	private float alpha;
	private bool hideAtEnd;
	private VoidDelegate onEnd;
	private float timer;
	private SpriteRenderer sprite;

	public void begin(float interval, int times, float alpha, bool hideAtEnd, VoidDelegate onEnd)
	{
		this.interval = interval;
		this.times = times;
		this.alpha = alpha;
		this.hideAtEnd = hideAtEnd;
		this.onEnd = onEnd;
		timer = 0f;
		sprite = GetComponent<SpriteRenderer>();
		setAlpha(0f);
	}

	void Update()
	{
		timer += Time.deltaTime;
		if (timer >= interval * times)
		{
			setAlpha(hideAtEnd ? 0f : alpha);
			Destroy(this);
			if (onEnd != null)
				onEnd(gameObject);
			return;
		}
		setAlpha(timer % interval < interval * 0.5f ? 0f : alpha);
	}

	private void setAlpha(float a)
	{
		if (sprite == null)
			return;
		Color c = sprite.color;
		c.a = a;
		sprite.color = c;
	}
}
