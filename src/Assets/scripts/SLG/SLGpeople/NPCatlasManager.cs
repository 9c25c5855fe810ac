/*
 * Builds and caches, per actor name, a cutoff version of a Spine skeleton's look: a copy of its
 * first atlas whose pages use a cutoff material loaded from Resources, and a skin copied from the
 * default skin whose attachments point at that copied atlas. applyCutoffSkin builds both on the
 * first request for a name and then applies the cached skin; initialize must run first so the
 * caches exist.
 */
using UnityEngine;
using Spine;
using System.Collections.Generic;
using System;

public class NPCatlasManager : MonoBehaviour {

	public Dictionary<string, Skin> cutoffSkins { get; private set; }
	
	public Dictionary<string, Atlas> cutoffAtlases { get; private set; }




	public void initialize() {
		cutoffSkins = new Dictionary<string, Skin>();
		cutoffAtlases = new Dictionary<string, Atlas>();
	}

	public void applyCutoffSkin(string name, SkeletonAnimation anim) {
		if(!cutoffSkins.ContainsKey(name)) {
			// Each name is built once; later calls for the same name reuse the cached skin and
			// atlas, even for a different SkeletonAnimation.
			addCutoffSkins(name, anim);
		}


		Skin skin = cutoffSkins[name];

		anim.skeleton.data.skins.Add(skin);
		anim.skeleton.SetSkin(skin);
		// Resets slots so their attachments are taken from the newly set skin.
		anim.skeleton.SetSlotsToSetupPose();


	}

	private void addCutoffSkins(string name, SkeletonAnimation anim) {
		addCutoffAtlas(name, anim);
		Atlas atlas = cutoffAtlases[name];
		Skin defaultSkin = anim.skeleton.data.defaultSkin;
		Skin cutoffSkin = new Skin("cutoff");





		// Slot attachments and their names come back as parallel lists, so index i pairs an
		// attachment with its name.
		foreach(Slot slot in anim.skeleton.slots) {
			int slotIdx = anim.skeleton.FindSlotIndex(slot.data.name);
			var slotAttachments = new List<Attachment>();
			var slotNames = new List<string>();

			defaultSkin.FindAttachmentsForSlot(slotIdx, slotAttachments);
			defaultSkin.FindNamesForSlot(slotIdx, slotNames);
			
			for(int i = 0 ; i < slotAttachments.Count ; i++) {
				Attachment clonedAttachment = AttachmentCloner.clone(slotAttachments[i]);



				// Region, mesh and skinned mesh attachments are repointed to the copied atlas
				// region of the same name; Find gives null if no region matches, and other
				// attachment types are added cloned but unchanged.
				if(slotAttachments[i] is RegionAttachment) {
					AtlasRegion newRegion = atlas.regions.Find(delegate(AtlasRegion x) {
						return x.name==((AtlasRegion)((RegionAttachment)slotAttachments[i]).RendererObject).name;
					});
					((RegionAttachment)clonedAttachment).RendererObject = newRegion;
				} else if(slotAttachments[i] is MeshAttachment) {
					AtlasRegion newRegion = atlas.regions.Find(delegate(AtlasRegion x) {
						return x.name==((AtlasRegion)((MeshAttachment)slotAttachments[i]).RendererObject).name;
					});
					((MeshAttachment)clonedAttachment).RendererObject = newRegion;
				} else if(slotAttachments[i] is SkinnedMeshAttachment) {
					AtlasRegion newRegion = atlas.regions.Find(delegate(AtlasRegion x) {
						return x.name==((AtlasRegion)((SkinnedMeshAttachment)slotAttachments[i]).RendererObject).name;
					});
					((SkinnedMeshAttachment)clonedAttachment).RendererObject = newRegion;
				}


				cutoffSkin.AddAttachment(slotIdx, slotNames[i], clonedAttachment);
			}
		
		}


		cutoffSkins.Add(name, cutoffSkin);
	}

	private void addCutoffAtlas(string name, SkeletonAnimation anim) {
		Atlas atlas = anim.skeletonDataAsset.atlasAssets[0].GetAtlas();
		List<AtlasPage> pages = new List<AtlasPage>();
		List<AtlasRegion> regions = new List<AtlasRegion>();
		// Every copied page shares this one material, chosen by name in getCutoffMaterialPath.
		Material material = Resources.Load<Material>(getCutoffMaterialPath(name));



		foreach(AtlasPage page in atlas.pages) {
			AtlasPage newPage = cloneAtlasPage(page);
			newPage.rendererObject = material;
			pages.Add(newPage);
		}
		




		foreach(AtlasRegion region in atlas.regions) {
			AtlasRegion newRegion = cloneAtlasRegion(region);
			// Links each copied region to the copied page with the same name, so regions render
			// with the cutoff material rather than the original page.
			newRegion.page = pages.Find(delegate(AtlasPage x) {
				return x.name == region.page.name;
			});
			regions.Add(newRegion);
		}




		Atlas newAtlas = new Atlas(pages, regions);
		cutoffAtlases.Add(name, newAtlas);
	}

	/// <summary>
	/// Names starting with Dino resolve under Dino/, others under PvE/CutsceneActors/; for DinoRex
	/// the path is Dino/DinoRex/DinoRex_Material (Cutoff).
	/// </summary>
	public static string getCutoffMaterialPath(string name) {
		if(name.StartsWith("Dino")) {
			return "Dino/" + name + "/" + name + "_Material (Cutoff)";
		} else {
			return "PvE/CutsceneActors/" + name + "/" + name + "_Material (Cutoff)";
		}
	}

	/// <summary>
	/// rendererObject is copied here but replaced by the caller with the cutoff material.
	/// </summary>
	private AtlasPage cloneAtlasPage(AtlasPage other) {
		return new AtlasPage() {
			name = other.name,
			format = other.format,
			minFilter = other.minFilter,
			magFilter = other.magFilter,
			uWrap = other.uWrap,
			vWrap = other.vWrap,
			rendererObject = other.rendererObject,
			width = other.width,
			height = other.height,
		};
	}

	private AtlasRegion cloneAtlasRegion(AtlasRegion other) {
		AtlasRegion region = new AtlasRegion();
		// The page is copied as is; addCutoffAtlas relinks it to the copied page.
		region.page =other.page;
		region.name = other.name;
		region.x = other.x;
		region.y = other.y;
		region.width = other.width;
		region.height = other.height;
		region.u = other.u;
		region.v = other.v;
		region.u2 = other.u2;
		region.v2 = other.v2;
		region.offsetX = other.offsetX;
		region.offsetY = other.offsetY;
		region.originalWidth = other.originalWidth;
		region.originalHeight = other.originalHeight;
		region.index = other.index;
		region.rotate = other.rotate;
		// splits and pads get their own arrays so the copy does not share them with the original
		// region.
		if(other.splits != null) {
			region.splits = new int[other.splits.Length];
			for(int i = 0 ; i < other.splits.Length ; i++) {
				region.splits[i] = other.splits[i];
			}
		}
		if(other.pads != null) {
			region.pads = new int[other.pads.Length];
			for(int i = 0 ; i < other.pads.Length ; i++) {
				region.pads[i] = other.pads[i];
			}
		}
		return region;
	}
}
