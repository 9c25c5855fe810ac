// Sound effects of the battle UI: clip indexes of the SFXPlayer on a battle item (playSFX).
public static class PVPGameSE
{
	public enum PVPSE
	{
		ItemUse,
	}
}
