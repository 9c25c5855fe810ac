// The clip index of an effect's SFXPlayer (playSFX).
public enum EFFECTSFXTYPE
{
	hitSFX,
}
