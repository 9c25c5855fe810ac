// Stands in for spine-csharp 2.x Atlas, AtlasPage, AtlasRegion and their Format, TextureFilter, TextureWrap.
using System.Collections.Generic;

namespace Spine {
	/// <summary>
	/// Only RGBA8888 exists here, while spine-csharp's Format also has Alpha, Intensity,
	/// LuminanceAlpha, RGB565, RGBA4444 and RGB888.
	/// </summary>
	public enum Format {
		RGBA8888
	}

	/// <summary>
	/// Each enum has one value here, where spine-csharp adds Linear and the MipMap filters, and the
	/// Repeat and MirroredRepeat wraps.
	/// </summary>
	public enum TextureFilter {
		Nearest
	}

	public enum TextureWrap {
		ClampToEdge
	}

	/// <summary>
	/// There is no FindRegion or Dispose here, unlike spine-csharp's Atlas.
	/// </summary>
	public class Atlas {
		public List<AtlasPage> pages;
		public List<AtlasRegion> regions;

		public Atlas(List<AtlasPage> pages, List<AtlasRegion> regions) {
			this.pages = pages;
			this.regions = regions;
		}
	}

	public class AtlasPage {
		public string name;
		public Format format;
		public TextureFilter minFilter, magFilter;
		public TextureWrap uWrap, vWrap;
		public object rendererObject;
		public int width, height;
	}

	public class AtlasRegion {
		public AtlasPage page;
		public string name;
		public int x, y, width, height;
		public float u, v, u2, v2;
		public float offsetX, offsetY;
		public int originalWidth, originalHeight;
		public int index;
		public bool rotate;
		public int[] splits, pads;
	}
}
