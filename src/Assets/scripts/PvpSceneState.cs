// The isPvP modes that DummyPVPManager starts the battle scene with: a plain attack and a replay.
public enum PvpSceneState
{
	DUMMY_PVP_MODE1 = 1,
	TRY_DINO_REPLAY = 5,
}
