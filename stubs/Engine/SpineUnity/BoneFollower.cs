// Stands in for spine-unity 2.x BoneFollower. It would keep its object on a bone of the skeleton; the skeletons here
// are blank and have no bones of those names, so, as spine-unity does for a bone it cannot find, the object stays put.
using UnityEngine;

public class BoneFollower : MonoBehaviour {
	public SkeletonRenderer skeletonRenderer;
	public string boneName;
	public bool followZPosition = true, followBoneRotation = true;
}
