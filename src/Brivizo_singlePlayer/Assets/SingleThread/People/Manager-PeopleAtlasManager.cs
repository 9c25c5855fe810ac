/*
 * Builds Spine atlas pages and regions from the JSON text assets under People/Textures, then uses
 * them to dress people skeletons with avatar parts. For each JSON, initialize creates a normal
 * page and a " (Cutoff)" page with matching regions, and counts how many variants of each body
 * part exist. createRandomAvatar picks part ids from those counts. prepareAvatarSkin turns the ids
 * back into region names, copies the default skin's attachments onto the chosen regions, and hands
 * the resulting skins to the People component. Pages and regions are keyed by name, so the first
 * entry with a given name is kept.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;
using LitJson;

public class PeopleAtlasManager : MonoBehaviour {

	public const string defaultTextureResourcePath = "People/Textures/";
	public const string defaultAnimationResourcePath = "People/Animations/";
	public const string cutoffPostfix = " (Cutoff)";
	
	/// <summary>
	/// Number of colour variants per male hair and head style; the chosen colour is stored as the
	/// hundreds of the part id.
	/// </summary>
	private const int colorSetCount = 8;
	
	/// <summary>
	/// Variant count per part-name prefix, filled by countPart while loading and read by
	/// pickRandomRegion.
	/// </summary>
	private Dictionary<string, int> parts = new Dictionary<string, int>();
	
	public Dictionary<string, AtlasPage> pages { get ; private set; }
	public Dictionary<string, AtlasRegion> regions { get ; private set; }
	
	public void initialize() {
		pages = new Dictionary<string, AtlasPage> ();
		regions = new Dictionary<string, AtlasRegion> ();
		loadAll ();
	}
	
	private void loadAll() {
		TextAsset[] atlases = Resources.LoadAll<TextAsset> (PeopleAtlasManager.defaultTextureResourcePath);
		
		parts.Clear();
		parts.Add("hat", 0);
		parts.Add("male_hair", 0);
		parts.Add("female_hair", 0);
		parts.Add("male_head", 0);
		parts.Add("female_head", 0);
		parts.Add("male_body", 0);
		parts.Add("female_body", 0);
		
		foreach (TextAsset atlasJson in atlases) {
			addPage (atlasJson);
		}
		
		// Dividing turns region counts into style counts: 24 male_hair regions become 3 styles.
		// Integer division drops any remainder.
		parts ["male_hair"] /= colorSetCount;
		parts ["male_head"] /= colorSetCount;
		parts ["female_hair"] /= colorSetCount;
	}

	private void addPage(TextAsset atlasJson) {
		JsonData data = JsonMapper.ToObject (atlasJson.text);
		string pageName = JsonToValue.String (data, "image", string.Empty);
		AtlasPage page = createAtlasPage (pageName);
		// Both pages read the same frames from the JSON; the cutoff page loads its own material,
		// whose name carries the cutoff suffix.
		AtlasPage cutoffPage = createAtlasPage (pageName + PeopleAtlasManager.cutoffPostfix);
		
		for (int i = 0; i < data["atlas"].Count; i++) {
			createAtlasRegion (page, data ["atlas"] [i], false);
			createAtlasRegion (cutoffPage, data ["atlas"] [i], true);
		}
	}
	
	private AtlasPage createAtlasPage(string name) {
		// JSON files that share an image name reuse one page.
		if (pages.ContainsKey (name)) {
			return pages [name];
		}
	
		AtlasPage page = new AtlasPage ();
		page.name = name;
		page.format = Format.RGBA8888;
		page.minFilter = TextureFilter.Nearest;
		page.magFilter = TextureFilter.Nearest;
		page.uWrap = TextureWrap.ClampToEdge;
		page.vWrap = TextureWrap.ClampToEdge;
		page.rendererObject = Resources.Load<Material>(defaultTextureResourcePath + name);
		// The UV math in createAtlasRegion divides by these sizes, which come from the material's
		// main texture.
		page.width = (page.rendererObject as Material).mainTexture.width;
		page.height = (page.rendererObject as Material).mainTexture.height;
		pages.Add (name, page);
		
		return page;
	}
	
	private AtlasRegion createAtlasRegion(AtlasPage page, JsonData json, bool isCreatingCutoff) {
		string name = JsonToValue.String (json, "name", string.Empty);
		
		if (isCreatingCutoff) {
			name += PeopleAtlasManager.cutoffPostfix; 
		}
		
		// A name that appears again in a later JSON keeps its first region and is counted only
		// once.
		if (regions.ContainsKey (name)) {
			return regions [name];
		}
		
		// Only normal regions are counted, so the cutoff copy does not count a part twice.
		if (!isCreatingCutoff) {
			countPart (name); 
		}
		
		AtlasRegion atlasRegion = new AtlasRegion ();
		atlasRegion.page = page;
		atlasRegion.name = name;
		atlasRegion.x = JsonToValue.Int (json ["frame"], "x", -1);
		atlasRegion.y = JsonToValue.Int (json ["frame"], "y", -1);
		atlasRegion.width = JsonToValue.Int (json ["frame"], "w", -1);
		atlasRegion.height = JsonToValue.Int (json ["frame"], "h", -1);
		atlasRegion.offsetX = JsonToValue.Float (json ["offset"], "x", -1.0f);
		atlasRegion.offsetY = JsonToValue.Float (json ["offset"], "y", -1.0f);
		atlasRegion.originalWidth = JsonToValue.Int (json ["originalSize"], "w", -1);
		atlasRegion.originalHeight = JsonToValue.Int (json ["originalSize"], "h", -1);
		atlasRegion.index = -1;
		atlasRegion.rotate = JsonToValue.Bool (json, "rotate", false);
		// UVs are normalised with v flipped, because atlas y grows downward: x=64 on a 256-wide
		// page gives u=0.25, and y=32 on a 256-high page gives v=0.875.
		atlasRegion.u = (float)atlasRegion.x / (float)atlasRegion.page.width;
		atlasRegion.v = 1 - (float)atlasRegion.y / (float)atlasRegion.page.height;
		// A rotated region is stored with width and height swapped in the page, so the far corner
		// adds height to x and width to y.
		if (atlasRegion.rotate) {
			atlasRegion.u2 = (float)(atlasRegion.x + atlasRegion.height) / (float)atlasRegion.page.width;
			atlasRegion.v2 = 1 - (float)(atlasRegion.y + atlasRegion.width) / (float)atlasRegion.page.height;
		} else {
			atlasRegion.u2 = (float)(atlasRegion.x + atlasRegion.width) / (float)atlasRegion.page.width;
			atlasRegion.v2 = 1 - (float)(atlasRegion.y + atlasRegion.height) / (float)atlasRegion.page.height;
		}
		regions.Add (name, atlasRegion);
		
		return atlasRegion;
	}
	
	private void countPart(string name) {
		foreach(string part in parts.Keys) {
			// Stops at the first key that prefixes the name; names matching no key are not
			// counted.
			if(name.StartsWith(part)) {
				parts[part]++;
				break;
			}
		}
	}
	
	public PeopleAvatarInfoObject createRandomAvatar(int gender) {
		// Any gender other than 1 is treated as 2, the female prefix.
		gender = (gender == 1) ? 1 : 2;
		
		string gendering = (gender == 1 ? "male_" : "female_");
		// Males get a colour set from 0 to 7, stored as hundreds: colour 3 with hair style 2 gives
		// hair id 302. Females always get 0.
		int colorSetOffset = (gender == 1 ? Random.Range (0, colorSetCount) : 0) * 100;
		
		return new PeopleAvatarInfoObject (
			pickRandomRegion("hat"),
			pickRandomRegion(gendering + "hair") + colorSetOffset,
			pickRandomRegion(gendering + "head") + (gender == 1 ? colorSetOffset : 0),
			pickRandomRegion(gendering + "body")
		);
	}
	
	private int pickRandomRegion(string name) {
		// A part with no regions gives id 0, which regionName maps to "none".
		if (parts [name] == 0) {
			return 0;
		}
		
		// Ids are 1-based: a count of 3 gives 1, 2 or 3.
		return Random.Range (0, parts [name]) + 1;
	}
	
	/*
	 * Replace default skin's region attachment  by avatar's. 
	 */
	public void prepareAvatarSkin(SkeletonAnimation sAnim, int gender, PeopleAvatarInfoObject avatar, int country) {
		addAvatarSkin (sAnim, gender, avatar, country, false);
		
		// The cutoff skin is built only for skeletons that have a male_arm_left slot.
		if(sAnim.skeleton.Data.FindSlotIndex("male_arm_left") != -1) {
			addAvatarSkin (sAnim, gender, avatar, country, true);
		}
	}
	 
	private void addAvatarSkin(
		SkeletonAnimation sAnim, 
		int gender, 
		PeopleAvatarInfoObject avatar, 
		int country,
		bool isCutoff
	) {
		string skinName = isCutoff ? "cutoff" : "avatar";
		Skin defaultSkin = sAnim.skeleton.Data.DefaultSkin;
		// The new skin holds only the replaced attachments built below.
		Skin avatarSkin = new Skin (skinName);
		
		// body, leg
		string[] slotNames = new string[]{"male_hat", "male_body", "male_hair", "male_head", "male_leg_left", "male_leg_right"};
		
		foreach(string slotName in slotNames) {
			int slotIndex = sAnim.skeleton.Data.FindSlotIndex (slotName);
			AtlasRegion regionSelector = getAlternateRegion (slotName, gender, avatar, isCutoff);
			
			// A slot missing from the skeleton, or a part without a matching region, is left out
			// of the avatar skin.
			if (slotIndex != -1 && regionSelector != null) { 
				RegionAttachment newAttachment = defaultSkin.GetAttachment(slotIndex, slotName) as RegionAttachment;
				RegionAttachment replacedAttachment = replaceAttachmentWithRegion (newAttachment, regionSelector);
				avatarSkin.AddAttachment (slotIndex, slotName, replacedAttachment);
			}
		}
		
		// Skeletons without male_arm_left are treated as right-armed: their left arm uses the
		// battle_arm_left slot and variant digit 2.
		bool isRightArmedAnimation = sAnim.skeleton.Data.FindSlotIndex ("male_arm_left") == -1;
		
		// right arm
		string rightArmSlotName = "arm_" + gender.ToString() + "1" + country.ToString() + "_right";
		string leftArmSlotName = "arm_" + gender.ToString() + (isRightArmedAnimation ? "2" : "1") + country.ToString() + "_left";
		string rightArmName = "male_arm_right";
		int rightArmSlotIndex = sAnim.skeleton.Data.FindSlotIndex (rightArmName);
		AtlasRegion rightArmRegionSelector = regions [rightArmSlotName + (isCutoff ? PeopleAtlasManager.cutoffPostfix : string.Empty)];
		RegionAttachment rightArmNewAttachment = defaultSkin.GetAttachment (rightArmSlotIndex, rightArmName) as RegionAttachment;
		RegionAttachment rightArmReplacedAttachment = replaceAttachmentWithRegion (rightArmNewAttachment, rightArmRegionSelector);
		avatarSkin.AddAttachment (rightArmSlotIndex, rightArmName, rightArmReplacedAttachment);
		
		// left arm
		string leftArmName = isRightArmedAnimation ? "battle_arm_left" : "male_arm_left";
		int leftArmSlotIndex = sAnim.skeleton.Data.FindSlotIndex (leftArmName);
		AtlasRegion leftArmRegionSelector = regions [leftArmSlotName + (isCutoff ? PeopleAtlasManager.cutoffPostfix : string.Empty)];
		RegionAttachment leftArmNewAttachment = defaultSkin.GetAttachment (leftArmSlotIndex, leftArmName) as RegionAttachment;
		RegionAttachment leftArmReplacedAttachment = replaceAttachmentWithRegion (leftArmNewAttachment, leftArmRegionSelector);
		avatarSkin.AddAttachment (leftArmSlotIndex, leftArmName, leftArmReplacedAttachment);
	
		if (isCutoff) {
			sAnim.transform.GetComponent<People>().addCutoffSkin (avatarSkin);
		} else {
			sAnim.transform.GetComponent<People>().addAvatarSkin (avatarSkin);
		}
	}

	private RegionAttachment replaceAttachmentWithRegion(RegionAttachment oldAttachment, AtlasRegion region) {
		// Size, offsets and UVs come from the atlas region. Placement, scale, rotation and size
		// come from the default attachment, and the offsets are then recomputed from both.
		RegionAttachment newAttachment = new RegionAttachment(oldAttachment.Name);
		newAttachment.RendererObject = region;
		newAttachment.SetUVs(region.u, region.v, region.u2, region.v2, region.rotate);
		newAttachment.RegionOffsetX = region.offsetX;
		newAttachment.RegionOffsetY = region.offsetY;
		newAttachment.RegionWidth = region.width;
		newAttachment.RegionHeight = region.height;
		newAttachment.RegionOriginalWidth = region.originalWidth;
		newAttachment.RegionOriginalHeight = region.originalHeight;
		
		newAttachment.X = oldAttachment.X;
		newAttachment.Y = oldAttachment.Y;
		newAttachment.ScaleX = oldAttachment.ScaleX;
		newAttachment.ScaleY = oldAttachment.ScaleY;
		newAttachment.Rotation = oldAttachment.Rotation;
		newAttachment.Width = oldAttachment.Width;
		newAttachment.Height = oldAttachment.Height;
		newAttachment.UpdateOffset();
		
		return newAttachment;
	}
	
	private AtlasRegion getAlternateRegion(string name, int gender, PeopleAvatarInfoObject avatar, bool isCutoff) {
		string regionName = string.Empty;
		
		// Skeleton slot names all carry the male_ prefix; they are mapped here to gender-specific
		// region names.
		if (name == "male_hat") {
			regionName = this.regionName ("hat", avatar.hat);
		} else if (name == "male_hair") {
			regionName = this.regionName (gender, "hair", avatar.hair);
		} else if (name == "male_head") {
			regionName = this.regionName (gender, "head", avatar.head);
		} else if (name == "male_body") {
			regionName = this.regionName (gender, "body", avatar.body);
		} else if (name == "male_leg_left") {
			// Legs use the gender number as their id: gender 2 gives "leg_002_left".
			regionName = this.regionName ("leg", gender) + "_left";
		} else if (name == "male_leg_right") {
			regionName = this.regionName ("leg", gender) + "_right";
		}

		if (isCutoff) {
			regionName += PeopleAtlasManager.cutoffPostfix;
		}

		if (regions.ContainsKey (regionName)) {
			return regions [regionName];
		}
	  
		return null;
	}
	
	private string regionName(string prefix, int id) {
		// Ids are zero-padded to three digits, so hat 5 gives "hat_005".
		if (id <= 0) {
			return "none";
		}
		
		return prefix + "_" + id.ToString ("000");
	}
	
	private string regionName (int gender, string prefix, int id) {
		if (id <= 0) {
			return "none";
		}
		
		// Gender 1 with hair 302 gives "male_hair_302".
		return (gender == 1 ? "male_" : "female_") + prefix + "_" + id.ToString ("000");
	}
}
