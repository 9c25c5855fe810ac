// Stands in for UnityEngine.Resources and the assets it loads. Text assets are the game's data files in the folders
// named "Resources" under src/ (env GAME_RESOURCES may name other folders, separated like PATH); the art is missing,
// so a prefab is a blank placeholder template (see GameObject) and a sprite, material, texture, sound or mesh is blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static List<string> folders;
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object text = Load<TextAsset>(path);
			return text != null ? text : template(path);
		}

		public static T Load<T>(string path) where T : Object
		{
			Type t = typeof(T);
			if (t == typeof(Object))
				return (T)Load(path);
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				GameObject g = template(path);
				return t == typeof(GameObject) ? (T)(Object)g : g.GetComponent<T>();
			}
			string key = t.Name + ":" + path;
			Object o;
			if (!loaded.TryGetValue(key, out o))
			{
				if (t == typeof(TextAsset))
				{
					string file = findFile(path);
					o = file == null ? null : textAsset(file);
				}
				else
					o = blank(t);
				if (o != null)
					o.name = Path.GetFileName(path);
				loaded[key] = o;
			}
			return (T)o;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			if (typeof(T) == typeof(TextAsset))
				foreach (string folder in resourceFolders())
				{
					string dir = Path.Combine(folder, path);
					if (Directory.Exists(dir))
						foreach (string file in Directory.GetFiles(dir).Where(dataFile).OrderBy(f => f, StringComparer.Ordinal))
						{
							TextAsset a = textAsset(file);
							a.name = Path.GetFileNameWithoutExtension(file);
							list.Add((T)(Object)a);
						}
				}
			// the sprites sliced from a texture, by the names its import data gives them (missing with the art; where the game
			// looks sprites up by name, "<path>.sprites" lists them, one a line): each blank
			string names = typeof(T) == typeof(Sprite) ? findFile(path + ".sprites") : null;
			if (names != null)
				foreach (string name in File.ReadAllLines(names).Select(n => n.Trim()).Where(n => n.Length > 0))
				{
					Object sprite = blank(typeof(Sprite));
					sprite.name = name;
					list.Add((T)sprite);
				}
			return list.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.progress = 1f;
			op.isDone = true;
			return op;
		}

		internal static void clear()
		{
			loaded.Clear();
			folders = null;
		}

		// the prefab at a path: one inactive template outside the scene, the same for the same path
		static GameObject template(string path)
		{
			string key = "prefab:" + path;
			Object o;
			if (!loaded.TryGetValue(key, out o))
			{
				GameObject g = new GameObject(Path.GetFileName(path), true);
				g.placeholder = true;
				loaded[key] = o = g;
			}
			return (GameObject)o;
		}

		internal static Object blank(Type t)
		{
			if (t == typeof(Sprite))
				return new Sprite(Texture2D.blank(), new Bounds(Vector3.zero, Vector3.zero));
			if (t == typeof(Material))
			{
				Material m = new Material();
				m.mainTexture = Texture2D.blank();
				return m;
			}
			if (t == typeof(Texture2D) || t == typeof(Texture))
				return Texture2D.blank();
			if (t == typeof(AudioClip) || t == typeof(Mesh))
				return (Object)Activator.CreateInstance(t, true);
			return null;
		}

		static TextAsset textAsset(string file)
		{
			TextAsset a = new TextAsset();
			a.m_text = File.ReadAllText(file);
			return a;
		}

		// "<path>" itself or "<path>.<any extension>" in one of the Resources folders
		static string findFile(string path)
		{
			foreach (string folder in resourceFolders())
			{
				string full = Path.Combine(folder, path);
				if (File.Exists(full))
					return full;
				string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
				if (!Directory.Exists(dir))
					continue;
				foreach (string f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
					if (dataFile(f) && string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
						return f;
			}
			return null;
		}

		static bool dataFile(string f)
		{
			return !f.EndsWith(".meta", StringComparison.Ordinal) && !f.EndsWith(".cs", StringComparison.Ordinal) && !f.EndsWith(".sprites", StringComparison.Ordinal);
		}

		static List<string> resourceFolders()
		{
			if (folders != null)
				return folders;
			folders = new List<string>();
			string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
			if (!string.IsNullOrEmpty(env))
				folders.AddRange(env.Split(new char[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries));
			else
			{
				string root = repositoryRoot(Directory.GetCurrentDirectory()) ?? repositoryRoot(AppContext.BaseDirectory);
				if (root != null)
					folders.AddRange(Directory.GetDirectories(Path.Combine(root, "src"), "Resources", SearchOption.AllDirectories)
						.OrderBy(d => d, StringComparer.Ordinal));
			}
			return folders;
		}

		static string repositoryRoot(string dir)
		{
			for (; dir != null; dir = Path.GetDirectoryName(dir))
				if (Directory.Exists(Path.Combine(dir, "src")))
					return dir;
			return null;
		}
	}

	public class TextAsset : Object
	{
		internal string m_text = "";

		internal TextAsset()
		{
		}

		public string text
		{
			get { return m_text; }
		}
	}

	public class Texture : Object
	{
		internal int m_width, m_height;

		internal Texture()
		{
		}

		public int width
		{
			get { return m_width; }
		}

		public int height
		{
			get { return m_height; }
		}

		public FilterMode filterMode { get; set; }
	}

	// the pixels live in memory only
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
		}

		internal static Texture2D blank()
		{
			return new Texture2D(1, 1, TextureFormat.RGB24, false);
		}

		Color[] store
		{
			get { return pixels ?? (pixels = new Color[m_width * m_height]); }
		}

		public Color[] GetPixels()
		{
			return (Color[])store.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != store.Length)
			{
				Debug.LogError("SetPixels: the array has " + (colors == null ? 0 : colors.Length) + " colors, the texture " + store.Length + " pixels");
				return;
			}
			Array.Copy(colors, store, colors.Length);
		}

		// uploads the pixels to the graphics card, which a headless player has not
		public void Apply()
		{
		}

		// the screen (or RenderTexture.active) shows nothing drawn: the pixels read are black
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color black = new Color(0f, 0f, 0f, 1f);
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < m_width && destY + y < m_height)
						store[(destY + y) * m_width + destX + x] = black;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			m_width = width;
			m_height = height;
		}

		public static RenderTexture active { get; set; }
	}

	public class Sprite : Object
	{
		readonly Texture2D m_texture;
		readonly Bounds m_bounds;

		internal Sprite(Texture2D texture, Bounds bounds)
		{
			m_texture = texture;
			m_bounds = bounds;
		}

		public Texture2D texture
		{
			get { return m_texture; }
		}

		// in the sprite's own space, around its pivot
		public Bounds bounds
		{
			get { return m_bounds; }
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
			Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
			return new Sprite(texture, new Bounds(center, size));
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		internal Material()
		{
		}

		public Texture mainTexture { get; set; }

		public void SetVector(string name, Vector4 vector)
		{
			vectors[name] = vector;
		}
	}

	public class Mesh : Object
	{
		internal Mesh()
		{
		}

		public Bounds bounds { get; set; }
	}

	public class AudioClip : Object
	{
		internal AudioClip()
		{
		}

		// a blank clip is silent and has no length
		internal float length
		{
			get { return 0f; }
		}
	}
}
