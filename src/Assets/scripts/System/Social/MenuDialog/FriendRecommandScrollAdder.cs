/*
 * Lays out friend search results followed by recommended players in a two-column scroll field.
 * getList copies socialHub.searchResult and then recommendList into one list, with searchCnt
 * marking where recommendations begin. updateScrollFieldElements places the section labels and
 * grows a pool of FriendDisplay items. It then fills and positions them in index order and sizes
 * the content. Items are wired to the parent FriendRecommandPage.
 */
using UnityEngine;

public class FriendRecommandScrollAdder : UIScrollFieldAdder
{
    public int itemInRow = 2;
    
    private DatabaseManager dbManager;
    private FriendRecommandPage friendRecommandPage;
    private Transform searchLabel;
    private Transform recommandLabel;
    public Transform friendDisplayPrefab;
    private int searchCnt;
    private System.Collections.Generic.List<FriendInfoObject> data = new System.Collections.Generic.List<FriendInfoObject>();
    private System.Collections.Generic.List<Transform> items = new System.Collections.Generic.List<Transform>();

    /// <summary>
    /// Takes FriendRecommandPage from its parent transform, so this component must sit directly
    /// under that page.
    /// </summary>
    public override void initializingAdder()
    {
        dbManager = DatabaseManager.getRuntime();
        friendRecommandPage = transform.parent.GetComponent<FriendRecommandPage>();
        searchLabel = transform.Find("Content/SearchResult");
        recommandLabel = transform.Find("Content/RecommandResult");
        base.initializingAdder();
    }

    public override void updateScrollFieldElements()
    {
        getList();
        // The labels appear only when there are search results; with none, recommendations start
        // at the top with no headings. For the recommend label, 3 results give (3+3)/2 = 3, so y =
        // 3 * -0.9 - 0.5 = -3.2.
        if (searchCnt > 0)
        {
            searchLabel.localPosition = new Vector3(0.15f, -1.0f, -0.1f);
            recommandLabel.localPosition = new Vector3(0.15f, (searchCnt + 3) / 2 * -0.9f - 0.5f, -0.1f);
        }
        else
        {
            searchLabel.position = new Vector3(0.0f, 0.0f, 50.0f);
            recommandLabel.position = new Vector3(0.0f, 0.0f, 50.0f);
        }
        if (items.Count < data.Count)
        {
            for (int i = items.Count; i < data.Count; i++)
            {
                createNewElement(i);
            }
        }
        // Ascending order matters, because rows after the first take their y from the item
        // itemInRow places earlier.
        for (int i = 0; i < items.Count; i++)
        {
            if (i < data.Count)
            {
                items[i].GetComponent<FriendDisplay>().setItem(data[i]);
                updateElementPosition(i);
                showAnItem(items[i]);
            }
            else
            {
                hideAnItem(items[i]);
            }
        }
        content.width = scrollField.width;
        if (data != null && data.Count > 0)
        {
            // The height is the depth of the last filled item plus 0.4, but never less than the
            // scroll field height.
            content.height = Mathf.Abs(items[data.Count - 1].localPosition.y) + 0.4f;
            if (content.height < scrollField.height)
            {
                content.height = scrollField.height;
            }
        }
        else
        {
            content.height = scrollField.height;
        }
    }

    private void getList()
    {
        searchCnt = dbManager.socialHub.searchResult.Count;
        data.Clear();
        data.AddRange(dbManager.socialHub.searchResult);
        data.AddRange(dbManager.socialHub.recommendList);
    }

    /// <summary>
    /// Columns alternate by parity within each section, and the second column adds margin.z to the
    /// gap. Rows after the first step down by item height, margin.w and margin.y.
    /// </summary>
    private void updateElementPosition(int i)
    {
        Transform it = items[i];
        Vector3 pos = new Vector3(0.0f, 0.0f, -0.1f);
        float iw = it.GetComponent<UIComponent>().width;
        float ih = it.GetComponent<UIComponent>().height;
        int row;
        if (i < searchCnt)
        {
            row = i / itemInRow;
            if (i % 2 == 0)
            {
                pos.x = padding.x + margin.x + iw / 2.0f;
            }
            else
            {
                pos.x = padding.x + margin.x * 2 + margin.z + iw + iw / 2.0f;
            }
            if (row == 0)
            {
                pos.y = -0.9f - (padding.y + margin.y + ih / 2.0f);
                if (searchCnt > 0)
                {
                    pos.y -= 0.25f;
                }
            }
            else
            {
                pos.y = items[i - itemInRow].localPosition.y;
                pos.y -= ih + margin.w + margin.y;
            }
        }
        else
        {
            row = (i - searchCnt) / itemInRow;
            if ((i - searchCnt) % 2 == 0)
            {
                pos.x = padding.x + margin.x + iw / 2.0f;
            }
            else
            {
                pos.x = padding.x + margin.x * 2 + margin.z + iw + iw / 2.0f;
            }
            // The first row of recommendations hangs under the recommend label when search results
            // exist. Otherwise it uses the same fixed -0.9 start as the search results.
            if (row == 0)
            {
                if (searchCnt > 0)
                {
                    pos.y = recommandLabel.localPosition.y - 0.25f - ih / 2.0f;
                }
                else
                {
                    pos.y = -0.9f - (padding.y + margin.y + ih / 2.0f);
                }
            }
            else
            {
                pos.y = items[i - itemInRow].localPosition.y;
                pos.y -= ih + margin.w + margin.y;
            }
        }
        it.localPosition = pos;
    }

    protected override void createNewElement(int i)
    {
        Transform newElement = Instantiate(friendDisplayPrefab) as Transform;
        newElement.GetComponent<FriendDisplay>().initialize(FriendDialog.FriendPages.recommand, null, friendRecommandPage, null);
        items.Add(newElement);
        content.addChild(newElement.GetComponent<UIIcon>());
        newElement.localPosition = new Vector3(0.0f, 0.0f, 50.0f);
    }
}
