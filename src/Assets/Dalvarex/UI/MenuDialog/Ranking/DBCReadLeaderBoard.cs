using System.Collections;
using LitJson;
using System.Collections.Generic;

/*
extension function of DatabaseManager
Usage: type 1 all players, 2 my country, 3 my friends (RankingPage.RankingType)

StartCoroutine( databaseManager.getRankingList(1) ) ;
fills dbm.allPlayerRankingList / countryRankingList / friendsRankingList: [0] is the player itself (with its ranking),
then the leaders by standings points
*/
public static class DBCReadLeaderBoardExt
{
	[APItype(RequestingData=true)]
	public static IEnumerator getRankingList(this DatabaseManager dbm, int type)
	{
		DBCReadLeaderBoard readLeaderBoardCommand = new DBCReadLeaderBoard(dbm, type);
		dbm.commandQueue.push(readLeaderBoardCommand);

		while (readLeaderBoardCommand.executing != DBCommandBase.Status.completed)
			yield return null;
	}
}

public class DBCReadLeaderBoard : DBCommandBase
{
	private int type;

	public DBCReadLeaderBoard(DatabaseManager dbm, int type) : base(dbm)
	{
		priority = 100;
		targetAPI = "RankingAction/readLeaderBoard";
		apiDebugCode = "RKLB";
		this.type = type;
		data["type"] = type;
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine(send());

		if (result.isSuccess) {
			List<RankingInfoObject> list = (type == (int)RankingPage.RankingType.AllPlayer) ? dbm.allPlayerRankingList
				: (type == (int)RankingPage.RankingType.Country) ? dbm.countryRankingList : dbm.friendsRankingList;
			list.Clear();
			RankingInfoObject me = new RankingInfoObject(result.data["myRanking"]);
			me.ranking = result.data.Int("ranking");
			list.Add(me);
			for (int i = 0; i < result.data["rankingList"].Count; i++)
				list.Add(new RankingInfoObject(result.data["rankingList"][i]));
		}

		executing = Status.completed;
	}
}
