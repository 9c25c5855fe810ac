/*
 * Lays out the player's friend list in a two-column scroll field: a Facebook-friends section
 * first, then a game-friends section. initializingAdder binds the shared socialHub friend list and
 * the section labels, and it must run before updateInfo. updateInfo splits the list with getList
 * and places the section labels. It then grows a pool of FriendDisplay items through
 * createNewElement, and fills, positions and shows them in index order with updateElementPosition,
 * hiding any spare items. Last, it sizes the content to the last item and writes the game-friend
 * count against its limit.
 */
using UnityEngine;

public class FriendListScrollAdder : UIScrollFieldAdder
{
    public int itemInRow = 2;
    
    private DatabaseManager dbManager;
    private FriendListPage friendListPage;
    private PvPSelectFriendDialog pvpSelectFriendDialog;
    private Transform fbFriendsLabel;
    private Transform gameFriendsLabel;
    private Transform friendNumLabel;
    private Transform noFriendInfoLabel;
    private TextMeshEx fbFriendsLabelText;
    private TextMeshEx gameFriendsLabelText;
    private TextMeshEx friendNumLabelText;
    private TextMeshEx noFriendInfoLabelText;
    public Transform friendDisplayPrefab;
    private int gameFriendsLimit;
    private int fbFriendsCnt;
    private int gameFriendsCnt;

    private System.Collections.Generic.List<FriendInfoObject> data;
    private System.Collections.Generic.List<FriendInfoObject> fbFriendsList = new System.Collections.Generic.List<FriendInfoObject>();
    private System.Collections.Generic.List<FriendInfoObject> gameFriendsList = new System.Collections.Generic.List<FriendInfoObject>();
    private System.Collections.Generic.List<Transform> items = new System.Collections.Generic.List<Transform>();

    /// <summary>
    /// Expects one of the two owners to be set. A non-null friendListPage makes createNewElement
    /// wire items to the list page; otherwise they are wired to the PvP dialog. data holds the
    /// socialHub list itself, so later changes to myFriendList show up on the next updateInfo.
    /// </summary>
    public void initializingAdder(FriendListPage friendListPalge, PvPSelectFriendDialog pvpSelectFriendDialog)
    {
        dbManager = DatabaseManager.getRuntime();
        this.friendListPage = friendListPalge;
        this.pvpSelectFriendDialog = pvpSelectFriendDialog;
        data = dbManager.socialHub.myFriendList;
        gameFriendsLimit = dbManager.socialHub.gameFriendsUpperLimit;
        fbFriendsLabel = transform.Find("Content/FBFriends");
        gameFriendsLabel = transform.Find("Content/GameFriends");
        friendNumLabel = transform.Find("Content/FriendNumber");
        noFriendInfoLabel = transform.Find("Content/Hint");
        fbFriendsLabelText = fbFriendsLabel.GetComponent<TextMeshEx>();
        gameFriendsLabelText = gameFriendsLabel.GetComponent<TextMeshEx>();
        friendNumLabelText = friendNumLabel.GetComponent<TextMeshEx>();
        noFriendInfoLabelText = noFriendInfoLabel.GetComponent<TextMeshEx>();
        fbFriendsLabelText.setText(dbManager.localeString("dialogs", "friendList", "fbFriend"));
        gameFriendsLabelText.setText(dbManager.localeString("dialogs", "friendList", "gameFriend"));
        base.initializingAdder();
    }

    /// <summary>
    /// Left empty; all refresh and layout work happens in updateInfo.
    /// </summary>
    public override void updateScrollFieldElements()
    {
    }

    public override void updateInfo()
    {
        getList();
        // A section with no entries has its label moved to z 50, the same depth new items start
        // at. The game-friends label and the count label always move together.
        if (fbFriendsCnt > 0)
        {
            fbFriendsLabel.localPosition = new Vector3(0.15f, -0.15f, -0.1f);
            if (gameFriendsCnt > 0)
            {
                // The game-friends label sits under the Facebook rows, 0.9 per row of two, using
                // integer division. With 3 Facebook friends, (3+1)/2 = 2 rows, so y = 2 * -0.9 -
                // 0.5 = -2.3.
                gameFriendsLabel.localPosition = new Vector3(0.15f, (fbFriendsCnt + 1) / 2 * -0.9f - 0.5f, -0.1f);
                friendNumLabel.localPosition = new Vector3(7.5f, (fbFriendsCnt + 1) / 2 * -0.9f - 0.5f, -0.1f);
            }
            else
            {
                gameFriendsLabel.localPosition = new Vector3(0.0f, 0.0f, 50.0f);
                friendNumLabel.localPosition = new Vector3(0.0f, 0.0f, 50.0f);
            }
        }
        else
        {
            fbFriendsLabel.localPosition = new Vector3(0.0f, 0.0f, 50.0f);
            if (gameFriendsCnt > 0)
            {
                gameFriendsLabel.localPosition = new Vector3(0.15f, -0.15f, -0.1f);
                friendNumLabel.localPosition = new Vector3(7.5f, -0.15f, -0.1f);
            }
            else
            {
                gameFriendsLabel.localPosition = new Vector3(0.0f, 0.0f, 50.0f);
                friendNumLabel.localPosition = new Vector3(0.0f, 0.0f, 50.0f);
            }
        }
        // The pool only grows; items beyond the current count are kept and hidden instead of
        // destroyed.
        if (items.Count < data.Count)
        {
            for (int i = items.Count; i < data.Count; i++)
            {
                createNewElement(i);
            }
        }
        // Index i maps first to fbFriendsList and then to gameFriendsList at i - fbFriendsCnt. The
        // loop must run in ascending order because updateElementPosition reads the y of the item
        // one row above.
        for (int i = 0; i < items.Count; i++)
        {
            if (i < fbFriendsCnt)
            {
                items[i].GetComponent<FriendDisplay>().setItem(fbFriendsList[i]);
                updateElementPosition(i);
                showAnItem(items[i]);
            }
            else if (i - fbFriendsCnt < gameFriendsCnt)
            {
                items[i].GetComponent<FriendDisplay>().setItem(gameFriendsList[i - fbFriendsCnt]);
                updateElementPosition(i);
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }
        // The content returns to the top on every refresh.
        content.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        content.width = scrollField.width;
        if (data != null && data.Count > 0)
        {
            // The height comes from the last filled item, index data.Count - 1, plus 0.4. It is
            // never smaller than the scroll field, so a short list still fills it.
            content.height = Mathf.Abs(items[data.Count - 1].localPosition.y) + 0.4f;
            if (content.height < scrollField.height)
            {
                content.height = scrollField.height;
            }
            noFriendInfoLabelText.setText(string.Empty);
        }
        else
        {
            content.height = scrollField.height;
            noFriendInfoLabelText.setText(dbManager.localeString("dialogs", "friendList", "noFriendRemind"));
        }
        // Shows count/limit, for example 12/50. When the count reaches or passes the limit, the
        // count part is wrapped in a color tag.
        friendNumLabelText.text = (gameFriendsCnt >= gameFriendsLimit ? "<color=#bb0016ff>" + gameFriendsCnt.ToString() + "</color>" : gameFriendsCnt.ToString()) + "/" + gameFriendsLimit.ToString();
    }

    /// <summary>
    /// Splits data by isFbFriend, keeping the original order within each group, and caches both
    /// counts for the layout code.
    /// </summary>
    private void getList()
    {
        fbFriendsList.Clear();
        gameFriendsList.Clear();
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i].isFbFriend == true)
            {
                fbFriendsList.Add(data[i]);
            }
            else
            {
                gameFriendsList.Add(data[i]);
            }
        }
        fbFriendsCnt = fbFriendsList.Count;
        gameFriendsCnt = gameFriendsList.Count;
    }

    /// <summary>
    /// Places item i in one of two columns by the parity of its index within its section. x adds
    /// padding, margin and half the item width; the second column adds one more margin and a full
    /// width. Row 0 hangs 0.25 plus half the item height below its section label. Later rows step
    /// down from the item itemInRow places earlier by padding, margin and item height.
    /// </summary>
    private void updateElementPosition(int i)
    {
        Transform it = items[i];
        Vector3 pos = new Vector3(0.0f, 0.0f, -0.1f);
        float iw = it.GetComponent<UIComponent>().width;
        float ih = it.GetComponent<UIComponent>().height;
        int row;
        if (i < fbFriendsCnt)
        {

            row = i / itemInRow;
            if (i % 2 == 0)
            {
                pos.x = padding.x + margin.x + iw / 2.0f;
            }
            else
            {
                pos.x = padding.x + margin.x * 2 + iw + iw / 2.0f;
            }
            if (row == 0)
            {
                pos.y = fbFriendsLabel.localPosition.y - 0.25f - ih / 2.0f;
            }
            else
            {
                pos.y = items[i - itemInRow].localPosition.y;
                pos.y -= padding.y + margin.y + ih;
            }
        }
        else if (gameFriendsCnt > 0)
        {
            row = (i - fbFriendsCnt) / itemInRow;
            if ((i - fbFriendsCnt) % 2 == 0)
            {
                pos.x = padding.x + margin.x + iw / 2.0f;
            }
            else
            {
                pos.x = padding.x + margin.x * 2 + iw + iw / 2.0f;
            }
            if (row == 0)
            {
                pos.y = gameFriendsLabel.localPosition.y - 0.25f - ih / 2.0f;
            }
            else
            {
                pos.y = items[i - itemInRow].localPosition.y;
                pos.y -= ih + padding.y + margin.y;
            }
        }
        it.localPosition = pos;
    }

    /// <summary>
    /// Each new display starts at z 50 until updateElementPosition places it. It is registered with
    /// content through addChild so it belongs to the scrolled area.
    /// </summary>
    protected override void createNewElement(int i)
    {
        Transform newElement = Instantiate(friendDisplayPrefab) as Transform;
        if (friendListPage != null)
        {
            newElement.GetComponent<FriendDisplay>().initialize(FriendDialog.FriendPages.list, friendListPage, null, null);
        }
        else
        {
            newElement.GetComponent<FriendDisplay>().initialize(FriendDialog.FriendPages.list, null, null, pvpSelectFriendDialog);
        }
        items.Add(newElement);
        content.addChild(newElement.GetComponent<UIIcon>());
        newElement.localPosition = new Vector3(0.0f, 0.0f, 50.0f);
    }
}
