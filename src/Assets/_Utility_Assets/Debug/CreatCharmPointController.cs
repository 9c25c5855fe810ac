using UnityEngine;
using System.Collections.Generic;

// Throws out of a hit house (or the broken gate) the charm points (PVPCharmButton: points to summon soldiers) and the
// angry points (PVPAngryPointButton: the dino's anger) for the player to tap. items: those still lying around.
public class CreatCharmPointController : MonoBehaviour
{
	public Transform charmPoint;
	public Transform angryPoint;
	public Vector2 eruptSpeed = new Vector2(1.5f, 4f);
	public float eruptSpread = 0.6f;
	public int disappearTime = 4;			// seconds a landed point lies before it fades (0: it stays)
	public int oneAngryPointGetPoint = 2;	// the anger one angry point gives
	public List<Transform> items = new List<Transform>();

	private float eruptDirection = 0;		// -1 to the left, 1 to the right, 0 straight up

	public void setEruptDirction(float direction)
	{
		eruptDirection = direction;
	}

	public void eruptCharmPoint(int number)
	{
		for (int i = 0; i < number; i++)
		{
			Transform item = createItem(charmPoint, i, number);
			setItem(item, item.GetComponent<PVPCharmButton>());
		}
	}

	public void eruptAngeryPoint(int number)
	{
		for (int i = 0; i < number; i++)
		{
			Transform item = createItem(angryPoint, i, number);
			PVPAngryPointButton button = item.GetComponent<PVPAngryPointButton>();
			button.pointNumber = oneAngryPointGetPoint;
			setItem(item, button);
		}
	}

	private Transform createItem(Transform prefab, int index, int number)
	{
		Transform item = Instantiate(prefab, transform.position, Quaternion.identity) as Transform;
		float spread = (index - (number - 1) / 2f) * eruptSpread;
		item.GetComponent<Rigidbody2D>().velocity = new Vector2(eruptDirection * eruptSpeed.x + spread, eruptSpeed.y);
		return item;
	}

	private void setItem(Transform item, PVPCharmButton button)
	{
		button.disappearTime = disappearTime;
		button.destroyDelegate = itemDestroyed;
		items.Add(item);
	}

	private void itemDestroyed(GameObject item)
	{
		items.Remove(item.transform);
	}
}
