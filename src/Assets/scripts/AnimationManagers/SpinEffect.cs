using UnityEngine;

// Turns the object round its z axis at a steady speed (a god light, a flying egg) for a while, or until it is removed.
public class SpinEffect : MonoBehaviour
{
	private float duration;		// negative: spins until removed
	private float speed;		// degrees a second
	private float timer;

	public SpinEffect begin(float duration, float speed)
	{
		this.duration = duration;
		this.speed = speed;
		timer = 0f;
		return this;
	}

	void Update()
	{
		float step = Time.deltaTime;
		if (duration >= 0f && timer + step > duration)
			step = duration - timer;
		timer += step;
		transform.Rotate(Vector3.forward, speed * step);
		if (duration >= 0f && timer >= duration)
			Destroy(this);
	}
}
