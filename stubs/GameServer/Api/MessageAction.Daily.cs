// Stand-in for the game server's daily bonus (MessageAction group): one gift a day from dailyBonus.dat, the days counted
// within the month, a day ending at the client's reset hour (Progress.bonusDay).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class MessageAction
	{
		// today's gift (dailyBonus.dat row {month, num = days received + 1}) goes to the tribe; tribal.dailyLogin{receiveTime, num}
		[Api("MessageAction/receiveDailyBonus")]
		static Reply receiveDailyBonus(Call c)
		{
			JsonObject login = (JsonObject)c.member.tribe["dailyLogin"];
			long num = Call.toLong(login["num"], 0);
			if (Progress.bonusDay(Call.toLong(login["receiveTime"], 0)) >= Progress.bonusDay(c.now))
			{
				return Reply.fail(ErrorType.checkDataFailed, "the daily bonus was received today");
			}
			JsonObject row = c.tables.rows("dailyBonus.dat", "month", Progress.bonusDay(c.now).Month).FirstOrDefault(r => Call.toLong(r["num"]) == num + 1);
			if (row == null) return Reply.fail(ErrorType.checkDataFailed, "no daily bonus left this month");
			State.addItem(c.member.tribe, (int)Call.toLong(row["gift"]["type"]), (int)Call.toLong(row["gift"]["amount"], 0));
			login["receiveTime"] = c.now;
			login["num"] = num + 1;
			return Reply.ok();
		}
	}
}
