/*
 * Builds a dismissable text bubble: initialize sets the label, stretches the root collider over
 * the screen, and makes tap, drag and press end on the root or the close button hide the bubble.
 * The bubble body gets no-op handlers, and the bubble starts hidden until open is called.
 */
using UnityEngine;

public class UIInfoBubble : UIIcon {


	public UIIcon bubble;
	public UIIcon quote;
	public TextMeshEx label;
	public UIButton closeBtn;
	
	/// <summary>
	/// Each call appends the handlers again, so calling it twice registers close twice.
	/// </summary>
	public void initialize(string text = ""){
		label.setText(text);
		UIEventListener.setToFullScreen(collider2D as BoxCollider2D);
		
		UIEventListener uiEvent = closeBtn.GetComponent<UIEventListener>();
		uiEvent.OnTapDelegateList += close;

		uiEvent.OnDragStartDelegateList += close;
		uiEvent.OnPressEndDelegateList += close;


		uiEvent = bubble.GetComponent<UIEventListener>();

		uiEvent.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		uiEvent.OnTapDelegateList += UIEventListener.blockTapEvent;
		uiEvent.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		uiEvent.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		uiEvent.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;

		uiEvent = GetComponent<UIEventListener>();

		uiEvent.OnTapDelegateList += close;

		uiEvent.OnDragStartDelegateList += close;
		uiEvent.OnPressEndDelegateList += close;

		hide();
	}
	
	public void open(GameObject go)
	{
		show();
	}
	public void close(GameObject go)
	{
		hide();
	}
	public void close(GameObject go, Vector2 delta)
	{
		hide();
	}
}
