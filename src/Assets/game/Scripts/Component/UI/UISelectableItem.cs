/*
 * A toggleable item whose check icon follows selected: it starts unselected, a mouse release
 * inside the clipping area flips it, and show reapplies the check's visibility.
 */
using UnityEngine;

public class UISelectableItem : UIComponent {

	public UIIcon check;

	private bool _selected = false;

	protected override void Awake()
	{
		base.Awake();

		selected = false;
	}
	
	public override void show()
	{
		base.show();
		if(_selected)
		{
			check.show();
		}
		else
		{
			check.hide();
		}
	}

	public bool selected
	{
		get
		{
			return _selected;
		}
		set
		{
			_selected = value;
			if(_selected)
			{
				check.show();
			}
			else
			{
				check.hide();
			}
		}
	}
	
	public void OnMouseUp()
	{
		if(checkInsideCutoff(Input.mousePosition))
		{
			selected = !_selected;
		}
	}
	
}
