using UnityEngine;

// The treasure chests thrown out of the destroyed totem in PvE: one for each first-time and pass gift of the stage.
public class CreateTreasureController : MonoBehaviour
{
	public Transform treasure;
	public Vector2 eruptSpeed = new Vector2(1f, 4f);
	public int treasureNum = 0;

	public void eruptTreasure()
	{
		for (int i = 0; i < treasureNum; i++)
		{
			Transform chest = Instantiate(treasure, transform.position, Quaternion.identity) as Transform;
			float spread = (i - (treasureNum - 1) / 2f) * eruptSpeed.x;
			chest.GetComponent<Rigidbody2D>().velocity = new Vector2(spread, eruptSpeed.y);
		}
	}
}
