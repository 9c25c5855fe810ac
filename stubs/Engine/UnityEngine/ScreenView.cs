// Stand-in only: the renderer's stand-in for the start and the tests, what the screen would show. Each active object
// within the main camera's view that shows a text (a TextMesh whose renderer is on) or takes taps (an enabled
// BoxCollider2D), by its hierarchy path, with the text and the screen pixel to tap (the box's centre, or the nearest
// point of the box where no box in front of it takes the tap; of two at one depth, the one that Physics2D meets first
// is in front); what a hidden UI element holds is not shown, nor what
// stands behind the picture of a part that holds it (as a list pushes back the entries it doesn't use). Then the
// buttons that OnGUI drew.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class ScreenView
	{
		public static List<string> lines()
		{
			List<string> list = new List<string>();
			GameObject.fitOnScreen();
			List<(Collider2D c, Rect r, float z, int order)> boxes = tapBoxes(Camera.main);
			foreach (GameObject root in EngineLoop.roots.ToArray())
				if (root.activeInHierarchy)
					walk(root, root.name, Camera.main, list, new List<SpriteRenderer>(), boxes);
			list.AddRange(GUI.shown);
			return list;
		}

		// the screen pixel to tap the object's enabled BoxCollider2D at, null when it has none
		public static Vector3? tapPoint(GameObject g)
		{
			GameObject.fitOnScreen();
			return boxPoint(g, tapBoxes(Camera.main));
		}

		// the box's centre; where a box in front of it that takes taps covers that (a list places its entries closer than
		// their parts stand: a row's info buttons stand over the entries of the next row), the nearest whole pixel of the box
		// that none covers, where a tap reaches it (Physics2D: nearest first); none when they cover it all (a guide's box over
		// the dialog that opened it takes every tap there)
		static Vector3? boxPoint(GameObject g, List<(Collider2D c, Rect r, float z, int order)> boxes)
		{
			Camera camera = Camera.main;
			foreach (BoxCollider2D box in g.GetComponents<BoxCollider2D>())
				if (box.enabledState && camera != null)
				{
					Vector3 c = camera.WorldToScreenPoint(box.bounds.center);
					Rect own = screenRect(box, camera);
					// a box that passes the screen's edge (a bar's button on the camera's left or right anchor) is tapped on
					// the middle of its part on the screen
					Rect shown = Rect.MinMaxRect(Math.Max(own.xMin, 0f), Math.Max(own.yMin, 0f), Math.Min(own.xMax, Screen.width), Math.Min(own.yMax, Screen.height));
					if (shown.width > 0f && shown.height > 0f && (shown.width < own.width || shown.height < own.height))
					{
						own = shown;
						c = new Vector3((float)Math.Round((own.xMin + own.xMax) / 2f), (float)Math.Round((own.yMin + own.yMax) / 2f), c.z);
					}
					float z = box.transform.position.z;
					int order = EngineLoop.colliders.IndexOf(box);	// of two at one depth, the one that Physics2D meets first
					List<Rect> front = boxes.Where(b => (b.z < z || b.z == z && b.order < order) && b.c.gameObject != g
						&& b.r.xMin < own.xMax && b.r.xMax > own.xMin && b.r.yMin < own.yMax && b.r.yMax > own.yMin).Select(b => b.r).ToList();
					// the nearest free pixel is the centre, or on its row or column, or just beside the edges of the boxes in front
					List<float> xs = new List<float> { c.x }, ys = new List<float> { c.y };
					foreach (Rect r in front)
					{
						xs.AddRange(new[] { (float)Math.Floor(r.xMin) - 1f, (float)Math.Ceiling(r.xMax) + 1f });
						ys.AddRange(new[] { (float)Math.Floor(r.yMin) - 1f, (float)Math.Ceiling(r.yMax) + 1f });
					}
					Vector3? best = null;
					float nearest = float.MaxValue;
					foreach (float x in xs)
						foreach (float y in ys)
						{
							float d = (x - c.x) * (x - c.x) + (y - c.y) * (y - c.y);
							if (d < nearest && x >= own.xMin && x <= own.xMax && y >= own.yMin && y <= own.yMax
								&& !front.Exists(r => x >= r.xMin && x <= r.xMax && y >= r.yMin && y <= r.yMax))
							{
								best = new Vector3(x, y, c.z);
								nearest = d;
							}
						}
					return best;
				}
			return null;
		}

		// the boxes on the screen that take taps (EngineLoop.takesTaps), but those inside a hidden UI element and those behind
		// the camera, which no ray meets (Physics2D); a panel's box that spans its parts (EngineLoop.spansParts) takes the
		// taps on their boxes too, at its own depth
		static List<(Collider2D c, Rect r, float z, int order)> tapBoxes(Camera camera)
		{
			List<(Collider2D c, Rect r, float z, int order)> list = new List<(Collider2D c, Rect r, float z, int order)>();
			for (int order = 0; camera != null && order < EngineLoop.colliders.Count; order++)
			{
				Collider2D c = EngineLoop.colliders[order];
				if (c is BoxCollider2D && c.enabledState && !c.destroyed && (EngineLoop.takesTaps == null || EngineLoop.takesTaps(c))
					&& !Physics2D.hidden(c.transform.m_parent) && c.transform.position.z >= camera.transform.position.z)
				{
					float z = c.transform.position.z;
					list.Add((c, screenRect(c, camera), z, order));
					if (EngineLoop.spansParts != null && EngineLoop.spansParts(c))
						foreach (Collider2D part in Physics2D.parts(c.transform, z))
							list.Add((c, screenRect(part, camera), z, order));
				}
			}
			return list;
		}

		static Rect screenRect(Collider2D box, Camera camera)
		{
			Bounds b = box.bounds;
			Vector3 min = camera.WorldToScreenPoint(b.min), max = camera.WorldToScreenPoint(b.max);
			return Rect.MinMaxRect(Math.Min(min.x, max.x), Math.Min(min.y, max.y), Math.Max(min.x, max.x), Math.Max(min.y, max.y));
		}

		static void walk(GameObject g, string path, Camera camera, List<string> list, List<SpriteRenderer> pictures, List<(Collider2D c, Rect r, float z, int order)> boxes)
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
			Vector3? tap = boxPoint(g, boxes);
			if (tap != null)
				line += "  tap " + Mathf.RoundToInt(tap.Value.x) + " " + Mathf.RoundToInt(tap.Value.y);
			if ((shows || tap != null) && inView(camera, tap ?? g.transform.position, tap != null))
				list.Add(line);
			foreach (Transform child in g.transform.children.ToArray())
				if (child.gameObject.m_active && !child.destroyed)
					walk(child.gameObject, path + "/" + child.name, camera, list, pictures, boxes);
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
