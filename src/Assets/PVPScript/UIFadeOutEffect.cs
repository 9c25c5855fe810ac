/*
 * begin takes a snapshot of each sprite's starting alpha, and Update scales each one down evenly
 * over the duration. Nothing runs until begin is called, and the component removes itself when the
 * fade ends.
 */
using UnityEngine;

// Fades the object's sprites, its children's too, out to nothing, then calls onEnd.
public class UIFadeOutEffect : MonoBehaviour
{
	private const float duration = 0.3f;

	private VoidDelegate onEnd;
	private SpriteRenderer[] sprites;
	private float[] alphas;
	private float timer;

	public void begin(VoidDelegate onEnd)
	{
		this.onEnd = onEnd;
		sprites = GetComponentsInChildren<SpriteRenderer>();
		alphas = new float[sprites.Length];
		for (int i = 0; i < sprites.Length; i++)
			alphas[i] = sprites[i].color.a;
		timer = 0f;
	}

	void Update()
	{
		if (sprites == null)
			return;
		timer += Time.deltaTime;
		// t goes from 0 to 1 over 0.3 s. For example, after 0.15 s, a sprite that started at alpha
		// 0.8 is at 0.8 * 0.5 = 0.4.
		float t = Mathf.Clamp01(timer / duration);
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites[i] == null)
				continue;
			Color c = sprites[i].color;
			c.a = alphas[i] * (1f - t);
			sprites[i].color = c;
		}
		if (t >= 1f)
		{
			sprites = null;
			Destroy(this);
			if (onEnd != null)
				onEnd(gameObject);
		}
	}
}
