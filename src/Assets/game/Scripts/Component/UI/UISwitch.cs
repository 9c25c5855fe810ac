/*
 * An animated on/off switch: timer runs from 0 to maxTimer and maps the button's x from the left
 * end to the right end of the background's track, whose length is the background width minus the
 * button width.
 */
using UnityEngine;

public class UISwitch : UIComponent {
	
	#region structs
	public UIIcon button;
	public UIIcon background;
	#endregion

	private float backgroundWidth;

	private bool on = false;

	public float maxTimer;
	private float timer;


	#region override
	protected override void Awake()
	{	
		base.Awake();
		
		float buttonWidth = (button.renderer as SpriteRenderer).bounds.size.x;
		
		backgroundWidth = (background.renderer as SpriteRenderer).bounds.size.x - buttonWidth;
		
		timer = 0.5f;
	}

	void Update()
	{
		// Animates only while timer is strictly between its ends, so OnMouseUp nudges timer 0.01
		// away from its end before flipping on, and the button then slides until timer reaches 0
		// or maxTimer.
		if(timer > 0 && timer < maxTimer)
		{
			moveButton();
		}
	}
	#endregion

	#region logic
	void moveButton()
	{
		if(on)
		{
			timer += Time.deltaTime;
			if(timer > maxTimer)
			{
				timer = maxTimer;
			}
		}
		else
		{
			timer -= Time.deltaTime;
			if(timer < 0)
			{
				timer = 0;
			}
		}

		Vector3 temp = button.transform.position;

		temp.x = background.transform.position.x - backgroundWidth/2 + timer/maxTimer * backgroundWidth;

		button.transform.position = temp;

	}

	public void setValue(bool value)
	{
		on = value;
		if(on)
		{
			timer = maxTimer;
		}
		else
		{
			timer = 0;
		}
		moveButton();
	}

	public bool getValue()
	{
		return on;
	}

	public void OnMouseUp()
	{
		if(checkInsideCutoff(Input.mousePosition))
		{
			if(on)
			{
				timer -= 0.01f;
			}
			else
			{
				timer += 0.01f;
			}
			on = !on;
		}
	}
	#endregion
}
