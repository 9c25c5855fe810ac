// Where an ability icon dragged on HouseEditPage comes from (startDragging's "from"): the ability slots are 0..4.
public static class HouseItemIcon
{
	// a villager's ability, not a slot: dropping it elsewhere empties no slot
	public const int abilityItem = 5;
}
