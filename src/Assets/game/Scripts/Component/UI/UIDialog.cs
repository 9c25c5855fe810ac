/*
 * Makes a dialog absorb input on its own object by registering no-op handlers with its event
 * listener at Start, and collects the UI components of its direct children into the inherited
 * children list.
 */
using UnityEngine;

public class UIDialog : UIComponent 
{
	void Start()
	{
		UIEventListener uiEvent = GetComponent<UIEventListener>();
		if(uiEvent != null)
		{
			uiEvent.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
			uiEvent.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
			uiEvent.OnDragStartDelegateList += UIEventListener.blockDragEvent;
			uiEvent.OnTapDelegateList += UIEventListener.blockTapEvent;
			uiEvent.OnPressEndDelegateList += UIEventListener.blockTapEvent;
		}
	}

	public void getUICompontChild()
	{
		foreach (Transform item in transform)
		{
			if(item.GetComponent<UIComponent>() != null)
			{
				this.children.Add(item.GetComponent<UIComponent>());
			}
		}
	}
	public virtual void initialize(){}
}
