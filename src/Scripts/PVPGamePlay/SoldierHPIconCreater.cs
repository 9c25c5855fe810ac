/*
 * Keeps one row of soldier HP icons per soldier kind. soldierIDSet loads each kind's sprite,
 * cereatSoldierIcon places a prefab copy at the end of its kind's row, and Update drops destroyed
 * icons so the rows close up.
 */
using UnityEngine;
using System.Collections.Generic;

// The battle UI's rows of soldier HP icons: one row for each of the dino's two soldier kinds, an icon per living soldier.
public class SoldierHPIconCreater : MonoBehaviour
{
	public Transform iconPrefab;
	public Vector2 iconSpace = new Vector2(-0.6f, 0.7f);	// next icon of a row, next row

	/// <summary>
	/// -1 marks a kind the dino lacks, whose sprite is left unloaded.
	/// </summary>
	private int[] soldierIDs = { -1, -1 };
	private Sprite[] soldierIcons = new Sprite[2];
	private List<SoldierHPIcon>[] rows = { new List<SoldierHPIcon>(), new List<SoldierHPIcon>() };

	public void soldierIDSet(int soldierID_01, int soldierID_02)
	{
		soldierIDs[0] = soldierID_01;
		soldierIDs[1] = soldierID_02;
		for (int row = 0; row < soldierIDs.Length; row++)
		{
			if (soldierIDs[row] != -1)
			{
				// The id is padded to three digits, so 7 loads Soldier/Icons/Soldier_007.
				soldierIcons[row] = Resources.Load<Sprite>("Soldier/Icons/Soldier_" + soldierIDs[row].ToString("000"));
			}
		}
	}

	public SoldierHPIcon cereatSoldierIcon(int soldierID, float hp)
	{
		// Any id other than the first kind's goes to row 1, even one never set.
		int row = soldierID == soldierIDs[0] ? 0 : 1;
		Transform t = Instantiate(iconPrefab, transform.position, Quaternion.identity) as Transform;
		t.parent = transform;
		t.name = "SoldierHPIcon_" + soldierID;
		SoldierHPIcon icon = t.GetComponent<SoldierHPIcon>();
		icon.icon.sprite = soldierIcons[row];
		icon.hpBar.initialize(hp);
		icon.hpBar.autoHide = false;
		icon.soldierHp = hp;
		rows[row].Add(icon);
		arrange();
		return icon;
	}

	void Update()
	{
		int before = rows[0].Count + rows[1].Count;
		rows[0].RemoveAll(x => x == null);
		rows[1].RemoveAll(x => x == null);
		// Positions are redone only when an icon vanished, not every frame.
		if (rows[0].Count + rows[1].Count != before)
		{
			arrange();
		}
	}

	private void arrange()
	{
		for (int row = 0; row < rows.Length; row++)
		{
			for (int i = 0; i < rows[row].Count; i++)
			{
				// With the default spacing, icon 2 of row 1 sits at (-1.2, 0.7), so rows run
				// leftward and stack upward.
				rows[row][i].transform.localPosition = new Vector3(i * iconSpace.x, row * iconSpace.y, 0);
			}
		}
	}
}
