/*
 * Page for finding friends. It shows the player's ID, lets the player type a numeric friend ID
 * through a system input dialog, and searches for that ID. Search results and recommendations live
 * in socialHub lists, which show clears before starting readRecommend. The
 * FriendRecommandScrollAdder child lays those lists out.
 */
using UnityEngine;
using System.Collections;

public class FriendRecommandPage : UIIcon
{
    private DatabaseManager dbManager;
    private MenuDialogs menuDialogs;
    private string searchText;
    private TextMeshEx searchLabel;
    public FriendInfoObject target;

    /// <summary>
    /// Needs a FriendDialog on the parent for menuDialogs. The page ends hidden, so show must be
    /// called before any data is loaded.
    /// </summary>
    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        menuDialogs = transform.parent.GetComponent<FriendDialog>().menuDialogs;
        searchLabel = transform.Find("ScrollField/Content/FriendSearch_BG/Text").GetComponent<TextMeshEx>();
        transform.Find("ScrollField/Content/FriendSearch_BG/SearchBtn/Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "friendList", "recommand", "search"));
        transform.Find("UserIDlabel").GetComponent<TextMeshEx>().setText("ID: " + dbManager.socialHub.myShowId.ToString());
        FriendRecommandScrollAdder a = transform.Find("ScrollField").GetComponent<FriendRecommandScrollAdder>();
        a.initializingAdder();
        UIEventListener c = transform.Find("ScrollField/Content/FriendSearch_BG/SearchBtn").GetComponent<UIEventListener>();
        c.OnTapDelegateList += onSearch;
        c.OnPressEndDelegateList += onSearch;
        c = transform.Find("ScrollField/Content/FriendSearch_BG").GetComponent<UIEventListener>();
        c.OnTapDelegateList += onInput;
        c.OnPressEndDelegateList += onInput;
        hide();
    }

    /// <summary>
    /// The text is shown only when it parses as an int; otherwise the gray localized prompt
    /// appears. For example, abc or an empty string shows the prompt.
    /// </summary>
    private void setSearchLabel()
    {
        int n;
        bool b = !string.IsNullOrEmpty(searchText);
        if (b == true)
        {
            b = int.TryParse(searchText, out n);
        }
        searchLabel.setText((b == true) ? searchText : "<color=#808080ff>" + dbManager.localeString("dialogs", "friendList", "recommand", "inputFriendID") + "</color>");
    }

    public override void show()
    {
        searchText = string.Empty;
        setSearchLabel();
        dbManager.socialHub.recommendList.Clear();
        dbManager.socialHub.searchResult.Clear();
        StartCoroutine(dbManager.readRecommend());
        base.show();
    }

    public void onInput(GameObject go)
    {
        StartCoroutine(inputAnim());
    }

    public void onSearch(GameObject go)
    {
        int id;
        if (!string.IsNullOrEmpty(searchText) && int.TryParse(searchText, out id))
        {
            StartCoroutine(dbManager.searchFriend(id));
        }
    }

    private IEnumerator inputAnim()
    {
        // Waits for the input dialog to finish. Its callback stores the raw text, so the label is
        // refreshed only after the dialog closes.
        yield return StartCoroutine(SystemDialog.inputDialog(dbManager.localeString("dialogs", "friendList", "recommand", "inputFriendID"), string.Empty, TouchScreenKeyboardType.NumbersAndPunctuation, 5, (string r) => searchText = r));
        setSearchLabel();
    }

    /// <summary>
    /// Stores the chosen friend in target before turning on addFriend, so the value is already set
    /// when that dialog opens.
    /// </summary>
    public void onAction(FriendInfoObject target)
    {
        this.target = target;
        menuDialogs.addFriend.turnOn();
    }
}
