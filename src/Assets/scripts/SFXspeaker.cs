using UnityEngine;
using System.Collections.Generic;

// Plays the sound effects: each object that sounds gets an SFXSource, the clips come from Resources/Audio/SFX.
// Silent while the player has the sound effects switched off (OptionDialog, or AdManager during an ad).
public class SFXspeaker : MonoBehaviour
{
	private const string SFX_PATH = "Audio/SFX/";

	private static List<SFXSource> sources = new List<SFXSource>();

	public static bool isStop
	{
		get
		{
			DatabaseManager dbManager = DatabaseManager.getRuntime();
			return dbManager != null && !dbManager.gameSettings.sfx;
		}
	}

	// a new scene starts quiet: what still sounds from the last one stops
	public void initialize()
	{
		sources.RemoveAll(x => x == null);
		foreach (SFXSource source in sources)
			source.onStopAll();
	}

	void Update()
	{
		if (!isStop)
			return;
		foreach (SFXSource source in sources.ToArray())
		{
			if (source != null)
				source.onStopAll();
		}
	}

	public static void play(GameObject go, string clip)
	{
		play(go, clip, 0.5f);
	}

	public static void play(GameObject go, string clip, float volume)
	{
		if (isStop || go == null || string.IsNullOrEmpty(clip))
			return;
		AudioClip audioClip = Resources.Load<AudioClip>(SFX_PATH + clip);
		if (audioClip == null)
		{
			Debug.LogWarning("SFXspeaker: no clip " + clip);
			return;
		}
		getSource(go).play(audioClip, volume);
	}

	// max: how many of the clip may sound at once on the object, -1 for one shared source
	public static void play(GameObject go, AudioClip clip, float volume, int max)
	{
		if (isStop || go == null || clip == null)
			return;
		getSource(go).play(clip, volume, max);
	}

	public static void remove(SFXSource source)
	{
		sources.Remove(source);
	}

	private static SFXSource getSource(GameObject go)
	{
		SFXSource source = go.GetComponent<SFXSource>();
		if (source == null)
			source = go.AddComponent<SFXSource>();
		if (!sources.Contains(source))
			sources.Add(source);
		return source;
	}
}
