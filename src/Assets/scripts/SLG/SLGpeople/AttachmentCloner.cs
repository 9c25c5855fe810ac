/*
 * Makes a new attachment from a skin's attachment, so that the copy can be pointed at another
 * texture without changing the original. Region attachments get every geometry field copied and
 * their UVs and offsets set again. Mesh and skinned mesh attachments become new ones carrying only
 * the name and renderer object. Any other kind is returned as the same instance.
 */
using Spine;

// A copy of a skin's attachment, to be pointed at another atlas's region (NPCatlasManager's cutoff skins).
public static class AttachmentCloner
{
	public static Attachment clone(Attachment attachment)
	{
		RegionAttachment region = attachment as RegionAttachment;
		if (region != null)
		{
			RegionAttachment copy = new RegionAttachment(region.Name);
			copy.RendererObject = region.RendererObject;
			copy.X = region.X;
			copy.Y = region.Y;
			copy.Rotation = region.Rotation;
			copy.ScaleX = region.ScaleX;
			copy.ScaleY = region.ScaleY;
			copy.Width = region.Width;
			copy.Height = region.Height;
			copy.RegionOffsetX = region.RegionOffsetX;
			copy.RegionOffsetY = region.RegionOffsetY;
			copy.RegionWidth = region.RegionWidth;
			copy.RegionHeight = region.RegionHeight;
			copy.RegionOriginalWidth = region.RegionOriginalWidth;
			copy.RegionOriginalHeight = region.RegionOriginalHeight;
			// The UVs are read from the atlas region that the renderer object refers to; when that
			// is no AtlasRegion, SetUVs is not called.
			AtlasRegion texture = region.RendererObject as AtlasRegion;
			if (texture != null)
				copy.SetUVs(texture.u, texture.v, texture.u2, texture.v2, texture.rotate);
			// Runs after the sizes, scales and rotation are copied, because the offsets are
			// computed from them.
			copy.UpdateOffset();
			return copy;
		}
		MeshAttachment mesh = attachment as MeshAttachment;
		if (mesh != null)
			return new MeshAttachment(mesh.Name) { RendererObject = mesh.RendererObject };
		SkinnedMeshAttachment skinned = attachment as SkinnedMeshAttachment;
		if (skinned != null)
			return new SkinnedMeshAttachment(skinned.Name) { RendererObject = skinned.RendererObject };
		// the other kinds have no texture: shared as they are
		return attachment;
	}
}
