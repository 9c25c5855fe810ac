// Stand-in for the game server's PveAction group: the stages of pve.dat (names "ch-st-1", Stage.toStageName) and the
// member's stars in tribe.pveStages (index = stage id - 1; -1 its opening not seen yet, 0 seen, 1.. stars).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class PveAction
	{
		const int stagesInChapter = 5;

		static Reply refuse(string why) { return Reply.fail(ErrorType.checkDataFailed, why); }

		static string stageName(int stageId)
		{
			return (stageId + stagesInChapter - 1) / stagesInChapter + "-" + ((stageId - 1) % stagesInChapter + 1) + "-1";
		}

		static JsonArray stages(Member m) { return (JsonArray)m.tribe["pveStages"]; }

		// pveSet{pveStageId, dinoId}: data.pveId, data.pveStage{firstGifts (until the stage is won), passGifts}
		[Api("PveAction/startPve")]
		static Reply startPve(Call c)
		{
			int stageId = (int)Call.toLong(c["pveSet"]?["pveStageId"]);
			long dinoId = Call.toLong(c["pveSet"]?["dinoId"]);
			JsonObject row = stageId < 1 ? null : c.tables.table("pve.dat").OfType<JsonObject>().FirstOrDefault(r => r["stage"]?.ToString() == stageName(stageId));
			if (row == null) return refuse("no stage " + stageId);
			if (Member.byId(c.member.dinos, dinoId) == null) return refuse("no dino " + dinoId);
			bool won = stageId <= stages(c.member).Count && Call.toLong(stages(c.member)[stageId - 1]) > 0;
			JsonObject set = new JsonObject
			{
				["firstGifts"] = won ? new JsonArray() : row["firstGiftList"].DeepClone(),
				["passGifts"] = row["passGiftList"].DeepClone(),
				["totemCoin"] = 0, ["houseCoin"] = new JsonArray(),
			};
			c.member.battle = new Battle { id = ++c.state.lastBattleId, kind = Battle.pve, stage = stageId, set = set, started = true, dinoId = dinoId, startTime = c.now };
			return Reply.ok(new JsonObject
			{
				["pveId"] = c.member.battle.id,
				["pveStage"] = new JsonObject { ["firstGifts"] = set["firstGifts"].DeepClone(), ["passGifts"] = set["passGifts"].DeepClone() },
			});
		}

		// pveSet{id, result, star, totemCoin, dinoId, dinoHp, houseCoin}: a win gives the gifts; the stage keeps the stars sent
		// (as the client's Stage.update); the dino's health
		[Api("PveAction/endPve")]
		static Reply endPve(Call c)
		{
			JsonObject end = c["pveSet"] as JsonObject;
			Battle b = c.member.battle;
			if (end == null || b == null || b.kind != Battle.pve || b.id != Call.toLong(end["id"])) return refuse("no stage battle " + Call.toLong(end?["id"]));
			if (Call.toLong(end["result"]) == 1)
			{
				State.addItems(c.member.tribe, (JsonArray)b.set["firstGifts"]);
				State.addItems(c.member.tribe, (JsonArray)b.set["passGifts"]);
			}
			JsonArray list = stages(c.member);
			while (list.Count < b.stage) list.Add(1);
			list[b.stage - 1] = Call.toLong(end["star"], 0);
			c.member.setDinoHp(Call.toLong(end["dinoId"], b.dinoId), Member.toDouble(end["dinoHp"], 1), c.now);
			c.member.battle = null;
			return Reply.ok();
		}

		// pveSet{dinoId, dinoHp}: giving up the stage: the dino comes back with the health that the client gives it (half
		// less than at the quit, PVPGameManager.quiteToSLG)
		[Api("PveAction/quitPve")]
		static Reply quitPve(Call c)
		{
			Battle b = c.member.battle;
			if (b == null || b.kind != Battle.pve) return refuse("no stage battle to quit");
			c.member.setDinoHp(Call.toLong(c["pveSet"]?["dinoId"], b.dinoId), Member.toDouble(c["pveSet"]?["dinoHp"], 0), c.now);
			c.member.battle = null;
			return Reply.ok();
		}

		// the opening cutscene of the current stage (the first not opened) has been seen
		[Api("PveAction/lookedOpCg")]
		static Reply lookedOpCg(Call c)
		{
			JsonArray list = stages(c.member);
			int index = list.Select(x => Call.toLong(x)).ToList().FindIndex(x => x == -1);
			if (index >= 0) list[index] = 0;
			return Reply.ok();
		}
	}
}
