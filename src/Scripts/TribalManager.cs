/*
 * Holds the shared state of one tribe scene, namely the tribe data, boundary, ground line, camera,
 * background and weather, and owns the people, house and zoo managers it adds as components.
 * Expanding the tribe widens the boundary, hands it to the camera, and shifts edge props found by
 * their clone names.
 */
using UnityEngine;


public class TribalManager : MonoBehaviour
{
    public DatabaseManager dbManager { get; private set; }
    public PeopleManager peopleManager { get; private set; }
    public HouseManager houseManager { get; private set; }
    public ZooManager zooManager { get; private set; }
    public CameraControl cameraCtrl { get; set; }
    public Background background { get; set; }
    public Transform weatherCtrl { get; set; }
    public TribalInfoObject tribe { get; set; }
    public Rect tribalBoundary { get; set; }
    public float ground { get; set; }

    
    /// <summary>
    /// tribalBoundary, ground and background are not assigned here, so they must be set before the
    /// expand methods or anything that reads them runs.
    /// </summary>
    public void initialize(TribalInfoObject tribe)
    {
        this.tribe = tribe;

        dbManager = DatabaseManager.getRuntime();

        peopleManager = gameObject.AddComponent<PeopleManager>();
        houseManager = gameObject.AddComponent<HouseManager>();
        zooManager = gameObject.AddComponent<ZooManager>();

        cameraCtrl = CameraControl.getRuntime();
        weatherCtrl = Instantiate(Resources.Load<Transform>("Background/WeatherController")) as Transform;
        // Parenting the weather controller to this object means the destroy method removes it
        // along with the scene.
        weatherCtrl.parent = transform;
    }

    public void gainExp(DatabaseManager.EventType eventType)
    {
        // Event experience is looked up by the event type's integer value.
        tribe.tribalExp += dbManager.eventExp[(int)eventType];
    }

    public void expandSpace()
    {
        // adjust boundary
        tribalBoundary = new Rect(
            tribalBoundary.xMin - 3.4f, tribalBoundary.yMin, tribalBoundary.width + 3.4f, tribalBoundary.height
        );
        background.tribeLeftBound -= 3.4f;
        cameraCtrl.mouseBoundary = tribalBoundary;
        
        // adjust left edge facilities
        GameObject frontgate = GameObject.Find("Frontgate(Clone)");
        if (frontgate != null) frontgate.transform.position += Vector3.left * 3.4f;
        GameObject stop = GameObject.Find("StopSign(Clone)");
        if (stop != null) stop.transform.position += Vector3.left * 3.4f;
        GameObject nearPOffice = GameObject.Find("PostOffice(Clone)");
        if (nearPOffice != null) nearPOffice.transform.position += Vector3.left * 3.4f;
        GameObject expandSign = GameObject.Find("ExpandSign(Clone)");
        if (expandSign != null) expandSign.transform.position += Vector3.left * 3.4f;
        
        // adjust npc behavior
        SLGpeopleManager sm = GetComponent<SLGpeopleManager>();
        // The people manager is optional here, since it is only notified when present.
        if (sm != null) sm.expandSpace();
    }

    public void expandZoo()
    {
        // An expandable zoo grows by the full 11.8 units, and otherwise only half, 5.9 units, is
        // added on the right.
        bool zooExpand = zooManager.isExpandable();

        // adjust boundary
        tribalBoundary = new Rect(
            tribalBoundary.xMin, 
            tribalBoundary.yMin, 
            tribalBoundary.width + 11.8f * (zooExpand ? 1f : 0.5f), 
            tribalBoundary.height
        );
        background.tribeRightBound += 11.8f * (zooExpand ? 1f : 0.5f);
        cameraCtrl.mouseBoundary = tribalBoundary;

        // adjust facility
        GameObject build = GameObject.Find("BuildZooSign(Clone)");
        if (build != null) {
            // The build sign moves with a full expansion and is removed when the zoo can no longer
            // expand.
            if (zooExpand) build.transform.position += Vector3.right * 11.8f;
            else Destroy(build);
        }
        GameObject tower = GameObject.Find("Watchtower_001(Clone)");
        if (tower != null) tower.transform.position += Vector3.right * 11.8f;
        GameObject backdoor = GameObject.Find("Backdoor(Clone)");
        if (backdoor != null) {
            if (zooExpand) backdoor.transform.position += Vector3.right * 11.8f;
            else backdoor.transform.position += Vector3.right * 5f;
            GetComponent<SLGpeopleManager>().resetBackpackerPosition();
        }
    }

    /// <summary>
    /// Tears down the managers before removing the background and this whole game object.
    /// </summary>
    public void destroy()
    {
        peopleManager.destroy();
        houseManager.destroy();
		zooManager.destroy();
		Destroy(background.gameObject);
        Destroy(gameObject);
    }
}
