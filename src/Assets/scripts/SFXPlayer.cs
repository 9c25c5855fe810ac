/*
 * Plays sound effects from an assigned clip list, either a chosen index or a random pick, through
 * SFXspeaker. getSoundPlayGameObject decides which object hosts the sound: a child named after
 * playerType under CameraPivot/AudoListener, created on first use, or this object when that path
 * is missing. stopSFX and stopAll search for AudioSources under that same object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SFXPlayer : MonoBehaviour
{
	public void playSFX(int eventId = 0)
	{
		// A global stop flag on SFXspeaker silences every call.
		if (SFXspeaker.isStop)
		{
			return;
		}
		if (this.randomPlaySFX)
		{
			if (this.clipList.Count == 0)
			{
				return;
			}
			// The integer Range excludes its upper bound, so the index falls in 0..Count-1.
			int index = UnityEngine.Random.Range(0, this.clipList.Count);
			if (index > this.clipList.Count - 1)
			{
				index = this.clipList.Count - 1;
			}
			if (index < 0)
			{
				index = 0;
			}
			this.playAudio(this.clipList[index]);
		}
		else
		{
			// An id past the end falls back to the last clip; a negative or null entry is then
			// logged by checkList and skipped.
			if (eventId >= this.clipList.Count)
			{
				eventId = this.clipList.Count - 1;
			}
			if (this.checkList(eventId))
			{
				this.playAudio(this.clipList[eventId]);
			}
		}
	}

	public void stopSFX(int eventId = 0)
	{
		if (this.checkList(eventId))
		{
			AudioClip clip = this.clipList[eventId];
			foreach (AudioSource source in this.getSoundPlayGameObject(this.playerType).GetComponentsInChildren<AudioSource>())
			{
				if (source.clip == clip)
				{
					source.Stop();
				}
			}
		}
	}

	public void stopAll()
	{
		foreach (AudioSource speakerSource in this.getSoundPlayGameObject(this.playerType).GetComponentsInChildren<AudioSource>())
		{
			// Stops only sources that are playing one of this player's clips, leaving other sounds
			// on the shared object alone.
			if (speakerSource.isPlaying && speakerSource.clip != null && this.clipList.Contains(speakerSource.clip))
			{
				speakerSource.Stop();
			}
		}
	}

	private bool checkList(int eventId)
	{
		if (this.clipList.Count == 0)
		{
			Debug.LogErrorFormat(this, "{0} AudioClip list not set.", new object[]
			{
				base.gameObject.name
			});
			return false;
		}
		if (eventId < 0 || eventId >= this.clipList.Count || this.clipList[eventId] == null)
		{
			Debug.LogErrorFormat(this, "{0} playSFX event id: {1} error", new object[]
			{
				base.gameObject.name,
				eventId
			});
			return false;
		}
		return true;
	}

	private void playAudio(AudioClip clip)
	{
		SFXspeaker.play(this.getSoundPlayGameObject(this.playerType), clip, this.volumn, this.audiosNumberMax);
	}

	private GameObject getSoundPlayGameObject(SFXPlayer.SFXPlayerType type)
	{
		GameObject gameObject = GameObject.Find("CameraPivot/AudoListener");
		GameObject result = null;
		if (gameObject != null)
		{
			Transform transform = gameObject.transform.FindChild(type.ToString());
			if (transform == null)
			{
				result = new GameObject(type.ToString());
				result.transform.parent = gameObject.transform;
				result.transform.localPosition = Vector3.zero;
			}
			else
			{
				result = transform.gameObject;
			}
		}
		else
		{
			result = base.gameObject;
		}
		return result;
	}

	public List<AudioClip> clipList;

	public bool randomPlaySFX;

	public float volumn = 0.2f;

	public SFXPlayer.SFXPlayerType playerType;

	/// <summary>
	/// -1 passes no limit to SFXspeaker; a positive value caps simultaneous copies.
	/// </summary>
	public int audiosNumberMax = -1;

	public enum SFXPlayerType
	{
		DEFAULT,
		SOLDIER_RETREAT,
		ROCK_EXPLODE,
		MAN_HIT,
		GFIRE_COLLECT
	}
}
