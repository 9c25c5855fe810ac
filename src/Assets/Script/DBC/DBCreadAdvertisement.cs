/*
 * Fetches the advertisement list and rebuilds dbm.advertisementDataList from the response. It
 * downloads each entry's picture one at a time before marking the command completed. The extension
 * method polls until then, so callers get a list that holds only entries whose pictures loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[APItype.RequestingData]
public static class DBCreadAdvertisementExt
{
	public static IEnumerator readAdvertisement(this DatabaseManager dbm)
	{
		DBCreadAdvertisement readAnnouncement = new DBCreadAdvertisement(dbm);
		dbm.commandQueue.push(readAnnouncement);
		
		while (readAnnouncement.executing != DBCommandBase.Status.completed)
		{
			yield return null;
		}
	}
}

public class DBCreadAdvertisement : DBCommandBase {
	public DBCreadAdvertisement(DatabaseManager dbm) : base(dbm)
	{
		priority = 100;
		targetAPI = "MessageAction/readActivity";
		apiDebugCode = "RDAT";
	}

	public override IEnumerator execute()
	{
		executing = Status.executing;
		yield return dbm.StartCoroutine (send ());

		if(result.isSuccess)
		{
			// The list is cleared only on success, so a failed request keeps the previous list.
			dbm.advertisementDataList.Clear();
			for(int i=0; i<result.data["activitys"].Count; i++)
			{
				AdvertisementInfoObject aio = new AdvertisementInfoObject(result.data["activitys"][i]);
				dbm.advertisementDataList.Add(aio);
				// Each entry is added before its download, and a failed download removes it again.
				// The loop index follows the response array, not the list, so a removal does not
				// skip later items.
				yield return dbm.StartCoroutine(getAnnouncementPic(aio));
			}
		}
		executing = Status.completed;
	}

	private IEnumerator getAnnouncementPic(AdvertisementInfoObject target)
	{
		// An entry that already has a picture is not downloaded again.
		if(target.advertisementPicture != null)
		{
			yield break;
		}
		WWW www = new WWW(target.advertisementURL);
		while(!www.isDone)
		{
			yield return null;
		}

		if(www.error == null && www.texture != null)
		{
			// 防止是透明底的GIF動畫(如廣告看彩蛋影片那張)，方法參考：http://answers.unity3d.com/questions/812111/texturegif-image-transparency-issueunity-47-proute.html
			Texture2D texture = www.texture;
			// RGB24 has no alpha channel, so SetPixels keeps only the colour of each pixel and
			// drops its transparency.
			Texture2D rgbTex = new Texture2D(texture.width, texture.height, TextureFormat.RGB24, false);
			rgbTex.SetPixels(texture.GetPixels());
			rgbTex.Apply();

			// The sprite's pivot is at its centre with 50 pixels per unit, and point filtering
			// shows the pixels unsmoothed when scaled.
			target.advertisementPicture = Sprite.Create(rgbTex, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f), 50.0f);
			target.advertisementPicture.texture.filterMode = FilterMode.Point;
		}
		// 下載失敗就將該廣告移出名單，等下次login時，再檢查是否有新資料並重新下載
		else
		{
			dbm.advertisementDataList.Remove(target);
		}
	}
}
