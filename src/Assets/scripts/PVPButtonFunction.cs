// A battle button as recorded in ButtonSaveInfo.buttonType; the numbers PVPGameManager.skillItemUseInt plays back.
public enum PVPButtonFunction
{
	Soldier01 = 1,
	Soldier02 = 2,
	Skill = 3,
	Retreat = 4,
}
