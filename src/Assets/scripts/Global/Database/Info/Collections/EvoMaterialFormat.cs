// The relics that evolving a dino needs (DinoEvoluteRequirement.relics index; backpack item 11 + index)
public static class EvoMaterialFormat
{
	public enum MainType
	{
		bone,
		dragon,
		mystery,
		divine,
		ancient,
	}
}
