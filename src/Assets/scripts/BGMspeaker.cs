/*
 * initialize finds the database manager and adds an AudioSource if there is none. play stores the
 * clip names and the mode. Update starts the next clip whenever the source falls silent, and stops
 * it while music is switched off. A missing database manager counts as music on.
 */
using UnityEngine;
using System.Collections.Generic;

// The background music, on the camera: a list of clips from Resources/Audio/BGM, played one after another in a random
// order (shuffle) or one clip looped (repeatOne). Silent while the player has the music switched off.
public class BGMspeaker : MonoBehaviour
{
	public enum BGMplayMode
	{
		shuffle,
		repeatOne
	}

	private const string BGM_PATH = "Audio/BGM/";

	private DatabaseManager dbManager;
	private AudioSource source;
	private string[] clips;
	private BGMplayMode mode;
	private List<string> queue = new List<string>();

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		if (source == null)
			source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.spatialBlend = 0f;
		stop();
	}

	public void play(string clip, BGMplayMode mode)
	{
		play(new string[] { clip }, mode);
	}

	public void play(string[] clips, BGMplayMode mode)
	{
		if (source == null)
			initialize();
		source.Stop();
		this.clips = clips;
		this.mode = mode;
		// Clearing the old queue makes a shuffle start a fresh round with the new clips.
		queue.Clear();
		if (isOn())
			next();
	}

	public void stop()
	{
		clips = null;
		if (source != null)
			source.Stop();
	}

	void Update()
	{
		if (clips == null || clips.Length == 0 || source == null)
			return;
		if (!isOn())
		{
			if (source.isPlaying)
				source.Stop();
		}
		else if (!source.isPlaying)
		{
			next();
		}
	}

	private bool isOn()
	{
		return dbManager == null || dbManager.gameSettings.bgm;
	}

	private void next()
	{
		string current;
		if (mode == BGMplayMode.repeatOne)
		{
			current = clips[0];
		}
		else
		{
			if (queue.Count == 0)
			{
				queue.AddRange(clips);
				// This is a Fisher-Yates shuffle, so each clip plays once per round before the
				// queue is refilled and shuffled again.
				for (int i = queue.Count - 1; i > 0; i--)
				{
					int j = Random.Range(0, i + 1);
					string swap = queue[i];
					queue[i] = queue[j];
					queue[j] = swap;
				}
			}
			current = queue[0];
			queue.RemoveAt(0);
		}
		source.clip = Resources.Load<AudioClip>(BGM_PATH + current);
		// In repeatOne only clips[0] plays, and it loops itself, so Update never sees the source
		// stop and never calls next again.
		source.loop = mode == BGMplayMode.repeatOne;
		source.Play();
	}
}
