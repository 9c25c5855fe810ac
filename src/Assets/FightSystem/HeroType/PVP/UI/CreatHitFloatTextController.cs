using UnityEngine;

// Shows over a battle actor the numbers of the hits it takes (PVPFloatTextController) and the words of its defences
// (PVPDefanseTextController): Resist, Reduce (with the part it took off) and Dodge.
public class CreatHitFloatTextController : MonoBehaviour
{
	public enum FloatTextType
	{
		SOLDIER_HIT_NORMAL,
		SOLDIER_HIT_ABILITY,
		DINO_HIT_NORMAL,
		DINO_HIT_ABILITY,
		HOUSE_HIT_NORMAL,
		HOUSE_HIT_ABILITY,
	}

	public enum DefenseTextType
	{
		Resist,
		Reduce,
		Dodge,
	}

	public Transform normalFloatText;	// the number of a normal hit
	public Transform abilityFloatText;	// the number of an ability's hit
	public Transform defenseText;		// a defence word
	public Transform defenseFloatText;	// a defence word and its percentage

	public void showFloatText(FloatTextInfo info)
	{
		bool ability = info.type == FloatTextType.SOLDIER_HIT_ABILITY || info.type == FloatTextType.DINO_HIT_ABILITY
			|| info.type == FloatTextType.HOUSE_HIT_ABILITY;
		Transform text = Instantiate(ability ? abilityFloatText : normalFloatText, transform.position, Quaternion.identity) as Transform;
		text.GetComponent<PVPFloatTextController>().init(info);
	}

	public void showDefenseText(DefenseTextType type, float x)
	{
		createDefenseText(defenseText, x).init((int)type, 0);
	}

	public void showDefenseFloatText(DefenseTextType type, int percent, float x)
	{
		createDefenseText(defenseFloatText, x).init((int)type, percent);
	}

	private PVPDefanseTextController createDefenseText(Transform prefab, float x)
	{
		Transform text = Instantiate(prefab, new Vector3(x, transform.position.y, transform.position.z), Quaternion.identity) as Transform;
		return text.GetComponent<PVPDefanseTextController>();
	}
}
