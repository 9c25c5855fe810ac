/*
 * Plays the growth cutscene for one dino in a zoo. It tints the dino, brings it toward the camera
 * under a dark fade and shows the grow-item icon. It then plays a victory animation whose Spine
 * events, handled by onSpineEvent, restore the tint, spawn a fragment and a wave effect and shake
 * the camera. A level hint pops up and stays for up to 60 seconds or until the mouse button is
 * down, then the dino returns to its spot. play and onSpineEvent share targetDino, growingFragment
 * and growingWave; the handler is subscribed only for the span of play.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class DinoGrowingAnimation : MonoBehaviour
{
    private DatabaseManager dbManager;
    private ZooManager zooManager;
    private CameraControl cameraCtrl;
    
    /// <summary>
    /// Created by the roar event and destroyed at the end of play if it was created.
    /// </summary>
    private Transform growingFragment;
    private Transform growingWave;
    private Transform growingItemPrefab;
    private Transform growingFragmentPrefab;
    private Transform growingWavePrefab;
    /// <summary>
    /// A sheet of gray icons, looked up by ItemType name.
    /// </summary>
    private SpriteSheet itemGray;
    
    private Dino targetDino;

    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        zooManager = GameObject.Find("Managers").GetComponent<ZooManager>();
        cameraCtrl = CameraControl.getRuntime();
        
        growingItemPrefab = Resources.Load<Transform>("Animations/DinoGrowing/GrowingItemAnimation");
        growingFragmentPrefab = Resources.Load<Transform>("Animations/DinoGrowing/grow_fragment");
        growingWavePrefab = Resources.Load<Transform>("Animations/DinoGrowing/grow_wave");
        itemGray = new SpriteSheet("UI/MenuDialog/Textures/LevelUp_gray");
    }
    
    public void destroy()
    {
        
    }
    
    public IEnumerator play(int targetDinoID, int growingItemType)
    {
        SystemDialog.hideConnectingSplash();
        
        // The dino must be in some zoo; otherwise Find returns null and this line throws.
        targetDino = zooManager.zoos.Find(x => x.dino != null && x.dino.id == targetDinoID).dino;
        // The tint (0.4, 0.85, 1) stays until a roar event resets it to white.
        targetDino.sAnim.skeleton.r = 0.4f;
        targetDino.sAnim.skeleton.g = 0.85f;
        targetDino.sAnim.skeleton.b = 1f;

        // Move Toward camera
        Vector3 targetDinoOriginPos = targetDino.transform.position;
        targetDino.transform.Find("HPBar").GetComponent<HealthBar>().hide();

        targetDino.transform.position = new Vector3(targetDinoOriginPos.x, targetDinoOriginPos.y, -9.65f);
        StartCoroutine(cameraCtrl.fadeTo(new Color(0f, 0f, 0f, 0.7f)));
        
        yield return StartCoroutine(AnimationManager.smoothMove(targetDino.transform, new Vector3(targetDinoOriginPos.x, 0.3f, -9.65f), new Vector3(0.035f, 0.035f, 1f), 0.8f, 0.3f));
        
        // Instantiate Growing item
        GrowingItemAnimation growingItem = ((Transform)Instantiate(growingItemPrefab, new Vector3(cameraCtrl.transform.position.x, cameraCtrl.transform.position.y, -9.67f), Quaternion.identity)).GetComponent<GrowingItemAnimation>();
        growingItem.initialize();
        // The gray sprite is fetched by the enum name of growingItemType, so the sheet must hold a
        // sprite with that name.
        growingItem.begin(dbManager.getItemIcon(growingItemType), itemGray.get(((DatabaseManager.ItemType)growingItemType).ToString()));
        yield return new WaitForSeconds(2f);
                
        // Play targetDino Animation
        targetDino.sAnim.state.Event += new Spine.AnimationState.EventDelegate(onSpineEvent);
        // Zoo type 3 uses the village variants; in both branches an idle loop is queued after the
        // victory animation.
        if (targetDino.dinoZooType == 3)
        {
            targetDino.sAnim.state.SetAnimation(0, "victory_village", false);
            targetDino.sAnim.state.AddAnimation(0, "idle_village", true, -0.1f);
        }
        else
        {
            targetDino.sAnim.state.SetAnimation(0, "victory", false);
            targetDino.sAnim.state.AddAnimation(0, "idle", true, -0.1f);
        }
        
        yield return new WaitForSeconds(1.2f);
        
        // Show "MAX"
        Transform maxLevel = Instantiate(Resources.Load<Transform>("Animations/DinoGrowing/MaxLevelHint"), new Vector3(cameraCtrl.transform.position.x, cameraCtrl.transform.position.y + 1f , -9.6f), Quaternion.identity) as Transform;
        maxLevel.Find("Level").GetComponent<ImageFloatText>().init(0, "Animations/DinoLeveling/Textures/LV_Number_Ward");
        maxLevel.Find("Level").GetComponent<ImageFloatText>().setTextInt(targetDino.level + 10);
        // The hint starts nearly invisible, and the awaited smoothMove grows it to full scale
        // while raising it to 1.8 above the camera's y.
        maxLevel.localScale = new Vector3(0.001f, 0.001f, 1f);
        yield return StartCoroutine(AnimationManager.smoothMove(maxLevel, new Vector3(cameraCtrl.transform.position.x, cameraCtrl.transform.position.y + 1.8f , -9.67f), Vector3.one, 0.3f, 0.3f));
        
        // Waits until 60 s have passed or until the left mouse button is down on any frame,
        // including the first.
        float timer = 60f;
        while (true)
        {
            timer -= Time.deltaTime;
            if (timer < 0f)
                break;
            
            if (Input.GetMouseButton(0))
                break;
                
            yield return null;
        }

        Destroy(maxLevel.gameObject);
        
        // Move
        StartCoroutine(AnimationManager.smoothMove(targetDino.transform, new Vector3(targetDinoOriginPos.x, targetDinoOriginPos.y, -9.65f), targetDino.transform.localScale, 0.4f, 0.3f));
        yield return StartCoroutine(cameraCtrl.fadeIn());
        
        targetDino.transform.position = targetDinoOriginPos;
        targetDino.transform.Find("HPBar").GetComponent<HealthBar>().show();
        // Removing a new delegate instance works because delegates compare equal by target and
        // method.
        targetDino.sAnim.state.Event -= new Spine.AnimationState.EventDelegate(onSpineEvent);
        // Either object is null if no roar event fired.
        if (growingFragment != null)
        {
            Destroy(growingFragment.gameObject);
        }
        if (growingWave != null)
        {
            Destroy(growingWave.gameObject);
        }
    }
    
    /// <summary>
    /// Reacts to Spine events of the target dino by their string form: "roar" starts the growth
    /// effects and any name containing "shake" shakes the camera.
    /// </summary>
    public void onSpineEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.ToString() == "roar")
        {
            // DontRequireReceiver keeps SendMessage from logging an error when no component has
            // playSFX.
            targetDino.SendMessage("playSFX", e.Int, SendMessageOptions.DontRequireReceiver);
            targetDino.sAnim.skeleton.r = 1f;
            targetDino.sAnim.skeleton.g = 1f;
            targetDino.sAnim.skeleton.b = 1f;
            
            Vector3 pos = cameraCtrl.transform.position;
            pos.z = -9.66f;
            growingFragment = Instantiate(growingFragmentPrefab, pos, Quaternion.identity) as Transform;
            // The wave is placed 0.01 closer to the camera than the fragment, since Vector3.back
            // is −z.
            growingWave = Instantiate(growingWavePrefab, pos + Vector3.back * 0.01f, Quaternion.identity) as Transform;
        }
        if (e.ToString().Contains("shake"))
        {
            // The text after the first underscore is the shake count, and the count is 1 when
            // there is none. For "shake_3" the first argument is 0.3 and the last is 0.1 × 9 =
            // 0.9. A non-numeric second part makes Convert.ToInt32 throw.
            string[] lines = e.ToString().Split(new string[] { "_" }, System.StringSplitOptions.RemoveEmptyEntries);
            int count = lines.Length >= 2 ? System.Convert.ToInt32(lines[1]) : 1;
            cameraCtrl.gameObject.AddComponent<ShakeEffect>().begin(0.1f * count, null, 0.01f, 0.01f, 0f, 0.1f * count * count);
        }
    }
}
