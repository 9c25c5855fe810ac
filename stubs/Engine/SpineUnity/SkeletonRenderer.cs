// Stands in for spine-unity 2.x SkeletonRenderer, SkeletonDataAsset and AtlasAsset. The skeleton art is missing, so
// the data assets are blank and the renderer draws nothing; it only holds the skeleton that the game reads and colours.
using Spine;
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour {
	public SkeletonDataAsset skeletonDataAsset;
	[System.NonSerialized] public Skeleton skeleton;

	// made at once too, so that the skeleton is there even before Awake (an object added while inactive)
	public SkeletonRenderer() {
		initialize();
	}

	// each instance (a copy made by Instantiate too) gets its own skeleton
	public virtual void Awake() {
		initialize();
	}

	protected virtual void initialize() {
		if (skeletonDataAsset == null) skeletonDataAsset = new SkeletonDataAsset();
		skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData());
	}
}

// a ScriptableObject in Unity; here the blank data of the missing skeleton art, shared by the renderers using it
public class SkeletonDataAsset {
	public AtlasAsset[] atlasAssets = { new AtlasAsset() };
	SkeletonData skeletonData;

	public SkeletonData GetSkeletonData() {
		if (skeletonData == null) skeletonData = new SkeletonData();
		return skeletonData;
	}
}

// a ScriptableObject in Unity; here the blank atlas of the missing art
public class AtlasAsset {
	Atlas atlas;

	public Atlas GetAtlas() {
		if (atlas == null) atlas = new Atlas(new System.Collections.Generic.List<AtlasPage>(), new System.Collections.Generic.List<AtlasRegion>());
		return atlas;
	}
}
