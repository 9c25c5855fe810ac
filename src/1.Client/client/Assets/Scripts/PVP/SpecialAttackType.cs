// A house's attack skill (house.attackSkills): the ability id of ability.dat and the prefab Ability/Ability_0NN.
public enum SpecialAttackType
{
	Rock = 1,
	Fire = 2,
	ConcussiveShot = 3,
	Freeze = 4,
	Mucus = 5,
	Shock = 6,
	ReplyHP = 7,
	PoisonShot = 8,
	Invincible = 9,
	Barrel = 10,
	Gravel = 11,
	TenArrowsShot = 12,
	Curse = 13,
	PoisonFog = 14,
}
