// One press of a battle button (PVPButtonFunction) at a game-play frame: what SaveGamePlay records for a replay.
public class ButtonSaveInfo
{
	public int buttonType;
	public int buttonPressTime;

	public ButtonSaveInfo(int buttonType, int buttonPressTime)
	{
		this.buttonType = buttonType;
		this.buttonPressTime = buttonPressTime;
	}
}
