/*
 * A minimap icon that eases its x toward targetX. Once deleteSelf is set, it shakes through
 * ShakeEffect, then tells its parent via SendMessage. After that it fades and rises for half a
 * second before destroying itself. Its width and height come from the sprite bounds, and the
 * parent uses them for layout.
 */
using UnityEngine;

public class HouseMiniMapIcon : UIIcon
{
	public int houseID;
	public bool deleteSelf = false;
	public DatabaseManager.HouseType hoseType;
	public float targetX;
	private bool drop = false;
	private float timer = 0;
	private float maxTime = 0.5f;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (drop) {
			timer += Time.deltaTime;

			SpriteRenderer sr = GetComponent<SpriteRenderer> ();
			Color c = sr.color;
			// The alpha drops to 80% each frame while the icon moves up one unit.
			sr.color = new Color (c.r, c.g, c.b, c.a * 0.8f);
			transform.localPosition += new Vector3 (0, 1, 0);
			if (timer > maxTime)
				Destroy (gameObject);
		}

		if (deleteSelf) {
			collapseHouse ();
			return;
		}
		
		if (transform.position.x == targetX)
			return;
		
		// Within 0.001 the icon snaps to the target, so the easing below cannot creep on forever.
		if (Mathf.Abs (transform.localPosition.x - targetX) < 0.001f) {
			transform.localPosition = new Vector3 (targetX, transform.localPosition.y, transform.localPosition.z);
		} else {
			// The icon covers 10% of the remaining gap per frame: going from 0 toward 1 it moves
			// 0.1, then 0.09, then 0.081.
			float move = (targetX - transform.localPosition.x) * 0.1f;
			transform.localPosition += new Vector3 (move, 0, 0);
		}
	}
	
	public void setHouseIcon (Sprite houseIcon)
	{
		SpriteRenderer sr = GetComponent<SpriteRenderer> ();
		sr.sprite = houseIcon;


		Bounds bounds = sr.bounds;
		width = bounds.max.x - bounds.min.x;
		height = bounds.max.y - bounds.min.y;
	}
	
	public void collapseHouse ()
	{
		// Update calls this every frame while deleteSelf is true, so the check stops more than one
		// ShakeEffect being added.
		if (gameObject.GetComponent<ShakeEffect> () == null) {
			ShakeEffect shake = gameObject.AddComponent<ShakeEffect> ();
			shake.begin (0.5f, destroyIcon);
		}
		
	}
	
	public void destroyIcon (GameObject go)
	{
		// The parent's houseIconDeleteDeleget removes this icon from its list and relays out the
		// rest; without a receiver the message is ignored.
		transform.parent.SendMessage ("houseIconDeleteDeleget", gameObject, SendMessageOptions.DontRequireReceiver);
		drop = true;
	}
	
	private void OnDestroy ()
	{
		
	}
}
