// Stands in for spine-csharp 2.x AnimationState and TrackEntry: tracks of playing animations with their queues,
// advanced by Update(delta), raising the animations' keyed Events, Start, End and Complete as the runtime does.
using System.Collections.Generic;
using System.Text;

namespace Spine {
	public class AnimationState {
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		public event StartEndDelegate Start;
		public event StartEndDelegate End;
		public event EventDelegate Event;
		public event CompleteDelegate Complete;

		SkeletonData data;
		List<TrackEntry> tracks = new List<TrackEntry>();

		public AnimationState(SkeletonData data) {
			this.data = data;
		}

		public float TimeScale { get; set; } = 1;

		public TrackEntry GetCurrent(int trackIndex) {
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		// plays the animation at once on the track, dropping what was queued there
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
			TrackEntry current = GetCurrent(trackIndex);
			if (current != null) current.next = null;
			TrackEntry entry = new TrackEntry(data.FindAnimation(animationName), loop);
			setCurrent(trackIndex, entry);
			return entry;
		}

		// queues the animation after the last one of the track; a delay <= 0 counts from the end of that one
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay = 0) {
			TrackEntry entry = new TrackEntry(data.FindAnimation(animationName), loop);
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null) {
				setCurrent(trackIndex, entry);
				return entry;
			}
			while (last.next != null) last = last.next;
			last.next = entry;
			entry.delay = delay <= 0 ? delay + last.endTime : delay;
			return entry;
		}

		public void ClearTrack(int trackIndex) {
			TrackEntry current = GetCurrent(trackIndex);
			if (current == null) return;
			ended(current, trackIndex);
			// a handler may have set a new animation on the track: that one stays
			if (tracks[trackIndex] == current) tracks[trackIndex] = null;
		}

		public void Update(float delta) {
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++) {
				TrackEntry current = tracks[i];
				if (current == null) continue;
				float last = current.time, end = current.endTime;
				current.time += delta;
				keyed(current, i, last);
				if (tracks[i] != current) continue;
				bool completed = current.loop ? (int)(last / end) < (int)(current.time / end) : last < end && current.time >= end;
				if (completed && Complete != null) Complete(this, i, (int)(current.time / end));
				if (tracks[i] != current) continue;
				TrackEntry next = current.next;
				if (next != null) {
					next.time = last - next.delay;
					if (next.time >= 0) setCurrent(i, next);
				} else if (!current.loop && last >= end) {
					// a one-shot that has been shown to its end leaves the track
					ClearTrack(i);
				}
			}
		}

		// track 0, 1, ... current animation names, as the runtime prints them
		public override string ToString() {
			StringBuilder names = new StringBuilder();
			foreach (TrackEntry entry in tracks) {
				if (entry == null) continue;
				if (names.Length > 0) names.Append(", ");
				names.Append(entry.ToString());
			}
			return names.Length == 0 ? "<none>" : names.ToString();
		}

		// the entry's events whose key was passed since `last` (each loop's), before its Complete, as the runtime applies them
		void keyed(TrackEntry entry, int index, float last) {
			float end = entry.endTime, key = end / 2;
			int passed = entry.loop ? passes(entry.time, key, end) - passes(last, key, end) : last < key && entry.time >= key ? 1 : 0;
			for (int n = 0; n < passed; n++)
				foreach (Event e in entry.animation.events)
					if (Event != null && tracks[index] == entry) Event(this, index, e);
		}

		static int passes(float time, float key, float end) {
			return time < key ? 0 : (int)((time - key) / end) + 1;
		}

		void setCurrent(int index, TrackEntry entry) {
			while (tracks.Count <= index) tracks.Add(null);
			if (tracks[index] != null) ended(tracks[index], index);
			tracks[index] = entry;
			if (Start != null) Start(this, index);
		}

		// End is raised once per entry, while it is still the track's current one
		void ended(TrackEntry entry, int index) {
			if (entry.ended) return;
			entry.ended = true;
			if (End != null) End(this, index);
		}
	}

	public class TrackEntry {
		internal Animation Animation { get { return animation; } }
		internal float Time { get { return time; } }

		internal Animation animation;
		internal bool loop, ended;
		internal float time, delay, endTime;
		internal TrackEntry next;

		internal TrackEntry(Animation animation, bool loop) {
			this.animation = animation;
			this.loop = loop;
			endTime = animation.duration;
		}

		public override string ToString() {
			return animation.Name;
		}
	}
}
