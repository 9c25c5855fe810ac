// Stand-in for the game server's StaticDataAction group: hands out the static tables the client lacks.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class StaticDataAction
	{
		// check[{name, value = md5}]: every table whose md5 differs comes back in failDat[{name, value}] with isSuccess false;
		// value has its backslashes doubled, as the client reads it through Regex.Unescape
		[Api("StaticDataAction/readStaticData", Auth.none)]
		static Reply readStaticData(Call c)
		{
			JsonArray failDat = new JsonArray();
			foreach (JsonObject check in (c["check"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
			{
				string name = check["name"] == null ? string.Empty : check["name"].ToString();
				string file = StaticTables.fileOf(name);
				string text = file == null ? null : c.tables.text(file);
				if (text != null && StaticTables.md5(text) != (check["value"] == null ? string.Empty : check["value"].ToString()))
				{
					failDat.Add(new JsonObject { ["name"] = name, ["value"] = text.Replace("\\", "\\\\") });
				}
			}
			if (failDat.Count == 0) return Reply.ok();
			return Reply.fail(ErrorType.ok, string.Empty, new JsonObject { ["failDat"] = failDat });
		}
	}
}
