/*
 * Maps a 0..1 value to a pivot position along the background, clamping out-of-range values and
 * moving the pivot on every set.
 */
using UnityEngine;

public class UIScrollbar : UIComponent {
	
	public UIIcon pivot;
	public UIIcon background;

	public enum ScrollbarDirection
	{
		vertical,
		horizontal
	};
	public ScrollbarDirection direction;
	
	
	private float _value;
	public float value
	{
		get
		{
			return _value;
		}
		set{
			_value = value;
			if(_value > 1f)
			{
				_value = 1f;
			}
			if(_value < 0f)
			{
				_value = 0f;
			}
			updatePivotPosition();
		}
	}

	void updatePivotPosition()
	{
		
		Vector3 bMin = (background.renderer as SpriteRenderer).bounds.min;
		Vector3 bMax = (background.renderer as SpriteRenderer).bounds.max;
		
		Vector3 size = (pivot.renderer as SpriteRenderer).bounds.size;
		
		Vector3 pivotPosition = pivot.transform.position;
		
		switch (direction)
		{
		case ScrollbarDirection.vertical:
			// Keeps the whole pivot inside the background: with a 0..4 background and a pivot 1
			// long, value 0.5 centres the pivot at 2.
			pivotPosition.y = bMin.y + size.y/2 + (bMax.y - bMin.y - size.y) * _value;
			break;
		case ScrollbarDirection.horizontal:
			pivotPosition.x = bMin.x + size.x/2 + (bMax.x - bMin.x - size.x) * _value;
			break;
		}
		
		pivot.transform.position = pivotPosition;
	}
}
