/*
 * Holds what a dino needs to evolve: a star level and a count for each of five relic kinds.
 */
using System;
using LitJson;

[Serializable]
public class DinoEvoluteRequirement
{
	/// <summary>
	/// Indexed by EvoMaterialFormat.MainType cast to int, so those enum values must lie between 0
	/// and 4 for this array of five.
	/// </summary>
	public int[] relics = new int[5];

	public DinoEvoluteRequirement()
	{}

	public DinoEvoluteRequirement(int starLv, int boneRelic, int dragonRelic, int mysteryRelic, int divineRelic, int ancientRelic)
	{
		init(starLv, boneRelic, dragonRelic, mysteryRelic, divineRelic, ancientRelic);
	}

	public DinoEvoluteRequirement(JsonData json)
	{
		init(json.Int("starLv", -1), json.Int("boneRelic", -1), json.Int("dragonRelic", -1), json.Int("mysteryRelic", -1), json.Int("divineRelic", -1),
				json.Int("ancientRelic", -1));
	}

	public int starLv {
		get;
		private set;
	}

	private void init(int starLv, int boneRelic, int dragonRelic, int mysteryRelic, int divineRelic, int ancientRelic)
	{
		this.starLv = starLv;
		// Each JSON relic count lands in its type's slot, and a missing count becomes -1.
		relics[(int) EvoMaterialFormat.MainType.bone] = boneRelic;
		relics[(int) EvoMaterialFormat.MainType.dragon] = dragonRelic;
		relics[(int) EvoMaterialFormat.MainType.mystery] = mysteryRelic;
		relics[(int) EvoMaterialFormat.MainType.divine] = divineRelic;
		relics[(int) EvoMaterialFormat.MainType.ancient] = ancientRelic;
	}
}
