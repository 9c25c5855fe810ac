using UnityEngine;

// The backdrop of a tribe: it follows the camera by a part of its moves (parallax), so it looks far away. Its scenery
// spans the tribe's bounds (the village and a screen on either side): past them it stays.
[RequireComponent(typeof(DayNight))]
public class Background : MonoBehaviour
{
	private Vector3 origin;
	private float parallaxX, parallaxY;
	private bool ready;

	public float tribeLeftBound { get; set; }
	public float tribeRightBound { get; set; }

	public void initialize(float parallaxX, float parallaxY)
	{
		this.parallaxX = parallaxX;
		this.parallaxY = parallaxY;
		origin = transform.position;
		ready = true;
	}

	void LateUpdate()
	{
		Camera camera = Camera.main;
		if (!ready || camera == null)
			return;
		Vector3 c = camera.transform.position;
		float x = System.Math.Max(tribeLeftBound, System.Math.Min(tribeRightBound, c.x));
		transform.position = new Vector3(origin.x + (x - origin.x) * parallaxX, origin.y + (c.y - origin.y) * parallaxY, origin.z);
	}
}
