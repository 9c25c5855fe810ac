using UnityEngine;

// A UI anchor of the camera: resize() puts it on its edge of the screen. Its edge is in its name, as the
// anchors are named (Top, TopLeft, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight).
public class UIAnchor : MonoBehaviour
{
	public void resize()
	{
		string side = name.ToLower();
		float x = side.Contains("left") ? 0f : (side.Contains("right") ? 1f : 0.5f);
		float y = side.Contains("bottom") ? 0f : (side.Contains("top") ? 1f : 0.5f);
		Rect screen = CameraControl.screenBoundary;
		transform.position = new Vector3(screen.xMin + screen.width * x, screen.yMin + screen.height * y, transform.position.z);
	}
}
