// Stands in for spine-csharp 2.x SkeletonData, Skeleton, SlotData, Slot, Animation and Event.
// The skeleton art is missing, so every SkeletonData is blank: one empty slot, a default skin whose attachments are
// blank regions, and
// the animations asked for by name, made on demand, each a fixed short time long and without events.
using System.Collections.Generic;

namespace Spine {
	public class SkeletonData {
		// how long each blank animation lasts (seconds)
		public const float blankAnimationDuration = 0.5f;

		public ExposedList<SlotData> slots = new ExposedList<SlotData>();
		public ExposedList<Skin> skins = new ExposedList<Skin>();
		public Skin defaultSkin;
		ExposedList<Animation> animations = new ExposedList<Animation>();

		public SkeletonData() {
			slots.Add(new SlotData("root"));
			defaultSkin = new Skin("default") { blankDefault = true };
			skins.Add(defaultSkin);
		}

		public Skin DefaultSkin { get { return defaultSkin; } }

		// those made so far; art has at least one, so a skeleton that none was asked of yet lists Spine's default one
		public ExposedList<Animation> Animations {
			get {
				if (animations.Count == 0) FindAnimation("animation");
				return animations;
			}
		}

		public int FindSlotIndex(string slotName) {
			for (int i = 0; i < slots.Count; i++)
				if (slots.Items[i].name == slotName) return i;
			return -1;
		}

		// the animation of that name; a blank one is made the first time it is asked for
		public Animation FindAnimation(string animationName) {
			foreach (Animation animation in animations)
				if (animation.Name == animationName) return animation;
			Animation made = new Animation(animationName, blankAnimationDuration);
			animations.Add(made);
			return made;
		}
	}

	public class SlotData {
		public string name;
		// setup pose colour
		public float r = 1, g = 1, b = 1, a = 1;

		public SlotData(string name) {
			this.name = name;
		}
	}

	public class Slot {
		public SlotData data;
		public float r, g, b, a;

		public Slot(SlotData data) {
			this.data = data;
			SetToSetupPose();
		}

		public void SetToSetupPose() {
			r = data.r;
			g = data.g;
			b = data.b;
			a = data.a;
		}
	}

	public class Skeleton {
		public SkeletonData data;
		public ExposedList<Slot> slots = new ExposedList<Slot>();
		public Skin skin;
		public float r = 1, g = 1, b = 1, a = 1;

		public Skeleton(SkeletonData data) {
			this.data = data;
			foreach (SlotData slotData in data.slots) slots.Add(new Slot(slotData));
		}

		public SkeletonData Data { get { return data; } }
		public float R { get { return r; } set { r = value; } }
		public float G { get { return g; } set { g = value; } }
		public float B { get { return b; } set { b = value; } }
		public float A { get { return a; } set { a = value; } }

		public int FindSlotIndex(string slotName) {
			for (int i = 0; i < slots.Count; i++)
				if (slots.Items[i].data.name == slotName) return i;
			return -1;
		}

		// blank slots have no setup attachment to look up in the new skin, so the skin is only kept
		public void SetSkin(Skin newSkin) {
			skin = newSkin;
		}

		public void SetSlotsToSetupPose() {
			foreach (Slot slot in slots) slot.SetToSetupPose();
		}
	}

	public class Animation {
		public float duration;
		string name;

		public Animation(string name, float duration) {
			this.name = name;
			this.duration = duration;
		}

		public string Name { get { return name; } }
	}

	// a keyed event of an animation; blank animations have none
	public class Event {
		string name;

		public Event(string name) {
			this.name = name;
		}

		public int Int { get; set; }
		public float Float { get; set; }

		public override string ToString() {
			return name;
		}
	}
}
