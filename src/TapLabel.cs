/*
 * Makes an icon's label blink: while the icon is shown, Update toggles the label each time
 * blinkPeriod runs out, and show from hidden restarts with the label visible.
 */
using UnityEngine;

public class TapLabel : UIIcon
{
	public UILabel label;
	public float blinkPeriod = 0;

	private float timer;
	private bool blinkOn;

	void Update()
	{
		if (isHiding())
			return;

		timer -= Time.deltaTime;
		if (timer < 0)
		{
			if (blinkOn)
				label.hide();
			else
				label.show();

			timer = blinkPeriod;

			blinkOn = !blinkOn;
		}
	}

	public override void show()
	{
		if (isHiding())
		{
			blinkOn = true;
			timer = blinkPeriod;
			label.show();

            base.show();
		}
	}

	public override void hide()
	{
		label.hide();
        base.hide();
	}
}
