using UnityEngine;

// A Spine skeleton animation that its owner steps by hand with Update(deltaTime) (a battle at its own frame rate,
// a dialog only while shown), so the frame loop does not step it.
public class SkeletonFixedAnimation : SkeletonAnimation
{
	public override void Update()
	{
		// stepped by the owner only
	}
}
