// What a DamageSender does to its target; DamageController ranks the negative ones (damageTypeRank) and keys the defences by it.
// The ability kinds follow SpecialAttackType (ability ids 1..14); the rest are dino skills, buffs and robbery.
public enum DamageType
{
	Normal,
	Rock,
	Fire,
	ConcussiveShot,
	Freeze,
	Mucus,
	Shock,
	PoisonShot,
	Invincible,
	Barrel,
	Gravel,
	TenArrowsShot,
	Curse,
	CleanUp,
	Violent,
	Robbery,
	RobberyBuff,
	AddAttack,
	AddAttackSpeed,
	Encourage,
	DivertDamageToDino,
}
