// Stand-in for the game server's PvpAction group: battle logs.
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class PvpAction
	{
		// data.pvpLogList = PvPlogSummaryInfoObject JSON array (the attacks on this member)
		[Api("PvpAction/readPvpLogList")]
		static Reply readPvpLogList(Call c)
		{
			return Reply.ok(new JsonObject { ["pvpLogList"] = c.member.pvpLogs.DeepClone() });
		}
	}
}
