/*
 * A sprite button: on tap or press end it sends methodName with parameter to target, tolerating a
 * missing receiver, and it does nothing without a target or a name. Pressing scales it to 0.9 and
 * releasing sets the scale back to 1.
 */
using UnityEngine;

public class UIScreenButton : MonoBehaviour {

	public SpriteRenderer renderer
	{
		get;
		private set;
	}

	public Collider2D collider2D
	{
		get;
		private set;
	}

	public Transform target = null;
	public float parameter = 0;
	public string methodName = string.Empty;

	void Awake()
	{
		renderer = GetComponent<SpriteRenderer>();
		collider2D = GetComponent<Collider2D>();
	}

	void Start()
	{
		GetComponent<UIEventListener>().OnTapDelegateList += onTap;
		GetComponent<UIEventListener>().OnPressEndDelegateList += onTap;
	}

	void OnMouseDown()
	{
		transform.localScale = new Vector3(0.9f,0.9f,1);
	}

	void OnMouseUp()
	{
		transform.localScale = new Vector3(1,1,1);
	}

	public void onTap(GameObject go)
	{
		if(target != null && !string.IsNullOrEmpty(methodName))
		{
			target.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Switches the renderer and the collider together, so a hidden button has no active collider.
	/// </summary>
	public void show()
	{
		renderer.enabled = true;
		collider2D.enabled = true;
	}
	public void hide()
	{
		renderer.enabled = false;
		collider2D.enabled = false;
	}
}
