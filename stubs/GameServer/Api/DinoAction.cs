// Stand-in for the game server's DinoAction group: the member's dinos and dino book.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class DinoAction
	{
		// data.dinos = DinoDynamicInfoObject JSON array
		[Api("DinoAction/readDinoList")]
		static Reply readDinoList(Call c)
		{
			return Reply.ok(new JsonObject { ["dinos"] = c.member.dinos.DeepClone() });
		}

		// data.dinoBook = the dino static ids the member has owned
		[Api("DinoAction/readDinoBook")]
		static Reply readDinoBook(Call c)
		{
			return Reply.ok(new JsonObject { ["dinoBook"] = new JsonArray(c.member.dinoBook.Select(id => (JsonNode)id).ToArray()) });
		}
	}
}
