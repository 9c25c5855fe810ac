/*
 * Turns raw pointer input into touch-start, tap, press-start, press-end and drag-start events.
 * Each event goes to the first UIEventListener under the pointer, in z order, that has handlers
 * for it and is not blocked by its cutoff area. Update runs a small state machine keyed on
 * mouseDownTime (negative means no press) and on the pointer travel accumulated since the press.
 * The send methods share hits, which ray-casts through Physics2D and sorts the results by z.
 * dragThres and dragLimit come from outside; CameraControl.initialize sets them.
 */
using System;
using UnityEngine;

public class Raycaster : MonoBehaviour
{
	private void Update()
	{
		// Stays -1 when no press is active, so the first-press check below sees a step under
		// dragLimit.
		float num = -1f;
		this.currentMousePosition = CameraControl.convertMousePositionToWorld(Input.mousePosition, 0f);
		if (this.mouseDownTime >= 0f)
		{
			this.mouseDownTime += Time.deltaTime;
			num = Vector2.Distance(this.currentMousePosition, this.lastMousePosition);
			// A frame step of dragLimit or more is treated as a jump. It is neither added to the
			// travel nor taken as the new reference point.
			if (num < this.dragLimit)
			{
				this.lastMousePosition = this.currentMousePosition;
				this.mouseMoveDistance += num;
			}
			// idleTimer counts continuous time with no press and resets on every pressed frame.
			this.idleTimer = 0f;
		}
		else
		{
			this.idleTimer += Time.deltaTime;
		}
		if (this.mouseDownTime < 0f)
		{
			if (!Input.GetMouseButtonDown(0))
			{
				return;
			}
			this.mouseDownTime = 0f;
			this.mouseDownPosition = this.currentMousePosition;
			this.lastMousePosition = this.mouseDownPosition;
			this.mouseMoveDistance = 0f;
			this.sendStartTouch();
		}
		if (this.mouseMoveDistance >= this.dragThres)
		{
			// Fires once, on the frame the travel first crosses dragThres, because the travel
			// before this step was still under it.
			if (num < this.dragLimit && this.mouseMoveDistance - num < this.dragThres)
			{
				this.sendStartDrag();
			}
			// Once the press has become a drag, release only ends the press; no tap or press-end
			// is sent.
			if (Input.GetMouseButtonUp(0))
			{
				this.mouseDownTime = -1f;
			}
		}
		else
		{
			if (Input.GetMouseButtonUp(0))
			{
				// Release within tapTime (0.5 s by default) is a tap; a longer hold ends a press.
				if (this.mouseDownTime <= this.tapTime)
				{
					this.sendTap();
					this.mouseDownTime = -1f;
				}
				else
				{
					this.sendEndPress();
					this.mouseDownTime = -1f;
				}
			}
			// Sends press-start on the single frame in which the hold time crosses tapTime.
			if (this.mouseDownTime > this.tapTime && this.mouseDownTime - Time.deltaTime <= this.tapTime)
			{
				this.sendStartPress();
			}
		}
	}

	private void OnGUI()
	{
		// Draws the threshold, last event and target in a panel at the right screen edge, only
		// when GlobalSettings.debug is set.
		if (!GlobalSettings.debug)
		{
			return;
		}
		GUI.Box(new Rect(Screen.width - wmStatusW, 320f, wmStatusW, wmStatusH), string.Empty);
		GUI.Label(new Rect(Screen.width - wmStatusW + 10, 320f, 240f, wmStatusH), "Drag threshold: " + this.dragThres.ToString("0.00"));
		GUI.Label(new Rect(Screen.width - wmStatusW + 10, 335f, 240f, wmStatusH), "Last event: " + this.lastEvent);
		GUI.Label(new Rect(Screen.width - wmStatusW + 10, 350f, 240f, wmStatusH), "Target: " + (this.lastObject == null ? string.Empty : this.lastObject.name));
	}

	public Transform getLastObject()
	{
		return this.lastObject;
	}

	public string getLastEvent()
	{
		return this.lastEvent;
	}

	private void sendStartTouch()
	{
		Transform[] array = this.hits(Input.mousePosition);
		foreach (Transform transform in array)
		{
			UIEventListener component = transform.GetComponent<UIEventListener>();
			// The loop stops at the first match, so only one listener receives each event.
			if (component != null && !component.isBlockByCutoffArea(Input.mousePosition) && component.OnTouchStartDelegateList.Count > 0)
			{
				this.lastEvent = "OnTouchStart";
				this.lastObject = component.transform;
				component.OnTouchStart();
				break;
			}
		}
	}

	private void sendTap()
	{
		Transform[] array = this.hits(Input.mousePosition);
		foreach (Transform transform in array)
		{
			UIEventListener component = transform.GetComponent<UIEventListener>();
			if (component != null && !component.isBlockByCutoffArea(Input.mousePosition) && component.OnTapDelegateList.Count > 0)
			{
				this.lastEvent = "OnTap";
				this.lastObject = component.transform;
				component.OnTap();
				break;
			}
		}
	}

	private void sendStartDrag()
	{
		// Drag start is hit-tested at the original press point, converted back to screen space,
		// not at the current pointer.
		Vector3 mouseScreenPosition = Camera.main.WorldToScreenPoint(this.mouseDownPosition);
		Transform[] array = this.hits(mouseScreenPosition);
		foreach (Transform transform in array)
		{
			UIEventListener component = transform.GetComponent<UIEventListener>();
			if (component != null && !component.isBlockByCutoffArea(mouseScreenPosition) && component.OnDragStartDelegateList.Count > 0)
			{
				this.lastEvent = "OnDragStart";
				this.lastObject = component.transform;
				component.OnDragStart(this.mouseDownPosition);
				break;
			}
		}
	}

	private void sendStartPress()
	{
		Transform[] array = this.hits(Input.mousePosition);
		foreach (Transform transform in array)
		{
			UIEventListener component = transform.GetComponent<UIEventListener>();
			if (component != null && !component.isBlockByCutoffArea(Input.mousePosition) && component.OnPressStartDelegateList.Count > 0)
			{
				this.lastEvent = "OnPressStart";
				this.lastObject = component.transform;
				component.OnPressStart(Time.time);
				break;
			}
		}
	}

	private void sendEndPress()
	{
		Transform[] array = this.hits(Input.mousePosition);
		foreach (Transform transform in array)
		{
			UIEventListener component = transform.GetComponent<UIEventListener>();
			if (component != null && !component.isBlockByCutoffArea(Input.mousePosition) && component.OnPressEndDelegateList.Count > 0)
			{
				this.lastEvent = "OnPressEnd";
				this.lastObject = component.transform;
				component.OnPressEnd();
				break;
			}
		}
	}

	private Transform[] hits(Vector3 mouseScreenPosition)
	{
		Ray ray = Camera.main.ScreenPointToRay(mouseScreenPosition);
		// Intersects 2D colliders along the camera ray up to 30 units deep.
		RaycastHit2D[] rayIntersectionAll = Physics2D.GetRayIntersectionAll(ray, 30f);
		return this.zSort(rayIntersectionAll);
	}

	private Transform[] zSort(RaycastHit2D[] input)
	{
		Transform[] array = new Transform[input.Length];
		for (int i = 0; i < input.Length; i++)
		{
			array[i] = input[i].transform;
		}
		// Sorts ascending by world z, so lower z comes first.
		Array.Sort<Transform>(array, new Comparison<Transform>(Raycaster.sortByZ));
		return array;
	}

	private static int sortByZ(Transform a, Transform b)
	{
		Vector3 position = a.position;
		return position.z.CompareTo(b.position.z);
	}

	public float dragThres;

	public float dragLimit;

	public float tapTime = 0.5f;

	private const int wmStatusW = 250;

	private const int wmStatusH = 60;

	private Vector2 mouseDownPosition;

	private Vector2 currentMousePosition;

	private Vector2 lastMousePosition;

	private float mouseMoveDistance;

	/// <summary>
	/// Seconds the current press has lasted, or -1 when released.
	/// </summary>
	private float mouseDownTime = -1f;

	public float idleTimer;

	private Transform lastObject;

	private string lastEvent = string.Empty;
}
