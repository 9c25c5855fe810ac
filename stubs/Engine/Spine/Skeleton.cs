// Stands in for spine-csharp 2.x SkeletonData, Skeleton, SlotData, Slot, Animation and Event.
// The skeleton art is missing, so every SkeletonData is blank: one empty slot, a default skin whose attachments are
// blank regions, and the animations asked for by name, made on demand, each a fixed short time long, keying halfway
// through the events that the game's handlers look for in an animation of that name (Animation.keyed), and moving
// only the bones that the game's movers read (Animation.bone).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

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
		internal Event[] events;	// keyed halfway through

		public Animation(string name, float duration) {
			this.name = name;
			this.duration = duration;
			events = keyed(name);
		}

		// the events of the missing art, read off the game's handlers of AnimationState.Event (e.ToString(), e.Float,
		// e.Int; none reads e.String), each in the animations that the code plays where that handler listens
		static Event[] keyed(string name) {
			// a blow: PVPDino and Soldier in attack_01..10 (AnimationC_Dino, _Melee, _Launcher), PVPHouse in the egg tower's
			// "attack" (AnimationC_PVPHouse); they deal atk x e.Float / ceil(duration) x duration, the whole blow at 1
			if (name == "attack" || Regex.IsMatch(name, "^attack_(0[1-9]|10)$"))
				return new[] { new Event("attack") { Float = 1 } };
			switch (name) {
			case "skill":	// PVPDino: the dino's skill (AnimationC_Dino)
				return new[] { new Event("skill") };
			case "victory":	// the dino's roar (e.Int: its first sound) and a shake of one: PVPDino, DinoLevelingAnimation,
			case "victory_village":	// DinoGrowingAnimation (GachaponAnimation plays them too, listening to none)
				return new[] { new Event("roar"), new Event("shake_1") };
			case "start":	// an effect's first animation (AbilityEffectController): its strike, and a retreat's smoke taking the soldier away (RetreatEffectController)
				return new[] { new Event("attack"), new Event("disappear") };
			case "pvp":	// AnimationC_SummonGem: a falling gem stops (type 1), a result's gem hands on to the next (type 3, "ui")
				return new[] { new Event("explode") };
			case "ui":
				return new[] { new Event("next") };
			case "country_select_01":	// SelectCountryPanel: the fade to white
				return new[] { new Event("white_start") };
			}
			return new Event[0];
		}

		// where a bone stands at a time of the animation, from the skeleton's origin (null: a bone that the art doesn't move
		// for the game's code). MoveController_Dino moves a dino by how far the foot on the ground slides back (its leftFeet
		// and rightFeet follow "foot_l" and "foot_r"): in "walk" each slides back a stride over the animation, the right
		// one half a stride later, at a soldier's pace (2.5 units a second, PVPSoldierCreateManager). PVPHouse tells a
		// house's fall by how far its "building" has sunk (its dust below 0.1, its coins and gems below 0.8): in
		// "collapse" it sinks by 2 units. They rest at 0 otherwise. The Maiasaura carries a newcomer in its "mouth", which
		// AIenterTribe lets fall once it is down on the ground: it is held 2 units up, and in "put_down_NN" comes down to it.
		internal Vector2? bone(string bone, float time) {
			if (bone == "foot_l" || bone == "foot_r") {
				if (name != "walk") return Vector2.zero;
				float phase = time / duration + (bone == "foot_r" ? 0.5f : 0);
				return new Vector2(2.5f * duration * (0.5f - (phase - (float)Math.Floor(phase))), 0);
			}
			if (bone == "building")
				return new Vector2(0, name == "collapse" ? -2f * Math.Min(time / duration, 1) : 0);
			if (bone == "mouth")
				return new Vector2(0, name.StartsWith("put_down_") ? 2f * (1 - Math.Min(time / duration, 1)) : 2f);
			return null;
		}

		public string Name { get { return name; } }
	}

	// a keyed event of an animation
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
