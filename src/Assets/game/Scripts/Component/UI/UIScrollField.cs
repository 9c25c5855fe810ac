/*
 * Scrolls a content child by drag with inertia. A drag that starts inside the clipping area moves
 * the content each frame by capped mouse deltas; releasing the left button turns the recent motion
 * into a speed, a target and a constant deceleration that Update plays out. Every move goes
 * through checkBoundary, which clamps the position and stops that axis. Each frame also rebuilds
 * the children's cutoff when size or position changes and updates the scrollbars. A
 * UIScrollFieldAdder can redirect the landing point through snapTo.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIScrollField : UIComponent
{
	/// <summary>
	/// friction times _frictionFactor squared times 0.5 is 1/2.4, the distance covered per unit of
	/// release speed when deceleration is friction times that speed; a speed of 2.4 travels 1 unit.
	/// </summary>
	const float friction = 1.0f * 1.2f;
	const float minSpeed = 5f;

	public UIContent scrollContent;
	public UIScrollbar scrollbarVertical;
	public UIScrollbar scrollbarHorizontal;
	UIScrollFieldAdder scrollFieldAdder;

	public float scaledWidth
	{
		get
		{
			return _scaledWidth;
		}
	}

	public float scaledHeight
	{
		get
		{
			return _scaledHeight;
		}
	}

	float _scaledWidth = 0;
	float _scaledHeight = 0;
	
	float _x = 0;
	float _y = 0;

	const float _frictionFactor = 0.8333333f;

	public override void show ()
	{
		collider2D.enabled = true;
		
		speed = Vector2.zero;

		SendMessage("updateScrollFieldElements", SendMessageOptions.DontRequireReceiver);

		// Changes the cached y so that updateClippingArea sees a moved field and pushes the cutoff
		// to the children again.
		_y = 500f;

		updateClippingArea();
		
		base.show();
	}
	
	public override void hide ()
	{
		collider2D.enabled = false;
		
		speed = Vector2.zero;
		
		base.hide();
	}
	
	Vector2 lastPosition;
	
	bool mousePressing = false;
	
	void Start ()
	{
		if(scrollContent == null)
		{
			Debug.LogError(gameObject.name + "Cannot found content in scroll view");
		}

		scrollFieldAdder = GetComponent<UIScrollFieldAdder>();

		// The box sized below spans width to the right of the origin and height below it, matching
		// the cutoff rectangle.
		updateClippingArea();
		
		(collider2D as BoxCollider2D).size = new Vector2(width, height);
		(collider2D as BoxCollider2D).offset = new Vector2(width/2, -height/2);

		GetComponent<UIEventListener>().OnDragStartDelegateList += OnDragStart;
	}
	
	Vector3 newPosition;
	AverageTrack route = new AverageTrack(5);
	Vector2 speed = new Vector2();
	Vector2 breaker = new Vector2();

	void Update ()
	{
		if(isHiding())
		{
			return;
		}

		SendMessage("updateScrollFieldElements", SendMessageOptions.DontRequireReceiver);

		updateClippingArea();

		updateScrollbars();

		if (Input.GetMouseButtonUp(0))
		{
			OnMouseUpUpdate();
		}

		if (mousePressing)
		{
			Vector2 mousePos = getMousePosition();
			//control the max speed
			Vector2 moveSpeed = mousePos-lastPosition;
			// Caps each frame's drag delta at length 1.5 before route records it.
			if (moveSpeed.magnitude > 1.5f)
			{
				moveSpeed = moveSpeed.normalized * 1.5f;
			}
			route.add(moveSpeed);
			lastPosition = mousePos;

			Vector3 pos = checkBoundary(scrollContent.transform.localPosition + route.value());
			scrollContent.transform.localPosition = pos;
		}

		//speed is zero, return;
		if (speed == Vector2.zero) 
		{	
			return;
		}


		//caculate speed;
		Vector3 temp = newPosition - scrollContent.transform.localPosition;

		// Starts braking once the remaining gap is within the stopping distance v²/(2·breaker); a
		// speed of 2.4 with a breaker of 2.88 brakes within 1 unit.
		if (Mathf.Abs(temp.x) < speed.x * speed.x / breaker.x / 2)
		{
			speed.x -= breaker.x * Time.deltaTime;
			if (speed.x < 0)
			{
				speed.x = 0;
			}
		}

		if (Mathf.Abs(temp.y) < speed.y * speed.y / breaker.y / 2)
		{
			speed.y -= breaker.y * Time.deltaTime;
			if (speed.y < 0)
			{
				speed.y = 0;
			}
		}

		Vector3 refer = scrollContent.transform.localPosition;
		// Steps toward newPosition at the current speed and lands exactly on it once the gap is
		// smaller than one step.
		if (Mathf.Abs(temp.x) > speed.x * Time.deltaTime)
		{
			refer.x += Mathf.Sign(temp.x) * speed.x * Time.deltaTime;
		}
		else
		{
			refer.x = newPosition.x;

		}
		
		if (Mathf.Abs(temp.y) > speed.y * Time.deltaTime)
		{
			refer.y += Mathf.Sign(temp.y) * speed.y * Time.deltaTime;
		}
		else
		{

			refer.y = newPosition.y;
		}
		refer = checkBoundary(refer);
		scrollContent.transform.localPosition = refer;

	}


	/// <summary>
	/// Valid positions run from scaledWidth minus the content width up to 0 on x, and from 0 up to
	/// the content height minus scaledHeight on y.
	/// </summary>
	private Vector3 checkBoundary(Vector3 pos)
	{

		if (pos.x > 0)
		{
			pos.x = 0;
			speed.x = 0;
		}

		if (pos.y < 0)
		{
			pos.y = 0;
			speed.y = 0;
		}

		if (pos.x < _scaledWidth - scrollContent.width)
		{
			pos.x = _scaledWidth - scrollContent.width;
			speed.x = 0;
		}
		
		if (pos.y > scrollContent.height - _scaledHeight)
		{
			pos.y  = scrollContent.height - _scaledHeight;
			speed.y = 0;
		}

		return pos;
	}

	private void updateScrollbars()
	{
		if (scrollbarVertical != null)
		{
			if (scrollContent.height > _scaledHeight)
			{
				float MaxPos = scrollContent.height - _scaledHeight;
				float CurPos = scrollContent.transform.position.y - transform.position.y;
			
				// A content 10 high in a field 4 high, raised by 3, gives 0.5; content that fits
				// gives 1 vertically and 0 horizontally.
				scrollbarVertical.value = 1 - CurPos/MaxPos;
			}
			else
			{
				scrollbarVertical.value = 1;
			}
		}
		
		if (scrollbarHorizontal != null)
		{
			if (scrollContent.width > _scaledWidth)
			{
				float MaxPos = scrollContent.width - _scaledWidth;
				float CurPos =  transform.position.x - scrollContent.transform.position.x;
				
				scrollbarHorizontal.value = CurPos/MaxPos;
			}
			else
			{
				scrollbarHorizontal.value = 0;
			}
		}
	}  

	public void OnDragStart(GameObject go, Vector2 delta)
	{
		// Starting a drag cancels any running inertia.
		if (checkInsideCutoff(Input.mousePosition))	
		{
			speed = Vector2.zero;
			lastPosition = getMousePosition();

			route.clear();
			mousePressing = true;
		}
	}
	
	public void OnMouseUpUpdate()
	{
		if(mousePressing == true)
		{
			// newPosition keeps the direction, while speed and breaker store magnitudes; Update
			// takes its direction from the sign of the remaining gap.
			Vector3 speed  = route.value()/Time.deltaTime * 1f;
			speed = adjustSpeedToSnap(speed);

			newPosition = scrollContent.transform.localPosition + speed * friction * _frictionFactor * _frictionFactor * 0.5f;
			
			
			speed.x = Mathf.Abs(speed.x);
			speed.y = Mathf.Abs(speed.y);
			
			this.speed = speed;
			this.breaker = speed * friction;
			
			mousePressing = false;

		}
	}
	
	private Vector2 getMousePosition()
	{
		Vector2 pos = CameraControl.convertMousePositionToWorld(Input.mousePosition) - transform.position;
		
		return pos;
	}
	
	private Vector2 adjustSpeedToSnap(Vector2 speed)
	{
		Vector2 newPos ;
		newPos = new Vector2();
		newPos.x = scrollContent.transform.localPosition.x + speed.x * friction * _frictionFactor * _frictionFactor * 0.5f;
		newPos.y = scrollContent.transform.localPosition.y + speed.y * friction * _frictionFactor * _frictionFactor * 0.5f;

		if(scrollFieldAdder != null)
		{
			// NaN means no snap on that axis; otherwise the speed is rescaled so the travel of
			// speed/2.4 lands on the target, and a gap of 1 gives a speed of 2.4.
			Vector2 snapTargetPos = scrollFieldAdder.snapTo(newPos);

			if(!float.IsNaN(snapTargetPos.x))
			{
				float sy = snapTargetPos.x - scrollContent.transform.localPosition.x;
				speed.x = sy * 2 / _frictionFactor;
			}

			if(!float.IsNaN(snapTargetPos.y))
			{
				float sy = snapTargetPos.y - scrollContent.transform.localPosition.y;
				speed.y = sy * 2 / _frictionFactor;
			}
		}

		return speed;
	}

	void updateClippingArea()
	{
		// Multiplies the local scales up the hierarchy; the cutoff holds left, bottom, right and
		// top in world space.
		Vector3 worldScale = getWorldScale();

		float widthToCheck = width * worldScale.x;
		float heightToCheck = height * worldScale.y;
		
		if(widthToCheck != _scaledWidth || heightToCheck != _scaledHeight || transform.position.x != _x || transform.position.y != _y)
		{
			cutoffArea = new Vector4(transform.position.x, transform.position.y - heightToCheck, transform.position.x + widthToCheck, transform.position.y);
			foreach (var item in children) {
				item.setCutoff(true, cutoffArea);
			}
			
			_scaledWidth = widthToCheck;
			_scaledHeight = heightToCheck;
			
			_x = transform.position.x;
			_y = transform.position.y;
		}
	}

	Vector3 getWorldScale()
	{
		Vector3 worldScale = transform.localScale;
		Transform parent = transform.parent;
		while (parent != null) 
		{
			worldScale = Vector3.Scale(worldScale, parent.localScale);
			parent = parent.parent;
		}
		
		return worldScale;
	}

	public void initializingAdder(List<int> _list )
	{
		SendMessage("initializingAdder",_list, SendMessageOptions.DontRequireReceiver);
	}

}
