using UnityEngine;

// The dino of a highlight reel (a new dino from the gachapon, an evolved one): it waits off screen without its HP bar,
// then pops up in the reel's middle, growing past its size and settling back.
public class GachaponDino : MonoBehaviour
{
	private const float popTime = 0.3f;
	private const float overshoot = 1.70158f;

	private Vector3 scale;
	private float timer = -1f;

	public void initialize()
	{
		scale = transform.localScale;
		Transform hpBar = transform.Find("HPBar");
		if (hpBar != null && hpBar.GetComponent<HealthBar>() != null)
			hpBar.GetComponent<HealthBar>().hide();
	}

	public void begin(Vector3 origin)
	{
		transform.position = new Vector3(origin.x, origin.y, transform.position.z);
		transform.localScale = new Vector3(0f, 0f, scale.z);
		timer = 0f;
	}

	void Update()
	{
		if (timer < 0f)
			return;
		timer += Time.deltaTime;
		float t = Mathf.Clamp01(timer / popTime) - 1f;
		float s = 1f + (overshoot + 1f) * t * t * t + overshoot * t * t;
		transform.localScale = new Vector3(scale.x * s, scale.y * s, scale.z);
		if (t >= 0f)
			timer = -1f;
	}
}
