// A dino's skill: its abilityID of dino.dat (prefab Ability/Ability_<id>); Splash until a dino is set.
public enum DinoSpecialAttackType
{
	Splash = 0,
	Cleanup_101 = 101,
	Cleanup_102 = 102,
}
