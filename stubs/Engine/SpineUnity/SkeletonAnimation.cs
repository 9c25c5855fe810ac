// Stands in for spine-unity 2.x SkeletonAnimation: a SkeletonRenderer with an AnimationState stepped each frame, which
// starts playing the animation that its prefab names (AnimationName, loop) and keeps its BoneFollowers on their bones.
using UnityEngine;

public class SkeletonAnimation : SkeletonRenderer {
	public float timeScale = 1;
	public string AnimationName;
	public bool loop;
	[System.NonSerialized] public Spine.AnimationState state;
	[System.NonSerialized] internal System.Collections.Generic.List<BoneFollower> followers = new System.Collections.Generic.List<BoneFollower>();

	protected override void initialize() {
		base.initialize();
		state = new Spine.AnimationState(skeleton.data);
		if (!string.IsNullOrEmpty(AnimationName)) state.SetAnimation(0, AnimationName, loop);
	}

	// the frame's step; a subclass that steps by hand overrides it
	public virtual void Update() {
		Update(Time.deltaTime);
	}

	public virtual void Update(float deltaTime) {
		state.Update(deltaTime * timeScale);
		followers.RemoveAll(f => f == null);
		foreach (BoneFollower f in followers) f.follow(state.GetCurrent(0));
	}
}
