/*
 * Hides the object's HP bar at start and advances its skeleton animation each frame.
 */
using UnityEngine;

public class DinoLevelingTributeDino : MonoBehaviour
{
	SkeletonFixedAnimation sAnim;

	void Start()
	{
		sAnim = GetComponent<SkeletonFixedAnimation>();
		transform.Find("HPBar").GetComponent<HealthBar>().hide();
	}
	void Update()
	{
		sAnim.Update(Time.deltaTime);
	}
}
