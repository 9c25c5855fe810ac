// Stand-in for the game server's dino exchanges (DinoAction group): dino pieces (backpack item 1000 + dino id) to a dino
// at the client's DatabaseManager.dinoPiecesToDinoRate, whole-dino items (2000 + dino id, from gifts) to dinos.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class DinoAction
	{
		public const int dinoPiecesToDinoRate = 20;	// DatabaseManager.dinoPiecesToDinoRate

		/// <summary> A new level-1 dino of static id `staticId` in the member's tribe and dino book. </summary>
		public static JsonObject addNewDino(Member m, int staticId, long now)
		{
			JsonObject dino = new JsonObject
			{
				["id"] = Member.nextId(m.dinos), ["nickname"] = "default", ["staticDataID"] = staticId, ["dinoZooID"] = -1, ["isLocked"] = false, ["exp"] = 0,
				["level"] = 1, ["soulLevel"] = 0, ["hp"] = 1.0, ["startHealingTime"] = now, ["healingSpeed"] = 0.0, ["runeID"] = new JsonArray(),
			};
			m.dinos.Add(dino);
			State.addToBook(m, staticId);
			return dino;
		}

		static JsonObject backpackItem(Member m, int itemId)
		{
			return ((JsonArray)m.tribe["backpack"]).OfType<JsonObject>().FirstOrDefault(x => Call.toLong(x["itemId"]) == itemId);
		}

		// dinoStaticId: dinoPiecesToDinoRate of its pieces become the dino -> data.dino
		[Api("DinoAction/convertBlockDino")]
		static Reply convertBlockDino(Call c)
		{
			Member m = c.member;
			int staticId = c.getInt("dinoStaticId");
			JsonObject pieces = backpackItem(m, 1000 + staticId);
			if (pieces == null || Call.toLong(pieces["amount"], 0) < dinoPiecesToDinoRate) return Reply.fail(ErrorType.checkDataFailed, "not enough pieces of dino " + staticId);
			if (m.dinos.Count >= Call.toLong(m.tribe["dinoLimit"], 0)) return Reply.fail(ErrorType.checkDataFailed, "no dino space");
			if (!c.tables.rows("dino.dat", "id", staticId).Any()) return Reply.fail(ErrorType.checkDataFailed, "no dino " + staticId);
			State.addItem(m.tribe, 1000 + staticId, -dinoPiecesToDinoRate);
			if (Call.toLong(pieces["amount"], 0) <= 0) ((JsonArray)m.tribe["backpack"]).Remove(pieces);
			return Reply.ok(new JsonObject { ["dino"] = addNewDino(m, staticId, c.now).DeepClone() });
		}

		// dinoStaticIds[]: every whole-dino item of these dinos becomes its dinos -> data.dino[]
		[Api("DinoAction/convertDino")]
		static Reply convertDino(Call c)
		{
			Member m = c.member;
			JsonArray made = new JsonArray();
			foreach (int staticId in (c["dinoStaticIds"] as JsonArray ?? new JsonArray()).Select(x => (int)Call.toLong(x)).Distinct())
			{
				JsonObject item = backpackItem(m, 2000 + staticId);
				if (item == null || !c.tables.rows("dino.dat", "id", staticId).Any()) continue;
				for (long n = Call.toLong(item["amount"], 0); n > 0; n--) made.Add(addNewDino(m, staticId, c.now).DeepClone());
				((JsonArray)m.tribe["backpack"]).Remove(item);
			}
			return Reply.ok(new JsonObject { ["dino"] = made });
		}
	}
}
