/*
 * Fades out and shrinks a TextMesh, along with any extra TextMeshes listed in stexts, then
 * destroys the object. init sets the text, colour, size and lifetime and copies the text to every
 * listed TextMesh. From then on, Update dims, shrinks and moves the object each frame until its
 * timer runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloatText : MonoBehaviour
{
	private const float defaultTime = 0.8f;

	private TextMesh texts;
	public List<TextMesh> stexts = new List<TextMesh>();
	private float timer = -1;
	private float maxTime = -1;

	private void Start(){
		GetComponent<Renderer>().sortingLayerName = "UI";
		GetComponent<Renderer>().sortingOrder = 2;
	}


	void Update ()
	{
		// The timer starts at -1, so nothing animates until init has set it.
		if (timer < 0)
			return;

		Color c = texts.color;
		// Alpha follows the remaining time: with maxTime 0.8 and timer 0.4, alpha is 0.5.
		c.a = timer / maxTime;
		texts.color = c;

		for (int i = 0; i < stexts.Count; i++) {
			Color tempc = stexts [i].color;
			// Here the current alpha is multiplied by the ratio every frame, so the fade
			// compounds: after ratios 0.9 and 0.8, an alpha of 1 becomes 0.72.
			tempc.a = tempc.a * (timer / maxTime);
			stexts [i].color = tempc;
		}

		transform.localScale -= new Vector3 (0.002f, 0.002f, 0.0f);
		transform.localPosition -= new Vector3 (0.0f, 0.0f, 0.1f);

		timer -= Time.deltaTime;
		if (timer < 0) {
			Destroy (gameObject);
		}
	}

	// If you need timer when init,you can set _timer
	public void init (string _text, Color _color, int _fontSize, float _timer = defaultTime)
	{
		texts = GetComponent<TextMesh> ();
		texts.text = _text;
		texts.color = _color;
		texts.fontSize = _fontSize;
		maxTime = _timer;
		timer = _timer;

		setStexts (_text, _fontSize);
	}

	public void setFontSize(int fontSize){
		texts.fontSize = fontSize;
	}

	private void setStexts(string _text, int _fontSize){
		for (int i = 0; i < stexts.Count; i++) {
			stexts [i].text = _text;
			stexts [i].fontSize = _fontSize;
		}
	}
}
