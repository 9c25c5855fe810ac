// Stands in for UnityEngine's Camera and renderers (Renderer, SpriteRenderer, MeshRenderer, MeshFilter, TextMesh,
// Light, ParticleSystem): they keep their settings and draw nothing. The camera maps screen and world orthographically;
// renderer bounds come from the sprite, the mesh, or for a TextMesh an estimate of its text's size.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		const float nearClipPlane = 0.3f;

		public float orthographicSize { get; set; } = 5f;
		public float farClipPlane { get; set; } = 1000f;
		public RenderTexture targetTexture { get; set; }

		// the first active camera tagged "MainCamera", else the first active camera
		public static Camera main
		{
			get
			{
				EngineLoop.cameras.RemoveAll(c => c.destroyed);
				Camera first = null;
				foreach (Camera c in EngineLoop.cameras)
					if (c.enabledState)
					{
						if (c.tag == "MainCamera")
							return c;
						if (first == null)
							first = c;
					}
				return first;
			}
		}

		// draws the scene into targetTexture: there is nothing to draw
		public void Render()
		{
		}

		float unit
		{
			get { return 2f * orthographicSize / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 offset = new Vector3((position.x - Screen.width * 0.5f) * unit, (position.y - Screen.height * 0.5f) * unit, position.z);
			return transform.position + transform.rotation * offset;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / unit + Screen.width * 0.5f, local.y / unit + Screen.height * 0.5f, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.rotation * Vector3.forward);
		}
	}

	public abstract class Renderer : Component
	{
		Material m_material;

		public bool enabled { get; set; } = true;
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		public Material material
		{
			get { return m_material ?? (m_material = new Material { name = name + " (Instance)" }); }
			set { m_material = value; }
		}

		// in world space
		public Bounds bounds
		{
			get { return transform.worldBounds(localBounds()); }
		}

		internal virtual Bounds localBounds()
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		internal override Bounds localBounds()
		{
			return sprite != null ? sprite.bounds : base.localBounds();
		}
	}

	public sealed class MeshRenderer : Renderer
	{
		internal override Bounds localBounds()
		{
			TextMesh text = (TextMesh)gameObject.find(typeof(TextMesh));
			if (text != null)
				return text.localBounds();
			MeshFilter filter = (MeshFilter)gameObject.find(typeof(MeshFilter));
			return filter != null ? filter.mesh.bounds : base.localBounds();
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_mesh;

		public Mesh mesh
		{
			get { return m_mesh ?? (m_mesh = new Mesh()); }
			set { m_mesh = value; }
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public int fontSize { get; set; }
		public bool richText { get; set; } = true;

		// the text's box: a line is a tenth of the font size high (the font's 13 when fontSize is 0),
		// a narrow character half as wide, a wide (CJK) one as wide; rich-text tags take no room
		internal Bounds localBounds()
		{
			float line = (fontSize > 0 ? fontSize : 13) * 0.1f;
			string shown = richText ? Regex.Replace(text ?? "", "<[^>]*>", "") : (text ?? "");
			string[] lines = shown.Split('\n');
			float width = 0f;
			foreach (string l in lines)
			{
				float w = 0f;
				foreach (char ch in l)
					w += ch < 0x2E80 ? 0.5f * line : line;
				width = Math.Max(width, w);
			}
			float height = lines.Length * line;
			string a = anchor.ToString();
			float x = a.EndsWith("Left") ? width * 0.5f : a.EndsWith("Right") ? -width * 0.5f : 0f;
			float y = a.StartsWith("Upper") ? -height * 0.5f : a.StartsWith("Lower") ? height * 0.5f : 0f;
			return new Bounds(new Vector3(x, y, 0f), new Vector3(width, height, 0f));
		}
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
	}
}
