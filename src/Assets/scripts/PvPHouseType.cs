// House types the battle camera looks for (House.type): the middle house is where the opening shot starts.
public enum PvPHouseType
{
	middleHouse = 1,
}
