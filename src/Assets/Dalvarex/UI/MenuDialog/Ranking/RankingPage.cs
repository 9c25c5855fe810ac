/*
 * Drives the ranking tab page. Three tabs choose whether the shared scroll list shows all-player,
 * country or friend rankings, and a refresh button reloads the current list from the server. Each
 * tab handler records the type and passes it to the scroll adder, which swaps its data source. The
 * handler also puts entry 0 of the matching list into the dialog's player row. A refresh disables
 * the button for refreshDelay seconds, Update counts that down and re-enables it, and show replays
 * the handler of the last chosen tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class RankingPage : UIIcon {
    /// <summary>
    /// The numbers match the literals the refresh coroutines pass to getRankingList.
    /// </summary>
    public enum RankingType {
        AllPlayer = 1,    //전체 플레이어
        Country = 2,      //국내랭킹
        Friend = 3        //친구랭킹
    }


    /// <summary>
    /// Seconds the refresh button stays disabled, counted down with Time.deltaTime in Update.
    /// </summary>
    private const float   refreshDelay = 10.0f;

    private DatabaseManager dbManager;
    private RankingDialog rankingDialog;
    private UIButton    allPlayerTabBtn;
    private UIButton    countryTabBtn;
    private UIButton    friendsTabBtn;
    private UIButton    refreshButton;
    private RankingDialogScrollAdder rankingDialogScrollAdder;

	private RankingType rankingType;

    private float   refreshTimer;

    /// <summary>
    /// Finds the parent RankingDialog and the child controls by name and fills the tab and refresh
    /// captions from locale strings. Each button's tap and press-end events are wired to the same
    /// handler, so either event triggers it. The page starts on the all-player tab.
    /// </summary>
    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        
        rankingDialog = transform.parent.GetComponent<RankingDialog>();
        allPlayerTabBtn = transform.Find("AllPlayerTabBtn").GetComponent<UIButton>();
        countryTabBtn = transform.Find("CountryTabBtn").GetComponent<UIButton>();
        friendsTabBtn = transform.Find("FriendsTabBtn").GetComponent<UIButton>();
        refreshButton = transform.Find("RefreshButton").GetComponent<UIButton>();
        rankingDialogScrollAdder = transform.Find("ScrollField").GetComponent<RankingDialogScrollAdder>();
        rankingDialogScrollAdder.initializingAdder();

        allPlayerTabBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "ranking", "allPlayer"));
        countryTabBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "ranking", "counter"));
        friendsTabBtn.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "friend"));
        refreshButton.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "refresh"));

        UIEventListener eventListener = allPlayerTabBtn.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += allPlayerTabBtnPress;
        eventListener.OnPressEndDelegateList += allPlayerTabBtnPress;

        eventListener = countryTabBtn.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += countryTabBtnPress;
        eventListener.OnPressEndDelegateList += countryTabBtnPress;

        eventListener = friendsTabBtn.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += friendsTabBtnPress;
        eventListener.OnPressEndDelegateList += friendsTabBtnPress;

        eventListener = refreshButton.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += refreshButtonPress;
        eventListener.OnPressEndDelegateList += refreshButtonPress;

        rankingType = RankingType.AllPlayer;
    }

    /// <summary>
    /// The countdown pauses while the page is hidden, and the remaining wait resumes when it is
    /// shown again. Once the timer reaches zero, the button and its label colour are reset on every
    /// frame.
    /// </summary>
    void Update()
    {
        // refresh 타이머 처리
        if (! isHiding())
        {
            if (refreshTimer > 0.0f)
            {
                refreshTimer -= Time.deltaTime;
            }
            else
            {
                refreshButton.enabled = true;
                refreshButton.transform.Find("Label").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }
    }

    /// <summary>
    /// Re-runs the handler of the stored tab with this page's own object as sender; the handlers
    /// ignore their argument.
    /// </summary>
    private void updateInfo() {
        switch(rankingType) {
            case RankingType.AllPlayer:
                allPlayerTabBtnPress(gameObject);
                break;
            case RankingType.Country:
                countryTabBtnPress(gameObject);
                break;
            case RankingType.Friend:
                friendsTabBtnPress(gameObject);
                break;
            
        }

    }
    /// <summary>
    /// Index 0 of each ranking list is used as the player's own entry, and its ranking field as the
    /// place shown; an empty list throws here. The chosen tab is disabled and tinted, while the
    /// other two are re-enabled.
    /// </summary>
    public void allPlayerTabBtnPress(GameObject go)
    {
        rankingType = RankingType.AllPlayer;
        rankingDialogScrollAdder.setRankingType(RankingType.AllPlayer);
        rankingDialog.playerRankingDisplay.setItem(dbManager.allPlayerRankingList[0], dbManager.allPlayerRankingList[0].ranking);
        disableLabeledButton(allPlayerTabBtn);
        enableLabeledButton(countryTabBtn);
        enableLabeledButton(friendsTabBtn);
    }

    public void countryTabBtnPress(GameObject go)
    {
        rankingType = RankingType.Country;
        rankingDialogScrollAdder.setRankingType(RankingType.Country);
        rankingDialog.playerRankingDisplay.setItem(dbManager.countryRankingList[0], dbManager.countryRankingList[0].ranking);
        enableLabeledButton(allPlayerTabBtn);
        disableLabeledButton(countryTabBtn);
        enableLabeledButton(friendsTabBtn);
    }

    public void friendsTabBtnPress(GameObject go)
    {
        rankingType = RankingType.Friend;
        rankingDialogScrollAdder.setRankingType(RankingType.Friend);
        rankingDialog.playerRankingDisplay.setItem(dbManager.friendsRankingList[0], dbManager.friendsRankingList[0].ranking);
        enableLabeledButton(allPlayerTabBtn);
        enableLabeledButton(countryTabBtn);
        disableLabeledButton(friendsTabBtn);
    }

    /// <summary>
    /// The cooldown begins as soon as the press is handled, before the request finishes, and the
    /// label stays grey until Update restores it.
    /// </summary>
    public void refreshButtonPress(GameObject go)
    {
        refreshTimer = refreshDelay;
        refreshButton.enabled = false;
        refreshButton.transform.Find("Label").GetComponent<UILabel>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);

        switch(rankingType) {
            case RankingType.AllPlayer:
                StartCoroutine(rankingAllPlayerListRefesh());
                break;
            case RankingType.Country:
                StartCoroutine(rankingCountaryListRefesh());
                break;
            case RankingType.Friend:
                StartCoroutine(rankingFriendListRefesh());
                break;
        }
    }

    /// <summary>
    /// Shows the connecting splash, waits for getRankingList(1) to finish, then pushes the reloaded
    /// list into the scroll adder and the player row before hiding the splash. The country and
    /// friend versions differ only in list number and source list.
    /// </summary>
    private IEnumerator rankingAllPlayerListRefesh()
    {
        SystemDialog.showConnectingSplash();
        yield return StartCoroutine(dbManager.getRankingList(1));
        rankingDialogScrollAdder.setRankingType(RankingType.AllPlayer);
        rankingDialog.playerRankingDisplay.setItem(dbManager.allPlayerRankingList[0], dbManager.allPlayerRankingList[0].ranking);
        SystemDialog.hideConnectingSplash();

    }
    
    private IEnumerator rankingCountaryListRefesh()
    {
        SystemDialog.showConnectingSplash();
        yield return StartCoroutine(dbManager.getRankingList(2));
        rankingDialogScrollAdder.setRankingType(RankingType.Country);
        rankingDialog.playerRankingDisplay.setItem(dbManager.countryRankingList[0], dbManager.countryRankingList[0].ranking);
        SystemDialog.hideConnectingSplash();
    }

    private IEnumerator rankingFriendListRefesh()
    {
        SystemDialog.showConnectingSplash();
        yield return StartCoroutine(dbManager.getRankingList(3));
        rankingDialogScrollAdder.setRankingType(RankingType.Friend);
        rankingDialog.playerRankingDisplay.setItem(dbManager.friendsRankingList[0], dbManager.friendsRankingList[0].ranking);
        SystemDialog.hideConnectingSplash();
    }

    /// <summary>
    /// Disabling a tab also recolours its TextMesh label; enableLabeledButton undoes both.
    /// </summary>
    private void disableLabeledButton(UIButton btn)
    {
        btn.enabled = false;
        btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.56f, 1.0f, 0.71f);
    }

    private void enableLabeledButton(UIButton btn)
    {
        btn.enabled = true;
        btn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// Applying the stored tab before showing refreshes both the list and the player row from the
    /// current database lists.
    /// </summary>
    public override void show() {
        updateInfo();
        base.show();
    }
}
