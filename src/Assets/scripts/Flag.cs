/*
 * Builds a house's hanging flag as a chain: a country piece, one mid piece per five house levels,
 * and a tail, linked by hinge joints. updateFlags does nothing when country, level and address
 * match the last call; otherwise it grows or shrinks the chain, relinks it and sets the sprites
 * from one shared sprite sheet that is loaded on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flag : MonoBehaviour 
{
	private static SpriteSheet flags = null;

	public Transform emblem;
	public Transform hanger;
	public Transform tail;
	public TextMesh addressPlate;

	public float flagHeight = 0.18f;

	public List<Transform> pieces = new List<Transform>();

	private int prvCountry = -1;
	private int prvLevel = -1;
	private int prvAddress = -1;

	public void updateFlags(int country, int houseLevel, int address)
	{
		if (country == prvCountry && houseLevel == prvLevel && address == prvAddress)
		{
			return;
		}
		prvCountry = country;
		prvLevel = houseLevel;
		prvAddress = address;

		addressPlate.text = address.ToString("0");
 
		// Country piece plus mid pieces: levels 1–5 give 2, 6–10 give 3; e.g. level 7 gives 6/5 +
		// 2 = 3.
		int targetNumber = (houseLevel-1) / 5 + 2;
		Transform t;
		int i;
		if (pieces.Count < targetNumber)
		{
			Transform prefab = pieces[pieces.Count-1];
			// The tail is detached first so that cloning the last piece, which holds the tail as a
			// child, does not copy it.
			tail.parent = null;
			for (i=pieces.Count; i<targetNumber; ++i)
			{
				t = Instantiate(prefab) as Transform;
				pieces.Add(t);
			}
		}
		else if (pieces.Count > targetNumber)
		{
			for (i=pieces.Count-1; i>=targetNumber; --i)
			{
				t = pieces[i];
				pieces.Remove(t);
				Destroy(t.gameObject);
			}
		}

		for (i=1; i<pieces.Count; ++i)
		{
			lineUp(pieces[i-1], pieces[i]);
		}
		lineUp(pieces[i-1], tail);

		emblem.GetComponent<SpriteRenderer>().sprite = getFlag("flag_emblem_"+country);

		pieces[0].GetComponent<SpriteRenderer>().sprite = getFlag("flag_country_"+country);

		for (i=1; i<pieces.Count; ++i)
		{
			// Each mid piece shows up to five levels, so level 7 gives "flag_mid_5" and then
			// "flag_mid_2".
			int mid = houseLevel>5 ? 5 : houseLevel;
			houseLevel -= 5;
			pieces[i].GetComponent<SpriteRenderer>().sprite = getFlag("flag_mid_"+mid+"_"+country);
		}

		tail.GetComponent<SpriteRenderer>().sprite = getFlag("flag_tail_"+country);
	}

	/// <summary>
	/// Hangs the child one flagHeight below its parent and hinges its top to the parent's
	/// rigidbody.
	/// </summary>
	private void lineUp(Transform parent, Transform child)
	{
		child.parent = parent;
		child.localPosition = Vector3.down * flagHeight;
		child.GetComponent<HingeJoint>().connectedBody = parent.GetComponent<Rigidbody>();
		child.GetComponent<HingeJoint>().anchor = Vector3.up * flagHeight;
	}

	private static Sprite getFlag(string name)
	{
		if (flags == null)
		{
			flags = new SpriteSheet("Houses/Flags/Textures/Flags");
		}
		return flags.get(name);
	}
}
