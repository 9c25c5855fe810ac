// The tutorial's steps in the order TutorialTutor plays them: the task ids of the tutorial mission group
// (MissionCenter.getTutorialStage; task 1013 is the reward task that ends the tutorial).
public enum TutorialSequence
{
	Naming = 1001,
	BuildHouse = 1002,
	SpeedupBuilding = 1003,
	MoveInVillager = 1004,
	EditHouse = 1005,
	UpgradeHouse = 1006,
	MoveInDino = 1007,
	LevelingDino = 1008,
	CraftRune = 1009,
	EquipRune = 1010,
	PvEcombat = 1011,
	PurchaseGacha = 1012,
}
