/*
 * Drives a 2D orthographic camera pivot. It sizes the view to the screen aspect, pans it while the
 * pointer drags, lets it coast to a stop after release, and glides it to requested points. A drag
 * begins when the pivot's UIEventListener receives OnDragStart from the Raycaster. Each Update
 * then shifts the pivot by recent pointer motion, and on button release OnMouseUpUpdate turns that
 * motion into a speed and a target that later Updates brake toward. checkBoundary clamps drag and
 * coast moves to mouseBoundary. initialize must run first, because it fetches the collider, fader,
 * filter and raycaster and sets the drag thresholds.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraControl : MonoBehaviour
{
	private const float friction = 1.2f;

	private CameraFader fader;
	private CameraFilter filter;
	public CameraControl.CameraSnapSetting snapTo;
	/// <summary>
	/// World-space rectangle currently in view, filled by getScreenBoundary; a height of zero means
	/// it has not been computed yet.
	/// </summary>
	private static Rect _screenBoundary = default(Rect);

	public Collider2D collider2D { get; private set; }

	/// <summary>
	/// Locking disables the pivot's collider, so ray hits no longer reach its listener and no drag
	/// can start.
	/// </summary>
	public bool mouseLock
	{
		get
		{
			return !this.collider2D.enabled;
		}
		set
		{
			this.collider2D.enabled = !value;
		}
	}

	public Rect mouseBoundary
	{
		get
		{
			return this._mouseBoundary;
		}
		set
		{
			// Setting the boundary re-clamps the current position at once, so a smaller boundary
			// pulls the camera inside immediately.
			this._mouseBoundary = value;
			base.transform.position = this.checkBoundary(base.transform.position);
		}
	}

	public static Rect screenBoundary
	{
		get
		{
			if (CameraControl._screenBoundary.height == 0f)
			{
				CameraControl.getScreenBoundary();
			}
			return CameraControl._screenBoundary;
		}
	}

	public float idleTimer
	{
		get
		{
			// Returns 0 until initialize has found a Raycaster on the main camera.
			return this.raycaster == null ? 0f : this.raycaster.idleTimer;
		}
	}

	public Transform getLastObject()
	{
		return this.raycaster.getLastObject();
	}

	public string getLastEvent()
	{
		return this.raycaster.getLastEvent();
	}

	public static CameraControl getRuntime()
	{
		// Looks the pivot up by object name and caches the result; if nothing is found it returns
		// null and searches again on the next call.
		if (CameraControl.currentRuntime == null)
		{
			GameObject gameObject = GameObject.Find("CameraPivot");
			if (gameObject != null)
			{
				CameraControl.currentRuntime = gameObject.GetComponent<CameraControl>();
			}
		}
		return CameraControl.currentRuntime;
	}

	public void initialize()
	{
		this.collider2D = base.GetComponent<Collider2D>();
		// Narrow screens get a taller view: 4:3 (1.33) uses 3.84 world units half-height, while
		// 16:9 (1.78) uses 3.2.
		if ((float)Screen.width / Screen.height < 1.5f)
		{
			Camera.main.orthographicSize = 3.84f;
		}
		else
		{
			Camera.main.orthographicSize = 3.2f;
		}
		if (this.fader == null)
		{
			this.fader = UnityEngine.Object.Instantiate<Transform>(Resources.Load<Transform>("Camera/CameraFader")).GetComponent<CameraFader>();
			this.fader.transform.parent = base.transform;
			this.fader.transform.position = Camera.main.transform.position + Vector3.forward * 1f;
			this.fader.initialize();
		}
		if (this.filter == null)
		{
			this.filter = UnityEngine.Object.Instantiate<Transform>(Resources.Load<Transform>("Camera/CameraFilter")).GetComponent<CameraFilter>();
			this.filter.transform.parent = base.transform;
			this.filter.initialize();
		}
		this.raycaster = Camera.main.GetComponent<Raycaster>();
		if (this.raycaster != null)
		{
			// Thresholds are 0.1 and 2 physical inches converted to world units. At 160 dpi on a
			// 1080-pixel-high screen with size 3.2 there are 168.75 pixels per unit, so dragThres
			// is 16/168.75 ≈ 0.095 and dragLimit is 320/168.75 ≈ 1.9.
			float num = (Screen.dpi <= 0f) ? 160f : Screen.dpi;
			float num2 = Screen.height * 0.01f / (Camera.main.orthographicSize * 2f);
			this.raycaster.dragThres = 0.1f * num * 0.01f / num2;
			this.raycaster.dragLimit = 2f * num * 0.01f / num2;
		}
		// Recomputed after orthographicSize changes so the box collider covers exactly the visible
		// area and catches a drag anywhere on screen.
		CameraControl.getScreenBoundary();
		(this.collider2D as BoxCollider2D).size = new Vector2(CameraControl._screenBoundary.width, CameraControl._screenBoundary.height);
		base.GetComponent<UIEventListener>().OnDragStartDelegateList += this.OnDragStart;
		this.center.GetComponent<UIAnchor>().resize();
		this.topLeft.GetComponent<UIAnchor>().resize();
		this.top.GetComponent<UIAnchor>().resize();
		this.topRight.GetComponent<UIAnchor>().resize();
		this.right.GetComponent<UIAnchor>().resize();
		this.bottomRight.GetComponent<UIAnchor>().resize();
		this.bottom.GetComponent<UIAnchor>().resize();
		this.bottomLeft.GetComponent<UIAnchor>().resize();
		this.left.GetComponent<UIAnchor>().resize();
	}

	private static void getScreenBoundary()
	{
		Vector4 a = new Vector4();
		a.x = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f)).x;
		a.y = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f)).y;
		a.z = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)).x;
		a.w = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)).y;
		CameraControl._screenBoundary = new Rect(a.x, a.y, a.z - a.x, a.w - a.y);
	}

	private void Update()
	{
		if (Input.GetMouseButtonUp(0))
		{
			this.OnMouseUpUpdate();
		}
		if (this.mousePressing)
		{
			Vector2 mousePosition = this.getMousePosition();
			Vector2 vector = mousePosition - this.lastPosition;
			// Caps each frame's pointer step at 1.5 units so a jump in input cannot fling the
			// camera.
			if (vector.magnitude > 1.5f)
			{
				vector = vector.normalized * 1.5f;
			}
			this.route.add(vector);
			this.lastPosition = mousePosition;
			// The pivot moves opposite to the pointer, so the scene follows the finger.
			Vector3 vector2 = this.checkBoundary(base.transform.position - this.route.value());
			this.applyWind(vector2.x - base.transform.position.x);
			base.transform.position = vector2;
		}
		if (this.speed == Vector2.zero)
		{
			return;
		}
		Vector3 vector3 = this.newPosition - base.transform.position;
		// Starts braking once the remaining distance is under the stopping distance v²/2a. For
		// speed 12 and breaker 14.4 that is 144/14.4/2 = 5 units.
		if (Mathf.Abs(vector3.x) < this.speed.x * this.speed.x / this.breaker.x / 2f)
		{
			this.speed.x = this.speed.x - this.breaker.x * Time.deltaTime;
			if (this.speed.x < 0f)
			{
				this.speed.x = 0f;
			}
		}
		if (Mathf.Abs(vector3.y) < this.speed.y * this.speed.y / this.breaker.y / 2f)
		{
			this.speed.y = this.speed.y - this.breaker.y * Time.deltaTime;
			if (this.speed.y < 0f)
			{
				this.speed.y = 0f;
			}
		}
		Vector3 position = base.transform.position;
		// Steps toward the target, or lands exactly on it and stops that axis when one more step
		// would overshoot.
		if (Mathf.Abs(vector3.x) > this.speed.x * Time.deltaTime)
		{
			position.x += Mathf.Sign(vector3.x) * this.speed.x * Time.deltaTime;
		}
		else
		{
			position.x = this.newPosition.x;
			this.speed.x = 0f;
		}
		if (Mathf.Abs(vector3.y) > this.speed.y * Time.deltaTime)
		{
			position.y += Mathf.Sign(vector3.y) * this.speed.y * Time.deltaTime;
		}
		else
		{
			position.y = this.newPosition.y;
			this.speed.y = 0f;
		}
		position = this.checkBoundary(position);
		this.applyWind(base.transform.position.x - position.x);
		base.transform.position = position;
	}

	/// <summary>
	/// Keeps x within xMin..xMax, keeps y at or below yMin and keeps y at or above yMax.
	/// </summary>
	private Vector3 checkBoundary(Vector3 pos)
	{
		if (pos.x < this._mouseBoundary.xMin)
		{
			pos.x = this._mouseBoundary.xMin;
		}
		if (pos.y > this._mouseBoundary.yMin)
		{
			pos.y = this._mouseBoundary.yMin;
		}
		if (pos.x > this._mouseBoundary.xMax)
		{
			pos.x = this._mouseBoundary.xMax;
		}
		if (pos.y < this._mouseBoundary.yMax)
		{
			pos.y = this._mouseBoundary.yMax;
		}
		return pos;
	}

	private void applyWind(float delta)
	{
		// Horizontal camera motion is scaled by 5 and passed to the wind, if one is assigned.
		if (this.wind != null)
		{
			this.wind.apply(delta * 5f);
		}
	}

	private void OnDragStart(GameObject dummy, Vector2 startPosition)
	{
		// Ignored while a drag is already active. Otherwise any coasting is cancelled and the
		// motion history is reset, so the first Update delta starts from here.
		if (!this.mousePressing)
		{
			this.stop();
			this.lastPosition = this.getMousePosition();
			this.route.clear();
			this.mousePressing = true;
		}
	}

	private void OnMouseUpUpdate()
	{
		if (!this.mousePressing)
		{
			return;
		}
		// Converts the per-frame displacement from route into a velocity, negated because the
		// camera moves opposite to the drag.
		Vector3 vector = this.route.value() / Time.deltaTime * -1f;
		vector = this.adjustSpeedToSnap(vector);
		// 1.2 × 0.8333² × 0.5 ≈ 0.41667 equals v/(2 × 1.2v), the stopping distance under the
		// 1.2×speed braking set below. Speed 12 therefore targets 5 units away, and the braking in
		// Update ends there.
		this.newPosition = base.transform.position + vector * 1.2f * 0.833333343f * 0.833333343f * 0.5f;
		vector.x = Mathf.Abs(vector.x);
		vector.y = Mathf.Abs(vector.y);
		this.speed = vector;
		this.breaker = this.speed * 1.2f;
		this.mousePressing = false;
	}

	private Vector2 getMousePosition()
	{
		// Subtracting the pivot position measures the pointer relative to the view, so the
		// camera's own movement is not read back as pointer motion.
		Vector2 a = Camera.main.ScreenToWorldPoint(Input.mousePosition) - base.transform.position;
		return a;
	}

	private Vector2 adjustSpeedToSnap(Vector2 speed)
	{
		// Without a snap delegate, the release velocity is used as is.
		if (this.snapTo == null)
		{
			return speed;
		}
		Vector2 pos = new Vector2();
		pos.x = base.transform.localPosition.x + speed.x * 1.2f * 0.833333343f * 0.833333343f * 0.5f;
		pos.y = base.transform.localPosition.y + speed.y * 1.2f * 0.833333343f * 0.833333343f * 0.5f;
		Vector2 vector = this.snapTo(pos);
		float num = vector.x - base.transform.position.x;
		// Inverts the 0.41667 distance factor (2/0.8333 = 2.4), so a snapped x 5 units away yields
		// speed 12 and the coast lands on it. Only x is adjusted.
		speed.x = num * 2f / 0.833333343f;
		return speed;
	}

	public float moveTo(Vector2 _newPosition, bool immediately = false)
	{
		// The travel distance below is measured to this clamped target, with z held at the pivot's
		// depth.
		this.newPosition = this.checkBoundary(_newPosition);
		this.newPosition.z = base.transform.position.z;
		if (immediately)
		{
			base.transform.position = _newPosition;
			// Zero speed makes Update return early, so no glide follows the jump.
			this.speed = Vector2.zero;
			return 0f;
		}
		Vector2 vector = new Vector2(this.newPosition.x - base.transform.position.x, this.newPosition.y - base.transform.position.y);
		this.newPosition = _newPosition;
		// Both axes start at the distance-based top speed and brake at 1.2 times that speed.
		this.speed = Vector2.one * this.topSpeedByDistance(vector.magnitude);
		this.breaker = this.speed * 1.2f;
		// If an axis is shorter than the stopping distance, its speed is lowered to √(2ad). For a
		// move of (4,0), speed 57 and brake 68.4, x gets √547.2 ≈ 23.4 and y gets 0.
		if (vector.x < this.speed.x * this.speed.x / this.breaker.x / 2f)
		{
			this.speed.x = Mathf.Sqrt(Mathf.Abs(vector.x) * 2f * this.breaker.x);
		}
		if (vector.y < this.speed.y * this.speed.y / this.breaker.y / 2f)
		{
			this.speed.y = Mathf.Sqrt(Mathf.Abs(vector.y) * 2f * this.breaker.y);
		}
		// Returns an estimated travel time: 4/23.4 ≈ 0.17 s in that example. Times under 0.1 s are
		// reported as 0.
		float num = vector.magnitude / this.speed.magnitude;
		if (num < 0.1f)
		{
			return 0f;
		}
		return num;
	}

	private float topSpeedByDistance(float dist)
	{
		// Rises 6.75 per unit of distance from 30, so distance 4 gives 57, and it is capped at 100
		// from about 10.4 units on.
		float num = 30f + dist / 4f * 27f;
		if (num > 100f)
		{
			num = 100f;
		}
		return num;
	}

	public void stop()
	{
		// Makes the current position the target and zeroes speed and brake, which halts coasting
		// on the next Update.
		this.newPosition = base.transform.position;
		this.speed = Vector2.zero;
		this.breaker = Vector2.zero;
	}

	public void showFilter(float zOverride = -5f)
	{
		this.filter.show(zOverride);
	}

	public void hideFilter()
	{
		this.filter.hide();
	}

	public void resetFaderToBlack()
	{
		// A zero duration sets the fader to opaque black at once.
		base.StartCoroutine(this.fader.fadeTo(new Color(0f, 0f, 0f, 1f), 0f));
	}

	public void resetFaderToTransparent()
	{
		base.StartCoroutine(this.fader.fadeTo(new Color(0f, 0f, 0f, 0f), 0f));
	}

	public IEnumerator fadeIn()
	{
		// Fades to fully transparent over 0.8 s; callers can yield on it to wait until the fade
		// finishes.
		yield return base.StartCoroutine(this.fader.fadeTo(new Color(0f, 0f, 0f, 0f), 0.8f));
	}

	public IEnumerator fadeTo(Color targetColor)
	{
		yield return base.StartCoroutine(this.fader.fadeTo(targetColor, 0.8f));
	}

	public IEnumerator fadeOut()
	{
		yield return base.StartCoroutine(this.fader.fadeTo(new Color(0f, 0f, 0f, 1f), 0.8f));
	}

	public static Vector3 convertMousePositionToWorld(Vector3 mousePosition, float zOverride = 0f)
	{
		Vector3 result = Camera.main.ScreenToWorldPoint(mousePosition);
		result.z = zOverride;
		return result;
	}

	public static Vector3 nearestOffscreenPosition(Vector3 pos, float objWidth)
	{
		// Returns pos unchanged if the object is already off screen. Otherwise it moves pos to
		// just past the nearer left or right screen edge, keeping its y and z.
		if (!CameraControl.isInScreen(pos, objWidth))
		{
			return pos;
		}
		Vector3 vector = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f)) + Vector3.left * objWidth / 2f;
		Vector3 vector2 = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0f)) + Vector3.right * objWidth / 2f;
		if (Vector3.Distance(pos, vector) < Vector3.Distance(pos, vector2))
		{
			vector.y = pos.y;
			vector.z = pos.z;
			return vector;
		}
		vector2.y = pos.y;
		vector2.z = pos.z;
		return vector2;
	}

	public static bool isInScreen(Vector3 pos, float objWidth)
	{
		Vector3 vector = Camera.main.WorldToScreenPoint(pos + Vector3.left * objWidth / 2f);
		Vector3 vector2 = Camera.main.WorldToScreenPoint(pos + Vector3.right * objWidth / 2f);
		// Checks only horizontal overlap: true when the object's right edge is at or right of the
		// screen's left side and its left edge is left of the screen's right side.
		return vector2.x >= 0f && vector.x < Screen.width;
	}

	public static Texture2D takeScreenShot()
	{
		RenderTexture targetTexture = new RenderTexture(Screen.width, Screen.height, 24);
		Texture2D texture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		// Renders the main camera once into a temporary 24-bit-depth render texture, copies it
		// into an RGB texture, then resets the camera and active target before destroying the
		// render texture.
		Camera.main.targetTexture = targetTexture;
		Camera.main.Render();
		Camera.main.targetTexture = null;
		RenderTexture.active = targetTexture;
		texture2D.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
		texture2D.Apply();
		Camera.main.targetTexture = null;
		RenderTexture.active = null;
		UnityEngine.Object.Destroy(targetTexture);
		return texture2D;
	}

	private static CameraControl currentRuntime = null;

	/// <summary>
	/// Holds the last five per-frame drag steps; its value is used as the current frame
	/// displacement.
	/// </summary>
	private AverageTrack route = new AverageTrack(5);
	/// <summary>
	/// Per-axis speed magnitudes; the direction comes from the sign of the remaining distance to
	/// newPosition.
	/// </summary>
	private Vector2 speed = default(Vector2);
	/// <summary>
	/// Per-axis deceleration, set to 1.2 times the starting speed.
	/// </summary>
	private Vector2 breaker = default(Vector2);
	private Vector2 lastPosition;
	private bool mousePressing;
	/// <summary>
	/// Target the coast or glide is heading for.
	/// </summary>
	private Vector3 newPosition;
	private Rect _mouseBoundary;

	/// <summary>
	/// UI anchors re-laid out by initialize.
	/// </summary>
	public Transform center;

	public Transform topLeft;

	public Transform top;

	public Transform topRight;

	public Transform right;

	public Transform bottomRight;

	public Transform bottom;

	public Transform bottomLeft;

	public Transform left;

	public Wind wind;

	private Raycaster raycaster;

	/// <summary>
	/// Maps a projected resting position to the position the camera should snap to.
	/// </summary>
	public delegate Vector2 CameraSnapSetting(Vector2 pos);
}
