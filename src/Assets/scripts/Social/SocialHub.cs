/*
 * Holds the player's friend lists, recommendations, search results, FB invite list and share info,
 * all parsed from LitJson data, and turns https profile image URLs into Sprites. setMyFriendList
 * fills myFriendList, counts the non-FB friends into gameFriendsNum, and starts a download for
 * every friend avatar into myFriendFBImageCache, which nothing in this class trims. getFBimage
 * serves callers from that cache first, then from the capped fbImageCache, waiting on a download
 * already under way or starting one. initialize has to run before getFBimage so that the preset
 * sprite it hands out is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SocialHub : MonoBehaviour
{
    public int myShowId;

    /// <summary>
    /// Cap applies only to fbImageCache; for example, when an 11th URL is added, the oldest entry
    /// is dropped once its download has finished.
    /// </summary>
    private const int cacheSize = 10;
    private Sprite fbImagePreset;


    public List<FriendInfoObject> myFriendList = new List<FriendInfoObject>();
    public List<FriendInfoObject> recommendList = new List<FriendInfoObject>();
    public List<FriendInfoObject> searchResult = new List<FriendInfoObject>();
    /// <summary>
    /// Number of myFriendList entries whose fbFriend flag is false; setMyFriendList resets it
    /// before each refill.
    /// </summary>
    public int gameFriendsNum;
    public int gameFriendsUpperLimit = 50;
    public FBInfoObject userFBInfo;
    public List<FBInfoObject> fbInvitedFriendList = new List<FBInfoObject>();
    private List<FBShareInfoObject> fbShareInfoList = new List<FBShareInfoObject>();

    private List<FBimage> fbImageCache = new List<FBimage>();
    private List<FBimage> myFriendFBImageCache = new List<FBimage>();
    /// <summary>
    /// isGetImage turns true when a download ends, whether it worked or not; img left null
    /// afterwards means the download failed.
    /// </summary>
    class FBimage
    {
        public string fbImageURL = null;
        public bool isGetImage = false;
        public Sprite img = null;
        public FBimage(string fbImageURL) { this.fbImageURL = fbImageURL; }
    }

    public void initialize()
    {
        fbImagePreset = Resources.Load<Sprite>("UI/General/Textures/" + "FBImagePreset");


    }

    //friend
    public void setFriendListRecommendList(LitJson.JsonData data)
    {
        // Clearing first keeps only the latest response; if the key is absent, the list stays
        // empty.
        this.recommendList.Clear();
        addFriends(data, "friendList", recommendList);
    }

    public void setFriendListSearchResult(LitJson.JsonData data)
    {
        this.searchResult.Clear();
        // The search result always holds exactly one entry, built from the whole data object.
        this.searchResult.Add(new FriendInfoObject(data));
    }

    public void setMyFriendList(LitJson.JsonData data)
    {
        FriendInfoObject myInfo = new FriendInfoObject(data["myFbInfo"]);
        this.myShowId = myInfo.showId;
        // Only the first https avatar seen sets userFBInfo; later calls keep that value.
        if (this.userFBInfo == null && myInfo.fbImageURL.Contains("https://"))
        {
            this.setUserFBInfo(new FBInfoObject(myInfo.fbId, myInfo.fbName, myInfo.fbImageURL));
        }
        this.myFriendList.Clear();
        // Reset here because addFriends adds to it only while filling myFriendList.
        this.gameFriendsNum = 0;
        this.addFriends(data, "friendList", myFriendList);
        // Runs after the list is filled so that every friend's avatar download can start.
        this.setFriendListFBImage();
    }

    private void addFriends(LitJson.JsonData data, string key, List<FriendInfoObject> target)
    {
        if (data.Contains(key))
        {
            for (int i = 0; i < data[key].Count; i++)
            {
                target.Add(new FriendInfoObject(data[key][i]));
                // Reference comparison: counting happens only for myFriendList, and each of its
                // entries must carry a bool fbFriend for the cast.
                if (target == this.myFriendList)
                {
                    if (!(bool)data[key][i]["fbFriend"])
                    {
                        this.gameFriendsNum += 1;
                    }
                }


            }
        }
    }

    #region FB

    public void cleanFBInfo()
    {
        this.fbInvitedFriendList.Clear();
    }

    public void setUserFBInfo(FBInfoObject info)
    {
        this.userFBInfo = info;
        // createFBImage ignores URLs without https, so only web photos get downloaded.
        this.createFBImage(info.photoURL);
    }

    public void setFBFriend(List<FBInfoObject> fbList)
    {
        this.fbInvitedFriendList.Clear();
        this.fbInvitedFriendList.AddRange(fbList);

    }


    /// <summary>
    /// Coroutine that can call the callback twice: first with the preset, then with the loaded
    /// sprite once it is ready. The caller has to start it with StartCoroutine.
    /// </summary>
    public IEnumerator getFBimage(string fbImageURL, Action<Sprite> sprite)
    {
        sprite(this.fbImagePreset);
        FBimage imgObject = this.myFriendFBImageCache.Find(x => x.fbImageURL == fbImageURL);
        if (imgObject == null)
        {
            imgObject = this.fbImageCache.Find(x => x.fbImageURL == fbImageURL);
        }
        if (imgObject != null)
        {
            // Waits for a download that is under way; the flag is set on success and on failure
            // alike.
            while (!imgObject.isGetImage)
            {
                yield return null;
            }
            if (imgObject.img != null)
            {
                sprite(imgObject.img);
            }
            else
            {
                // Retries a failed download; clearing the flag makes other waiters block until the
                // retry ends.
                imgObject.isGetImage = false;
                yield return StartCoroutine(fbImageObjectLoadingImage(imgObject));
                if (imgObject.img != null)
                {
                    sprite(imgObject.img);
                }
            }
        }
        else
        {
            FBimage fbImg = new FBimage(fbImageURL);
            // The entry is added before the download so that concurrent requests for the same URL
            // find it and wait instead of downloading again.
            fbImageCache.Add(fbImg);
            yield return StartCoroutine(fbImageObjectLoadingImage(fbImg));

            if (fbImg.img != null)
            {
                sprite(fbImg.img);
            }

            // Drops the oldest entries one per frame. For example, with 12 entries, index 0 is
            // removed twice. Each removal first waits for that entry's download to finish.
            if (fbImageCache.Count > cacheSize)
            {
                while (fbImageCache.Count > cacheSize)
                {
                    imgObject = fbImageCache[0];
                    while (!imgObject.isGetImage)
                    {
                        yield return null;
                    }
                    if (fbImageCache[0].isGetImage)
                    {
                        fbImageCache.RemoveAt(0);
                    }
                    yield return null;
                }
            }

        }
    }

    private void setFriendListFBImage()
    {
        for (int i = 0; i < this.myFriendList.Count; i++)
        {
            // Every friend with an https URL gets a cache entry; createFBImage skips URLs it
            // already holds.
            FriendInfoObject friend = (FriendInfoObject)myFriendList[i];
            if (friend.fbImageURL.Contains("https://"))
            {
                createFBImage(friend.fbImageURL);
            }
        }
    }

    /// <summary>
    /// Deduplicates by URL within myFriendFBImageCache and starts the download without waiting for
    /// it.
    /// </summary>
    private void createFBImage(string fbImageURL)
    {
        if (!fbImageURL.Contains("https://"))
        {
            return;
        }
        FBimage img = this.myFriendFBImageCache.Find(x => x.fbImageURL == fbImageURL);
        if (img == null)
        {
            FBimage fbImg = new FBimage(fbImageURL);
            myFriendFBImageCache.Add(fbImg);
            StartCoroutine(fbImageObjectLoadingImage(fbImg));
        }
    }

    /// <summary>
    /// Polls the request every frame. Both outcomes set isGetImage so that waiters in getFBimage
    /// can continue.
    /// </summary>
    private IEnumerator fbImageObjectLoadingImage(FBimage fbImg)
    {
        WWW www = new WWW(fbImg.fbImageURL);
        while (!www.isDone)
        {
            yield return null;

        }
        if (www.error == null && www.texture != null)
        {
            // The flag is set before the sprite is built, but nothing yields until the sprite
            // exists, so waiters never see the flag without it.
            fbImg.isGetImage = true;
            Texture2D rgbTex = new Texture2D(www.texture.width, www.texture.height, TextureFormat.RGB24, false);
            rgbTex.SetPixels(www.texture.GetPixels());
            rgbTex.Apply();
            // Pivot is centered, at 32 pixels per unit.
            fbImg.img = Sprite.Create(www.texture, new Rect(0, 0, rgbTex.width, rgbTex.height), new Vector2(.5f, .5f), 32);
            fbImg.img.texture.filterMode = FilterMode.Point;
            rgbTex = null;
            Resources.UnloadUnusedAssets();
        }
        else
        {
            fbImg.isGetImage = true;
        }
    }

    #endregion



    #region FB Share Info

    /// <summary>
    /// The old list is cleared only when the key is present; otherwise the previous entries stay.
    /// </summary>
    public void setFBShareInfo(LitJson.JsonData data)
    {
        string key = "fBShareInfo";
        if (data.Contains(key))
        {
            this.fbShareInfoList.Clear();
            for (int i = 0; i < data[key].Count; i++)
            {
                fbShareInfoList.Add(new FBShareInfoObject(data[key][i]));
            }
        }
    }

    public bool checkLinkedFB()
    {
        // Linked means the link_fb entry has an amount above zero.
        var linkFBInfo = this.fbShareInfoList.Find(x => x.type == RequestBase.ShareActionType.link_fb);
        if (linkFBInfo.amount > 0)
        {
            return true;
        }
        return false;
    }

    public void setLinkFB()
    {
        var linkFBInfo = this.fbShareInfoList.Find(x => x.type == RequestBase.ShareActionType.link_fb);
        // Marks the local entry as linked, so checkLinkedFB returns true without new data.
        linkFBInfo.amount = 1;
    }

    #endregion

    public int useMemberIdGetShowId(int id)
    {
        FriendInfoObject friend = this.myFriendList.Find(x => x.memberId == id);
        return friend.showId;
    }

    public bool checkMemberIdIsFriend(int id)
    {
        FriendInfoObject friend = this.myFriendList.Find(x => x.memberId == id);
        return (friend != null) ? true : false;

    }
    public FriendInfoObject useShowIdGetFriend(int id)
    {
        // Returns null when no friend has that showId.
        FriendInfoObject friend = this.myFriendList.Find(x => x.showId == id);
        return friend;
    }

    public string useShowIDGetFbImage(int id)
    {
        FriendInfoObject friend = this.myFriendList.Find(x => x.showId == id);
        return friend.fbImageURL;
    }

    /// <summary>
    /// Stamps DatabaseManager.now on each friend whose showId matches, comparing each id as a long.
    /// </summary>
    public void updateSendCloverTime(long[] friendIDs)
    {
        for (int i = 0; i < friendIDs.Length; i++)
        {
            this.myFriendList.Find(x => x.showId == friendIDs[i]).lastSendCloverTime = DatabaseManager.now;
        }
    }

    public void updateAskCloverTime(long[] friendIDs)
    {

        for (int i = 0; i < friendIDs.Length; i++)
        {
            this.myFriendList.Find(x => x.showId == friendIDs[i]).lastAskCloverTime = DatabaseManager.now;
        }
    }


}
