// The effects and sounds that the screens share: an effect runs over frames and ends by calling its delegate; the
// options' sound switches silence the effects and the music.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test builds its objects inside a GameHarness, whose disposal resets the engine, so
	/// nothing carries over between the tests.
	/// </summary>
	public class EffectTests
	{
		[Fact]
		public void shakeEndsInPlaceAndCallsItsDelegate()
		{
			using (new GameHarness())
			{
				GameObject icon = new GameObject("HouseMiniMapIcon");
				icon.transform.position = new Vector3(5f, 1f, 0f);
				GameObject ended = null;
				// The delegate receives the shaken GameObject, and capturing it in `ended` checks
				// both that it ran and which object it was given.
				icon.AddComponent<ShakeEffect>().begin(0.5f, go => ended = go);
				EngineLoop.Frame();
				// One frame in, the icon must already have left (5, 1, 0).
				Assert.True(icon.transform.position != new Vector3(5f, 1f, 0f));
				// A 0.5 s shake gets at most 30 frames to end, and RunUntil returns false if the
				// delegate has not run by then.
				Assert.True(EngineLoop.RunUntil(() => ended != null, 30));
				Assert.Same(icon, ended);
				Assert.True(icon.transform.position == new Vector3(5f, 1f, 0f));
				// The component is checked as gone only after one more frame.
				EngineLoop.Frame();
				Assert.True(icon.GetComponent<ShakeEffect>() == null);
			}
		}

		[Fact]
		public void soundSwitchedOffPlaysNothing()
		{
			using (new GameHarness())
			{
				DatabaseManager dbManager = new GameObject("Database").AddComponent<DatabaseManager>();
				// With sfx off, play adds no AudioSource to the object, and once sfx is on the
				// same call leaves a playing one.
				dbManager.gameSettings.sfx = false;
				GameObject hut = new GameObject("Hut");
				SFXspeaker.play(hut, "SE_Fuse", 0.5f);
				Assert.True(hut.GetComponent<AudioSource>() == null);
				dbManager.gameSettings.sfx = true;
				SFXspeaker.play(hut, "SE_Fuse", 0.5f);
				Assert.True(hut.GetComponent<AudioSource>().isPlaying);

				BGMspeaker bgm = new GameObject("CameraPivot").AddComponent<BGMspeaker>();
				bgm.initialize();
				bgm.play("bg_main_v1.0", BGMspeaker.BGMplayMode.repeatOne);
				AudioSource music = bgm.GetComponent<AudioSource>();
				// A frame runs after each bgm switch before the music's state is checked.
				EngineLoop.Frame();
				Assert.True(music.isPlaying);
				dbManager.gameSettings.bgm = false;
				EngineLoop.Frame();
				Assert.False(music.isPlaying);
				dbManager.gameSettings.bgm = true;
				EngineLoop.Frame();
				Assert.True(music.isPlaying);
			}
		}
	}
}
