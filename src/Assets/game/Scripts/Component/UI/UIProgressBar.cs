/*
 * Clamps percent to 0..1 and sets the progress transform's x scale to it, resetting its y and z
 * scale to 1.
 */
using UnityEngine;

public class UIProgressBar : UIComponent {


	public Transform progress;

	private float _percent = 1;
	public float percent
	{
		get{
			return _percent;
		}
		set{
			if(value > 1)
			{
				_percent = 1;
			}
			else if(value < 0)
			{
				_percent = 0;
			}
			else
			{
				_percent = value;
			}
			Vector3 temp = Vector3.one;
			temp.x *= _percent;
			progress.localScale = temp;
		}
	}
}
