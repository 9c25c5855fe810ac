// Stand-in only: the renderer's stand-in for the start and the tests, what the screen would show. Each active object
// within the main camera's view that shows a text (a TextMesh whose renderer is on) or takes taps (an enabled
// BoxCollider2D), by its hierarchy path, with the text and the screen pixel to tap (the box's centre); what a hidden
// UI element holds is not shown, nor what stands behind the picture of a part that holds it (as a list pushes back
// the entries it doesn't use). Then the buttons that OnGUI drew.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class ScreenView
	{
		public static List<string> lines()
		{
			List<string> list = new List<string>();
			GameObject.fitOnScreen();
			foreach (GameObject root in EngineLoop.roots.ToArray())
				if (root.activeInHierarchy)
					walk(root, root.name, Camera.main, list, new List<SpriteRenderer>());
			list.AddRange(GUI.shown);
			return list;
		}

		// the screen pixel at the centre of the object's enabled BoxCollider2D, null when it has none
		public static Vector3? tapPoint(GameObject g)
		{
			GameObject.fitOnScreen();
			return boxPoint(g);
		}

		static Vector3? boxPoint(GameObject g)
		{
			Camera camera = Camera.main;
			foreach (BoxCollider2D box in g.GetComponents<BoxCollider2D>())
				if (box.enabledState && camera != null)
					return camera.WorldToScreenPoint(box.bounds.center);
			return null;
		}

		static void walk(GameObject g, string path, Camera camera, List<string> list, List<SpriteRenderer> pictures)
		{
			// a hidden UI element (its picture and its box both off) hides what it holds, as the scene's data wires it
			Renderer own = (Renderer)g.find(typeof(Renderer));
			Collider2D box = (Collider2D)g.find(typeof(Collider2D));
			if (own != null && !own.enabled && box != null && !box.enabled)
				return;
			Vector3 at = box != null ? box.bounds.center : g.transform.position;
			foreach (SpriteRenderer picture in pictures)
			{
				Bounds b = picture.bounds;
				if (at.z > b.center.z && at.x >= b.min.x && at.x <= b.max.x && at.y >= b.min.y && at.y <= b.max.y)
					return;
			}
			SpriteRenderer sprite = own as SpriteRenderer;
			if (sprite != null && sprite.enabled && sprite.sprite != null)
				pictures = new List<SpriteRenderer>(pictures) { sprite };
			string line = path;
			TextMesh text = (TextMesh)g.find(typeof(TextMesh));
			Renderer renderer = (Renderer)g.find(typeof(MeshRenderer));
			bool shows = text != null && !string.IsNullOrWhiteSpace(text.text) && (renderer == null || renderer.enabled);
			if (shows)
				line += "  \"" + Regex.Replace(text.text, "<[^>]*>", "").Replace("\n", " / ") + "\"";
			Vector3? tap = boxPoint(g);
			if (tap != null)
				line += "  tap " + Mathf.RoundToInt(tap.Value.x) + " " + Mathf.RoundToInt(tap.Value.y);
			if ((shows || tap != null) && inView(camera, tap ?? g.transform.position, tap != null))
				list.Add(line);
			foreach (Transform child in g.transform.children.ToArray())
				if (child.gameObject.m_active && !child.destroyed)
					walk(child.gameObject, path + "/" + child.name, camera, list, pictures);
		}

		static bool inView(Camera camera, Vector3 p, bool screen)
		{
			if (camera == null)
				return true;
			Vector3 s = screen ? p : camera.WorldToScreenPoint(p);
			return s.x >= 0f && s.x <= Screen.width && s.y >= 0f && s.y <= Screen.height;
		}
	}
}
