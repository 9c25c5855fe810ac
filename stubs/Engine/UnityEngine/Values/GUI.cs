// Stands in for UnityEngine.GUI (immediate-mode GUI): draws nothing; a button is pressed by the stand-in Input. The
// buttons of the last OnGUI pass are listed for ScreenView.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		internal static readonly List<string> shown = new List<string>();

		/// <summary>
		/// Box and Label draw nothing here, unlike Unity's.
		/// </summary>
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }

		// true when the mouse is released inside the rect this frame (GUI y runs down from the top)
		public static bool Button(Rect position, string text)
		{
			shown.Add("GUI \"" + text + "\"  tap " + Mathf.RoundToInt((position.xMin + position.xMax) / 2f) + " "
				+ Mathf.RoundToInt(Screen.height - (position.yMin + position.yMax) / 2f));
			if (!Input.GetMouseButtonUp(0)) return false;
			Vector3 m = Input.mousePosition;
			float gx = m.x, gy = Screen.height - m.y;
			return gx >= position.xMin && gx < position.xMax && gy >= position.yMin && gy < position.yMax;
		}
	}
}
