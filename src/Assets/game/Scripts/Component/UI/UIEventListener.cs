/*
 * Keeps one handler list per input event and runs it with this object when the matching On method
 * is called. It also supplies no-op handlers that objects register to absorb events, and a helper
 * that stretches a box collider over the screen. isBlockByCutoffArea relies on the UIComponent
 * cached in Awake, so it returns false before Awake runs or when no UIComponent is attached.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void VoidDelegate(GameObject  go);
public delegate void FloatDelegate(GameObject  go, float delta);
public delegate void VectorDelegate(GameObject  go, Vector2 delta);

public class DelegateList<T> :List<T>
{
	public DelegateList(){}
	public DelegateList(IEnumerable<T> ie):base(ie){}
	/// <summary>
	/// Adds to the same list and returns it, so `list += handler` appends in place rather than
	/// building a new list; minus removes the first equal entry.
	/// </summary>
	public static DelegateList<T> operator+(DelegateList<T> op1, T op2)
	{
		op1.Add(op2);
		return op1;
	}
	public static DelegateList<T> operator-(DelegateList<T> op1, T op2)
	{
		op1.Remove(op2);
		return op1;
	}
}

[RequireComponent(typeof(Collider2D))]
public class UIEventListener : MonoBehaviour
{
	public DelegateList<VoidDelegate> OnTouchStartDelegateList  = new DelegateList<VoidDelegate>();
	public DelegateList<VoidDelegate> OnTapDelegateList 		= new DelegateList<VoidDelegate>();
	public DelegateList<VectorDelegate> OnDragStartDelegateList = new DelegateList<VectorDelegate>();
	public DelegateList<FloatDelegate> OnPressStartDelegateList  = new DelegateList<FloatDelegate>();
	public DelegateList<VoidDelegate> OnPressEndDelegateList  = new DelegateList<VoidDelegate>();

	private UIComponent ui;
	void Awake()
	{
		ui = GetComponent<UIComponent>();
	}
	public bool isBlockByCutoffArea(Vector3 mousePosition)
	{
		if(ui == null)
		{
			return false;
		}
		return !ui.checkInsideCutoff(mousePosition);
	}
	public void OnTouchStart()
	{
		// Handlers run in the order they were registered; null entries are skipped.
		foreach (VoidDelegate item in OnTouchStartDelegateList) {
			if(item != null)
			{
				item(gameObject);
			}
		}
	}
	
	public void OnTap()
	{
		foreach (VoidDelegate item in OnTapDelegateList) {
			if(item != null)
			{
				item(gameObject);
			}
		}
	}

	public void OnDragStart(Vector2 startPosition)
	{
		foreach (VectorDelegate item in OnDragStartDelegateList) {
			if(item != null)
			{
				item(gameObject, startPosition);
			}
		}
	}

	public void OnPressStart(float startTime)
	{
		foreach (FloatDelegate item in OnPressStartDelegateList) {
			if(item != null)
			{
				item(gameObject, startTime);
			}
		}
	}

	public void OnPressEnd()
	{
		foreach (VoidDelegate item in OnPressEndDelegateList) {
			if(item != null)
			{
				item(gameObject);
			}
		}
	}
	
	//to block raycast
	public static void blockTouchStartEvent(GameObject go){}
	public static void blockTapEvent(GameObject go){}
	public static void blockDragEvent(GameObject go, Vector2 delta){}
	public static void blockPressStartEvent(GameObject go, float delta){}
	public static void blockPressEndEvent(GameObject go){}
	/// <summary>
	/// Sizes the collider to the screen bounds and offsets it by the camera position minus the
	/// collider's own position, which centres the box on the main camera; the z difference is
	/// dropped when the 2D offset is assigned.
	/// </summary>
	static public void setToFullScreen(BoxCollider2D c)
	{
		c.size = new Vector2(CameraControl.screenBoundary.width, CameraControl.screenBoundary.height);
		c.offset = Camera.main.transform.position - c.transform.position;
	}
}
