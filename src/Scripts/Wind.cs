using UnityEngine;
using System.Collections.Generic;

// The village's wind, on its weather controller: scrolling the camera blows the registered bodies (flags) sideways.
public class Wind : MonoBehaviour
{
	private List<Rigidbody2D> targets = new List<Rigidbody2D>();

	public void registerWindTarget(Rigidbody2D target)
	{
		if (target != null && !targets.Contains(target))
			targets.Add(target);
	}

	public void apply(float force)
	{
		targets.RemoveAll(x => x == null);
		foreach (Rigidbody2D target in targets)
			target.velocity += new Vector2(force, 0f);
	}
}
