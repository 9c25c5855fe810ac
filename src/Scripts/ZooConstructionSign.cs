/*
 * Shows the remaining build time and the soul-gem speed-up cost for the parent Zoo.
 * updateTimeLeft, called from initialize and from Zoo.Update every frame, hides the sign and
 * returns -1 when the zoo is not building or the time has run out. Otherwise it writes the labels,
 * shows the sign and returns the ticks left.
 */
using UnityEngine;

public class ZooConstructionSign : MonoBehaviour
{
    private DatabaseManager dbManager = null;

    public TextMesh timeLeftLabel = null;
    public TextMesh speedupCostLabel = null;
    public SpriteRenderer soulgemIcon = null;
    public UIButton speedupButton = null;

    private Zoo zoo = null;

    #region Functions
    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        zoo = transform.parent.gameObject.GetComponent<Zoo>();
        updateTimeLeft();
    }

    public long updateTimeLeft()
    {
        if(!zoo.isBuilding)
        {
            hide();
            return -1;
        }

        // getConstructionTime already returns ticks, so this TimeSpan wraps the same value for the
        // Hours/Minutes/Seconds fields.
        var constructionTime = new System.TimeSpan(Zoo.getConstructionTime(zoo.data, dbManager));
        if (constructionTime.Ticks < 0)
        {
            hide();
            return -1;
        }
        timeLeftLabel.text = constructionTime.Hours.ToString("0") + ":" + constructionTime.Minutes.ToString("00") + ":" + constructionTime.Seconds.ToString("00");

        // Each started hour costs one: 2:15:30 left costs 3, and anything under an hour costs 1.
        var cost = constructionTime.Hours + 1;
        speedupCostLabel.text = cost.ToString();

        show();

        return constructionTime.Ticks;
    }
    #endregion  

    #region UIEvents
    public void show()
    {
        GetComponent<Renderer>().enabled = true;
        timeLeftLabel.GetComponent<Renderer>().enabled = true;
        speedupCostLabel.GetComponent<Renderer>().enabled = true;
        soulgemIcon.GetComponent<Renderer>().enabled = true;
        speedupButton.show();
    }
    public void hide()
    {
        GetComponent<Renderer>().enabled = false;
        timeLeftLabel.GetComponent<Renderer>().enabled = false;
        speedupCostLabel.GetComponent<Renderer>().enabled = false;
        soulgemIcon.GetComponent<Renderer>().enabled = false;
        speedupButton.hide();
    }
    #endregion
}
