// Stands in for spine-csharp 2.x Skin and attachments (Attachment, RegionAttachment, MeshAttachment, SkinnedMeshAttachment).
using System;
using System.Collections.Generic;

namespace Spine {
	public class Skin {
		string name;
		// kept in the order they were added, so names and attachments of a slot come out paired
		Dictionary<(int slot, string name), Attachment> attachments = new Dictionary<(int slot, string name), Attachment>();

		public Skin(string name) {
			this.name = name;
		}

		public void AddAttachment(int slotIndex, string name, Attachment attachment) {
			attachments[(slotIndex, name)] = attachment;
		}

		public Attachment GetAttachment(int slotIndex, string name) {
			Attachment attachment;
			if (attachments.TryGetValue((slotIndex, name), out attachment)) return attachment;
			// the default skin of the missing art: every attachment asked for is a blank region (as every animation exists)
			return blankDefault ? new RegionAttachment(name) : null;
		}

		internal bool blankDefault;

		public void FindNamesForSlot(int slotIndex, List<string> names) {
			foreach (var key in attachments.Keys)
				if (key.slot == slotIndex) names.Add(key.name);
		}

		public void FindAttachmentsForSlot(int slotIndex, List<Attachment> found) {
			foreach (var entry in attachments)
				if (entry.Key.slot == slotIndex) found.Add(entry.Value);
		}
	}

	public abstract class Attachment {
		public string Name { get; private set; }

		protected Attachment(string name) {
			if (name == null) throw new ArgumentNullException("name");
			Name = name;
		}
	}

	// a textured quad
	public class RegionAttachment : Attachment {
		// corner texture coordinates and corner offsets (x, y for each of the 4 corners)
		float[] uvs = new float[8], offset = new float[8];

		public RegionAttachment(string name) : base(name) {
		}

		public object RendererObject { get; set; }
		public float X { get; set; }
		public float Y { get; set; }
		public float Rotation { get; set; }
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;
		public float Width { get; set; }
		public float Height { get; set; }
		public float RegionOffsetX { get; set; }
		public float RegionOffsetY { get; set; }
		public float RegionWidth { get; set; }
		public float RegionHeight { get; set; }
		public float RegionOriginalWidth { get; set; }
		public float RegionOriginalHeight { get; set; }

		public void SetUVs(float u, float v, float u2, float v2, bool rotate) {
			float[] corners = { u, v2, u, v, u2, v, u2, v2 };
			// a region packed rotated starts one corner further round
			int shift = rotate ? 6 : 0;
			for (int i = 0; i < 8; i++) uvs[i] = corners[(i + shift) % 8];
		}

		// corners of the quad around the attachment's origin: the region's trimmed part, scaled, rotated and moved to X, Y
		public void UpdateOffset() {
			float sx = Width / RegionOriginalWidth * ScaleX, sy = Height / RegionOriginalHeight * ScaleY;
			float x1 = -Width / 2 * ScaleX + RegionOffsetX * sx, y1 = -Height / 2 * ScaleY + RegionOffsetY * sy;
			float x2 = x1 + RegionWidth * sx, y2 = y1 + RegionHeight * sy;
			double radians = Rotation * Math.PI / 180;
			float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
			float[] local = { x1, y1, x1, y2, x2, y2, x2, y1 };
			for (int i = 0; i < 8; i += 2) {
				offset[i] = local[i] * cos - local[i + 1] * sin + X;
				offset[i + 1] = local[i] * sin + local[i + 1] * cos + Y;
			}
		}
	}

	public class MeshAttachment : Attachment {
		public MeshAttachment(string name) : base(name) {
		}

		public object RendererObject { get; set; }
	}

	public class SkinnedMeshAttachment : Attachment {
		public SkinnedMeshAttachment(string name) : base(name) {
		}

		public object RendererObject { get; set; }
	}
}
