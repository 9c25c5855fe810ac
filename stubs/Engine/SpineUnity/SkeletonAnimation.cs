// Stands in for spine-unity 2.x SkeletonAnimation: a SkeletonRenderer with an AnimationState stepped each frame.
using UnityEngine;

public class SkeletonAnimation : SkeletonRenderer {
	public float timeScale = 1;
	[System.NonSerialized] public Spine.AnimationState state;

	protected override void initialize() {
		base.initialize();
		state = new Spine.AnimationState(skeleton.data);
	}

	// the frame's step; a subclass that steps by hand overrides it
	public virtual void Update() {
		Update(Time.deltaTime);
	}

	public virtual void Update(float deltaTime) {
		state.Update(deltaTime * timeScale);
	}
}
