/*
 * Describes a store event: its id, time window, type, repeat flag, condition list, reward tiers,
 * text and a banner image URL, plus a coroutine that downloads and caches the banner as a Sprite.
 * The JSON and copy constructors each build the condition and gift arrays, then hand everything to
 * init. Three private fields hold the banner download state, shared by all calls to
 * fetchBannerImageToSprite on one instance, so a second caller waits for the first caller's
 * download.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;

[System.Serializable]
public class StoreEventStaticInfoObject
{
    public int id;
    public long startTime;
    public long endTime;
    public int type;
    public bool repeat;
    public int[] condictions;
    /// <summary>
    /// Jagged array: one inner array of items for each entry of "giftsList" in the JSON.
    /// </summary>
    public ItemInfoObject[][] gifts;
    public string title;
    public string subtitle;
    public string desc;
    public string imgURL;
    /// <summary>
    /// getBannering marks a download in progress, getBannerOver marks it finished whether or not it
    /// succeeded, and bannerShowOut caches the resulting Sprite.
    /// </summary>
    bool getBannerOver = false;
    bool getBannering = false;
    Sprite bannerShowOut = null;
    public StoreEventStaticInfoObject()
    {}

    public StoreEventStaticInfoObject(int id, long startTime, long endTime, int type, bool repeat, int[] condictions, ItemInfoObject[][] gifts, string title, string subtitle, string desc, string imgURL)
    {
        init(id, startTime, endTime, type, repeat, condictions, gifts, title, subtitle, desc, imgURL);
    }

    public StoreEventStaticInfoObject(JsonData json)
    {
        ItemInfoObject[][] gifts;

        if (json.Contains("giftsList"))
        {
            gifts = new ItemInfoObject[json["giftsList"].Count][];

            for (int i = 0; i < json["giftsList"].Count; ++i)
            {
                gifts[i] = new ItemInfoObject[json["giftsList"][i].Count];

                for (int j = 0; j < json["giftsList"][i].Count; ++j)
                {
                    gifts[i][j] = new ItemInfoObject(
                        json["giftsList"][i][j].Int("type", -1),
                        json["giftsList"][i][j].Int("amount", -1));
                }
            }
        }
        else
        {
            // Without "giftsList" the result is one empty tier, so gifts.Length is 1, not 0.
            gifts = new ItemInfoObject[1][];
            gifts[0] = new ItemInfoObject[0];
        }

        init(
            json.Int("id", -1),
            json.Long("startTime", -1),
            json.Long("endTime", -1),
            json.Int("type", -1),
            json.Bool("repeat"),
            json.IntArray("condictions"),
            gifts,
            json.String("title"),
            json.String("subtitle"),
            json.String("desc"),
            json.String("url")
        );
    }

    /// <summary>
    /// Deep copy: condictions and every gift item are duplicated, so edits to the copy leave other
    /// untouched, and the banner cache fields start fresh.
    /// </summary>
    public StoreEventStaticInfoObject(StoreEventStaticInfoObject other)
    {
        int[] condictions = new int[other.condictions.Length];
        for (int i = 0; i < condictions.Length; ++i)
        {
            condictions[i] = other.condictions[i];
        }

        ItemInfoObject[][] gifts = new ItemInfoObject[other.gifts.Length][];
        for (int i = 0; i < other.gifts.Length; ++i)
        {
            gifts[i] = new ItemInfoObject[other.gifts[i].Length];
            for (int j = 0; j < other.gifts[i].Length; ++j)
            {
                gifts[i][j] = new ItemInfoObject(other.gifts[i][j]);
            }
        }

        init(
            other.id,
            other.startTime,
            other.endTime,
            other.type,
            other.repeat,
            condictions,
            gifts,
            other.title,
            other.subtitle,
            other.desc,
            other.imgURL);
    }

    void init(int id, long startTime, long endTime, int type, bool repeat, int[] condictions, ItemInfoObject[][] gifts, string title, string subtitle, string desc, string imgURL)
    {
        this.id = id;
        this.startTime = startTime;
        this.endTime = endTime;
        this.type = type;
        this.repeat = repeat;
        this.condictions = condictions;
        this.gifts = gifts;
        this.title = title;
        this.subtitle = subtitle;
        this.desc = desc;
        this.imgURL = imgURL;
    }

	public IEnumerator fetchBannerImageToSprite(Action<Sprite> sprite = null)
	{
		Debug.Log(imgURL);
		// With no cached sprite, the callback first gets a locale-specific placeholder from
		// Resources, so it can be called twice: the placeholder now and the downloaded banner
		// later.
		if (bannerShowOut == null) {
			sprite?.Invoke(Resources.Load<Sprite>("UI/StoreDialog/Textures/Locale/"+DatabaseManager.getRuntime().locale+"/EventBG_01"));
			// Another call is already downloading: wait frame by frame until it finishes, then
			// pass on its sprite only if that download succeeded.
			if (getBannering) {
				while (!getBannerOver) {
					yield return null;
				}
				if (sprite != null && bannerShowOut != null) {
					sprite.Invoke(bannerShowOut);
				}
				yield break;
			} 
		} else {
			sprite?.Invoke(bannerShowOut);
			yield break;
		}
		getBannerOver = false;
		WWW www = new WWW(imgURL);
		while(!www.isDone)
		{
			// Set only while the request is still running, so a download that completes before the
			// first check never sets this flag.
			getBannering = true;
			yield return null;
		}
		if(www.error == null && www.texture != null)
		{
			// The downloaded pixels are copied into a new RGB24 texture without mipmaps, which
			// drops any alpha channel.
			Texture2D texture = new Texture2D(www.texture.width, www.texture.height, TextureFormat.RGB24, false);
			texture.SetPixels(www.texture.GetPixels());
			texture.Apply();

			// The sprite covers the whole texture, with its pivot at the center and 100 pixels per
			// unit.
			bannerShowOut = Sprite.Create(texture,
				new Rect(0,0, texture.width, texture.height),
				new Vector2(0.5f,0.5f),100.0f);
			bannerShowOut.texture.filterMode = FilterMode.Point;
			if (sprite != null)
				sprite.Invoke(bannerShowOut);
			getBannerOver = true;
			texture = null;
			Resources.UnloadUnusedAssets();
		}
		else
		{
			// On failure the in-progress flag is cleared and the finished flag set, so waiting
			// callers stop; bannerShowOut stays null, so a later call starts a new download.
			getBannering = false;
			getBannerOver = true;
		}
	}

}
