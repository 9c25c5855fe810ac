// Stands in for UnityEngine.AudioSource and Animator: they keep their settings and state and play nothing.
// A source plays its (silent, zero-length) clip from Play until Stop or the clip's end; a looping one until Stop.
// An Animator has no controller (the art is missing): it keeps its parameters and the state last crossfaded to.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		bool playing;
		double startedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float maxDistance { get; set; } = 500f;
		public float spatialBlend { get; set; }

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.now <= startedAt + clip.length); }
		}

		public void Play()
		{
			playing = true;
			startedAt = Time.now;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		int state;

		public float speed { get; set; } = 1f;

		public void SetBool(string name, bool value)
		{
			parameters[StringToHash(name)] = value;
		}

		public void SetTrigger(int id)
		{
			parameters[id] = true;
		}

		public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime)
		{
			state = stateNameHash;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(state);
		}

		// Unity's hash of a state or parameter name: the CRC-32 of its UTF-8 bytes
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int i = 0; i < 8; i++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}
	}

	public struct AnimatorStateInfo
	{
		readonly int m_fullPathHash;

		internal AnimatorStateInfo(int fullPathHash)
		{
			m_fullPathHash = fullPathHash;
		}

		public int fullPathHash
		{
			get { return m_fullPathHash; }
		}
	}
}
