/*
 * Holds one advertisement's id, portal value, URL and display window, either read from JSON or
 * given directly.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable]
public class AdvertisementInfoObject
{
	public int id;
	public int advertisementPortal;
	public string advertisementURL;
	public Sprite advertisementPicture;
	public long advertisementStartTime;
	public long advertisementEndTime;

	public AdvertisementInfoObject()
	{}

	public AdvertisementInfoObject(int id, int advertisementPoral, string advertisementURL, long advertisementStartTime, long advertisementEndTime)
	{
		init(id, advertisementPoral, advertisementURL, advertisementStartTime, advertisementEndTime);
	}

	public AdvertisementInfoObject(JsonData json)
	{
		// The JSON key "action" fills advertisementPortal and "url" fills advertisementURL, while
		// "startTime" and "endTime" fill the window. Missing numbers become -1 and a missing url
		// becomes an empty string.
		init(
			json.Int("id", -1),
			json.Int("action", -1),
			json.String("url", string.Empty),
			json.Long("startTime", -1L),
			json.Long("endTime", -1L)
			);
	}

	private void init(int id, int advertisementPortal, string advertisementURL, long advertisementStartTime, long advertisementEndTime)
	{
		this.id = id;
		this.advertisementPortal = advertisementPortal;
		this.advertisementURL = advertisementURL;
		this.advertisementStartTime = advertisementStartTime;
		this.advertisementEndTime = advertisementEndTime;
	}
}
