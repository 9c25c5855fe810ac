// Stands in for spine-unity 2.x BoneFollower: it keeps its object on a bone of the skeleton, as the skeleton is stepped.
// The skeletons are blank and move only the bones that the game's movers read (Spine.Animation.bone); on any other
// bone the object stays put.
using UnityEngine;

public class BoneFollower : MonoBehaviour {
	public SkeletonRenderer skeletonRenderer;
	public string boneName;
	public bool followZPosition = true, followBoneRotation = true;

	void Start() {
		SkeletonAnimation skeleton = skeletonRenderer as SkeletonAnimation;
		if (skeleton != null) skeleton.followers.Add(this);
	}

	internal void follow(Spine.TrackEntry entry) {
		Vector2? at = entry == null ? null : entry.Animation.bone(boneName, entry.Time);
		if (at != null)
			transform.position = new Vector3(skeletonRenderer.transform.position.x + at.Value.x, skeletonRenderer.transform.position.y + at.Value.y, transform.position.z);
	}
}
