// Stands in for UnityEngine's 2D physics (Physics2D, RaycastHit2D, Collider2D, BoxCollider2D, Rigidbody2D) and the
// 3D bodies and joints that the code links (Rigidbody, Joint, HingeJoint). Rays and points test the boxes of the
// active, enabled BoxCollider2D in world space (a panel's box that the start says spans its parts, over them too; a
// tap's ray none inside a hidden UI element); a Rigidbody2D falls with gravity; overlapping boxes of which one is a
// trigger and one has a body get OnTriggerEnter2D/OnTriggerExit2D. Nothing collides.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics2D
	{
		static readonly Vector2 earth = new Vector2(0f, -9.81f);
		static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		public static Vector2 gravity { get; set; } = earth;

		// the boxes crossed by the segment from origin along direction, nearest first
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
		{
			Vector2 d = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in live())
			{
				Bounds b = c.bounds;
				float near = 0f, far = distance;
				if (slab(origin.x, d.x, b.min.x, b.max.x, ref near, ref far) && slab(origin.y, d.y, b.min.y, b.max.y, ref near, ref far))
					hits.Add(new RaycastHit2D(c, origin + d * near, near));
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static bool slab(float o, float d, float lo, float hi, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-9f)
				return o >= lo && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}

		// the boxes that a 3D ray meets in the plane of each box, nearest first
		public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in live())
			{
				float z = c.transform.position.z, t = 0f;
				if (Math.Abs(ray.direction.z) > 1e-9f)
					t = (z - ray.origin.z) / ray.direction.z;
				if (t < 0f || t > distance)
					continue;
				Vector3 p = ray.origin + ray.direction * t;
				if ((c.OverlapPoint(p) || EngineLoop.spansParts != null && EngineLoop.spansParts(c) && partAt(c.transform, p, z)) && !hidden(c.transform.m_parent))
					hits.Add(new RaycastHit2D(c, p, t));
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// inside a hidden UI element (its picture and its box both off), which the screen doesn't show (ScreenView): the
		// scene's data wires its parts to hide with it (a part that a dialog's code shows itself, as FriendDialog its
		// RefreshButton, would take the taps of whatever stands below the hidden dialog)
		internal static bool hidden(Transform t)
		{
			for (; t != null; t = t.m_parent)
			{
				Renderer r = (Renderer)t.gameObject.find(typeof(Renderer));
				Collider2D box = (Collider2D)t.gameObject.find(typeof(Collider2D));
				if (r != null && !r.enabled && box != null && !box.enabled)
					return true;
			}
			return false;
		}

		// a shown part (a switched-off one too) under the point, in front of the panel at z
		static bool partAt(Transform t, Vector2 p, float z)
		{
			return parts(t, z).Any(box => box.OverlapPoint(p));
		}

		// the boxes of the shown parts (switched-off ones too) in front of the panel at z
		internal static IEnumerable<Collider2D> parts(Transform t, float z)
		{
			foreach (Transform child in t.children)
			{
				GameObject g = child.gameObject;
				Renderer r = (Renderer)g.find(typeof(Renderer));
				Collider2D box = (Collider2D)g.find(typeof(Collider2D));
				if (!g.m_active || g.destroyed || r != null && !r.enabled && box != null && !box.enabled)
					continue;
				if (box != null && child.position.z <= z)
					yield return box;
				foreach (Collider2D inner in parts(child, z))
					yield return inner;
			}
		}

		static List<Collider2D> live()
		{
			EngineLoop.colliders.RemoveAll(c => c.destroyed);
			return EngineLoop.colliders.Where(c => c.enabledState && c is BoxCollider2D).ToList();
		}

		// a frame's physics: bodies fall, then trigger contacts begin and end
		internal static void step()
		{
			EngineLoop.bodies.RemoveAll(b => b.destroyed);
			foreach (Rigidbody2D b in EngineLoop.bodies)
				if (b.gameObject.activeInHierarchy)
				{
					b.velocity += gravity * b.gravityScale * Time.deltaTime;
					b.transform.position += (Vector3)(b.velocity * Time.deltaTime);
				}
			List<Collider2D> all = live();
			HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			foreach (Collider2D a in all)
			{
				Rigidbody2D body = a.attachedBody();
				if (body == null)
					continue;
				Bounds ab = a.bounds;
				foreach (Collider2D b in all)
				{
					if (ReferenceEquals(a, b) || !(a.isTrigger || b.isTrigger) || ReferenceEquals(b.attachedBody(), body))
						continue;
					Bounds bb = b.bounds;
					if (ab.min.x <= bb.max.x && ab.max.x >= bb.min.x && ab.min.y <= bb.max.y && ab.max.y >= bb.min.y)
						now.Add(a.id < b.id ? new KeyValuePair<Collider2D, Collider2D>(a, b) : new KeyValuePair<Collider2D, Collider2D>(b, a));
				}
			}
			foreach (KeyValuePair<Collider2D, Collider2D> p in now.ToArray())
				if (!touching.Contains(p))
					contact("OnTriggerEnter2D", p);
			foreach (KeyValuePair<Collider2D, Collider2D> p in touching.ToArray())
				if (!now.Contains(p) && !p.Key.destroyed && !p.Value.destroyed)
					contact("OnTriggerExit2D", p);
			touching.Clear();
			touching.UnionWith(now);
		}

		static void contact(string message, KeyValuePair<Collider2D, Collider2D> p)
		{
			EngineLoop.sendMessage(p.Key.gameObject, message, true, p.Value, SendMessageOptions.DontRequireReceiver);
			EngineLoop.sendMessage(p.Value.gameObject, message, true, p.Key, SendMessageOptions.DontRequireReceiver);
		}

		internal static void clear()
		{
			touching.Clear();
			gravity = earth;
		}
	}

	public struct RaycastHit2D
	{
		readonly Collider2D m_collider;
		readonly Vector2 m_point;
		internal readonly float distance;

		internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
		{
			m_collider = collider;
			m_point = point;
			this.distance = distance;
		}

		public Collider2D collider
		{
			get { return m_collider; }
		}

		public Vector2 point
		{
			get { return m_point; }
		}

		public Transform transform
		{
			get { return m_collider != null ? m_collider.transform : null; }
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		internal virtual Vector2 size2D
		{
			get { return Vector2.zero; }
		}

		// the world box around the collider
		public Bounds bounds
		{
			get { return transform.worldBounds(new Bounds(offset, size2D)); }
		}

		// whether a world point (its x and y) lies in the collider
		public bool OverlapPoint(Vector2 point)
		{
			Transform t = transform;
			Vector3 local = t.localPoint(new Vector3(point.x, point.y, t.position.z)) - (Vector3)offset;
			Vector2 half = size2D * 0.5f;
			return Math.Abs(local.x) <= half.x && Math.Abs(local.y) <= half.y;
		}

		// the body on the collider's object or on a parent
		internal Rigidbody2D attachedBody()
		{
			for (Transform t = transform; t != null; t = t.m_parent)
			{
				Rigidbody2D b = (Rigidbody2D)t.gameObject.find(typeof(Rigidbody2D));
				if (b != null)
					return b;
			}
			return null;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override Vector2 size2D
		{
			get { return size; }
		}
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float gravityScale { get; set; } = 1f;
	}

	// a 3D body: the code only links joints to it
	public sealed class Rigidbody : Component
	{
	}

	public class Joint : Component
	{
		public Vector3 anchor { get; set; }
		public Rigidbody connectedBody { get; set; }
	}

	[RequireComponent(typeof(Rigidbody))]
	public sealed class HingeJoint : Joint
	{
	}
}
