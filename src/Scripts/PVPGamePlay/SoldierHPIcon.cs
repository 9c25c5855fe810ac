using UnityEngine;

// The HP bar of one summoned soldier in the battle UI's soldier row (SoldierHPIconCreater); the Soldier keeps it up.
public class SoldierHPIcon : MonoBehaviour
{
	public HealthBar hpBar;
	public SpriteRenderer icon;

	public float soldierHp
	{
		set
		{
			hpBar.setHP(value);
		}
	}
}
