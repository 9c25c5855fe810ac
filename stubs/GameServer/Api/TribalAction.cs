// Stand-in for the game server's TribalAction group: the member's tribe.
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class TribalAction
	{
		// data.tribal = TribalInfoObject JSON; data.tasks = the missions as MessageAction/readTasks answers them
		[Api("TribalAction/readTribal")]
		static Reply readTribal(Call c)
		{
			return Reply.ok(new JsonObject { ["tribal"] = c.member.tribe.DeepClone(), ["tasks"] = c.member.tasks.DeepClone() });
		}
	}
}
