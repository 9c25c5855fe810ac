/*
 * Owns AudioSources and plays effects in one of two ways. Keyed playback reuses one AudioSource
 * per clip name, stored in sourcePoolTable on this GameObject, so replaying a key restarts that
 * source. Capped playback (max other than -1) creates a child object per sound and stops adding
 * new ones while audiosMax are alive; Update destroys the finished ones. OnDestroy reports removal
 * to SFXspeaker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SFXSource : MonoBehaviour
{
	private void Update()
	{
		// Cleanup runs only after a capped play has set audiosMax.
		if (this.audiosMax > -1)
		{
			for (int i = 0; i < this.sfxPlayingList.Count; i++)
			{
				AudioSource audioSource = this.sfxPlayingList[i];
				if (!audioSource.isPlaying)
				{
					audioSource.clip = null;
					audioSource.loop = false;
					this.sfxPlayingList.Remove(audioSource);
					UnityEngine.Object.Destroy(audioSource.gameObject);
					// Steps back one index because Remove shifted the next source into this slot.
					i--;
				}
			}
		}
	}

	private void OnDestroy()
	{
		SFXspeaker.remove(this);
	}

	public void play(string key)
	{
		this.play(key, 0.5f);
	}

	public void play(string key, float volumn)
	{
		AudioSource audioSource = this.getAudioSource(key);
		audioSource.volume = volumn;
		audioSource.Play();
	}

	public void play(AudioClip chilp, float volumn)
	{
		AudioSource audioSource = this.getAudioSource(chilp);
		audioSource.volume = volumn;
		audioSource.Play();
	}

	public void play(AudioClip chilp, float volumn, int max)
	{
		if (max == -1)
		{
			this.play(chilp, volumn);
		}
		this.audiosMax = max;
		// With max 3 and three sounds still playing, a fourth call is dropped rather than queued.
		if (this.sfxPlayingList.Count < this.audiosMax)
		{
			this.createSource(chilp, volumn);
		}
	}

	public void stop(string key)
	{
		this.getAudioSource(key).Stop();
	}

	public void onStopAll()
	{
		foreach (object obj in this.sourcePoolTable)
		{
			AudioSource audioSource = (AudioSource)((DictionaryEntry)obj).Value;
			if (audioSource.isPlaying)
			{
				audioSource.Stop();
			}
		}
	}

	private AudioSource getAudioSource(string key)
	{
		AudioSource audioSource;
		// The first request for a key loads "Audio/SFX/<key>" from Resources and caches the
		// source, so later calls return the same instance.
		if (this.sourcePoolTable.ContainsKey(key))
		{
			audioSource = (this.sourcePoolTable[key] as AudioSource);
		}
		else
		{
			audioSource = base.gameObject.AddComponent<AudioSource>();
			audioSource.clip = (Resources.Load("Audio/SFX/" + key) as AudioClip);
			// Mostly 3D sound with maxDistance 1 unit; the other source builders use the same
			// settings.
			audioSource.spatialBlend = 0.9f;
			audioSource.loop = false;
			audioSource.playOnAwake = false;
			audioSource.maxDistance = 1f;
			this.sourcePoolTable.Add(key, audioSource);
		}
		return audioSource;
	}

	private AudioSource getAudioSource(AudioClip chilp)
	{
		AudioSource audioSource;
		// The pool is keyed by clip name, so two clips with the same name share one source.
		if (this.sourcePoolTable.ContainsKey(chilp.name))
		{
			audioSource = (this.sourcePoolTable[chilp.name] as AudioSource);
		}
		else
		{
			audioSource = base.gameObject.AddComponent<AudioSource>();
			audioSource.clip = chilp;
			audioSource.spatialBlend = 0.9f;
			audioSource.loop = false;
			audioSource.playOnAwake = false;
			audioSource.maxDistance = 1f;
			this.sourcePoolTable.Add(chilp.name, audioSource);
		}
		return audioSource;
	}

	private void createSource(AudioClip chilp, float volumn)
	{
		GameObject gameObject = new GameObject("AudioSource");
		gameObject.transform.parent = base.transform;
		AudioSource audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.clip = chilp;
		audioSource.spatialBlend = 0.9f;
		audioSource.loop = false;
		audioSource.playOnAwake = false;
		audioSource.maxDistance = 1f;
		audioSource.volume = volumn;
		this.sfxPlayingList.Add(audioSource);
		audioSource.Play();
	}

	private Hashtable sourcePoolTable = new Hashtable();

	private List<AudioSource> sfxPlayingList = new List<AudioSource>();

	/// <summary>
	/// -1 until a capped play sets it.
	/// </summary>
	private int audiosMax = -1;
}
