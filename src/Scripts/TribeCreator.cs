/*
 * Builds a tribe scene from a TribalInfoObject. It creates a GameObject named "Managers" with a
 * TribalManager, loads the background prefab by its two-digit id, and sets up sub-managers
 * according to the option. SLG also sets up the zoo manager and adds the SLG manager components.
 * Scouting places the tribe at y 103.5 with only people and houses. Any other option sets up
 * people and houses at the SLG height. Each branch computes the left and right bounds stored on
 * the manager and widened on the background. Once create has run, the next Update removes this
 * component.
 */
using UnityEngine;

public class TribeCreator : MonoBehaviour
{
    public enum InstantiateOption
    {
        SLG, 
        Scouting, 
        PvP
    }

    /// <summary>
    /// This flag is set at the end of create, after which Update destroys the component, so one
    /// creator serves a single create call.
    /// </summary>
    private bool jobDone = false;
    /// <summary>
    /// The extra distance past the last house that is added to the left bound in the SLG and
    /// default branches.
    /// </summary>
    public float entrance = 7.8f;

    #region Functions

    public TribalManager create(TribalInfoObject tribe, InstantiateOption option, int backgroundOverwrite)
    {
        var tribeLeftBound = 0f;
        var tribeRightBound = 0f;
        Vector3 backgroundPos = new Vector3(0, 0, 0);

        GameObject go = new GameObject();
        TribalManager tribalManager = go.AddComponent<TribalManager>();
        go.name = "Managers";
        tribalManager.initialize(tribe);

        // A background id of 4 is replaced by backgroundOverwrite. The "00" format turns id 2 into
        // "Background_02".
        int photoID_Background = tribe.photoID_Background;
        if (photoID_Background == 4)
        {
            photoID_Background = backgroundOverwrite;
        }

        Background background;
        switch (option)
        {
            case InstantiateOption.SLG:
                backgroundPos = new Vector3(0f, 3.5f, 10f);
                background = (Instantiate(Resources.Load<Transform>("Background/Background_" + photoID_Background.ToString("00")), backgroundPos, Quaternion.identity) as Transform).GetComponent<Background>();
                background.initialize(0.1f, 0.1f);
                // ground sits 3.5 below the background, which is 0 here and 100 for scouting.
                tribalManager.ground = backgroundPos.y - 3.5f;
                tribalManager.background = background;
                tribalManager.peopleManager.initialize(tribalManager);
                tribalManager.zooManager.initialize(tribalManager);
                tribalManager.houseManager.initialize(tribalManager, option);
                // The SLG components are added only after the core managers are initialized,
                // because they receive the ready tribalManager.
                go.AddComponent<SLGpeopleManager>().initialize(tribalManager);
                go.AddComponent<SLGHouseManager>().initialize(tribalManager);
                go.AddComponent<SLGtribalManager>().initialize(tribalManager);

                var isExpandable = tribalManager.houseManager.isExpandable();
                var isZooExpandable = tribalManager.zooManager.isExpandable();

                Vector3 firstHousePos = tribalManager.houseManager.getLastHousePosition();
                // Example: last house x -10, expandable, entrance 7.8 gives -10 - 6.8 - 7.8 =
                // -24.6. The right bound is the zoo slot position plus 11.8 (or 5.9 when not
                // expandable) plus 6.
                tribeLeftBound = firstHousePos.x - 3.4f * (isExpandable ? 2 : 1) - entrance;
                tribeRightBound = ZooManager.getPositionX(tribe.dinoZoos.Count) + 
                    11.8f * (isZooExpandable ? 1f : 0.5f) + 6f;
                break;
            case InstantiateOption.Scouting:
                backgroundPos = new Vector3(0f, 103.5f, 10f);
                background = (Instantiate(Resources.Load<Transform>("Background/Background_" + photoID_Background.ToString("00")), backgroundPos, Quaternion.identity) as Transform).GetComponent<Background>();
                background.initialize(0.1f, 0.1f);
                // After the rename, a lookup of "Managers" by name does not find the scouting
                // tribe.
                go.name = "ScoutingTribe";
                tribalManager.ground = backgroundPos.y - 3.5f;
                tribalManager.background = background;
                tribalManager.peopleManager.initialize(tribalManager);
                tribalManager.houseManager.initialize(tribalManager, option);

                Vector3 firstHousePos2 = tribalManager.houseManager.getLastHousePosition();
                tribeLeftBound = firstHousePos2.x;
                tribeRightBound = 0;
                break;
            default:

                backgroundPos = new Vector3(0f, 3.5f, 10f);
                background = (Instantiate(Resources.Load<Transform>("Background/Background_" + photoID_Background.ToString("00")), backgroundPos, Quaternion.identity) as Transform).GetComponent<Background>();
                background.initialize(0.1f, 0.1f);
                tribalManager.ground = backgroundPos.y - 3.5f;
                tribalManager.background = background;
                tribalManager.peopleManager.initialize(tribalManager);
                tribalManager.houseManager.initialize(tribalManager, option);
                // The margin is the same as the SLG expandable case (2 × 3.4 = 6.8) plus the
                // entrance.
                tribeLeftBound = tribalManager.houseManager.getLastHousePosition().x - 
                    6.8f - entrance;
                tribeRightBound = 0;
                break;
        }

        // The boundary is a zero-height rect 1.5 below the background centre, which is used for
        // its horizontal extent.
        var tribeTop = backgroundPos.y - 1.5f;
        tribalManager.tribalBoundary = Rect.MinMaxRect(tribeLeftBound, tribeTop, tribeRightBound, tribeTop);
        // The background bounds are wider than the tribe by one screen width on each side.
        background.tribeLeftBound = tribeLeftBound - 
                                    CameraControl.screenBoundary.width;
        background.tribeRightBound = tribeRightBound + 
                                     CameraControl.screenBoundary.width;
        tribalManager.background = background;

        CameraControl.getRuntime().wind = tribalManager.weatherCtrl.GetComponent<Wind>();
        jobDone = true;

        return tribalManager;
    }
    #endregion

    #region Unity Funcitons

    /// <summary>
    /// Destroy(this) removes only this component, so the created managers stay.
    /// </summary>
    void Update()
    {
        if (jobDone)
        {
            Destroy(this);
        }
    }
    #endregion
}
