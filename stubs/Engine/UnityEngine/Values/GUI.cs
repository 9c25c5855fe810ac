// Stands in for UnityEngine.GUI (immediate-mode GUI): draws nothing; a button is pressed by the stand-in Input.
namespace UnityEngine
{
	public static class GUI
	{
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }

		// true when the mouse is released inside the rect this frame (GUI y runs down from the top)
		public static bool Button(Rect position, string text)
		{
			if (!Input.GetMouseButtonUp(0)) return false;
			Vector3 m = Input.mousePosition;
			float gx = m.x, gy = Screen.height - m.y;
			return gx >= position.xMin && gx < position.xMax && gy >= position.yMin && gy < position.yMax;
		}
	}
}
