/*
 * Plays the evolution cutscene as a coroutine and swaps the evolved dino into the same zoo. It
 * spawns the evolved form far off screen and brings the old dino toward the camera under a dark
 * fade. It then circles one EvoItemAnimation per required relic around the old dino and pulses the
 * main light from the first item's blinker. After the gachapon highlight reel for the new form, it
 * moves that form to the zoo, rewrites the shared tribe data and replaces the zoo's dino
 * reference. initialize must run before play, because play relies on the cached managers and the
 * item prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DinoEvolutingAnimation : MonoBehaviour
{
    /// <summary>
    /// All of these are filled by initialize; play reads them without null checks.
    /// </summary>
    private DatabaseManager dbManager;
    private AnimationManager animManager;
    private ZooManager zooManager;
    private CameraControl cameraCtrl;
    private Transform evoItemPrefab;
    
    public void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        animManager = GetComponent<AnimationManager>();
        zooManager = GameObject.Find("Managers").GetComponent<ZooManager>();
        cameraCtrl = CameraControl.getRuntime();
        evoItemPrefab = Resources.Load<Transform>("Animations/DinoEvoluting/EvoItemAnimation");
    }
    
    public void destroy()
    {
        
    }

    public IEnumerator play(int targetDinoID)
    {  
        // The dino with targetDinoID must be in some zoo; otherwise Find returns null and the next
        // line throws.
        Zoo targetZoo = zooManager.zoos.Find(x => x.dino != null && x.dino.id == targetDinoID);
        Dino targetDino = targetZoo.dino;
        
        // Instantiate new Dino
        Transform prefab = Resources.Load<Transform>("Dino/Dino_" + targetDino.evoID.ToString("000"));
        // The new dino is spawned at y -120, out of view, and stays there until the highlight reel
        // uses it.
        Transform dino = Instantiate(prefab, new Vector3(20f, -120, -9.5f), Quaternion.identity) as Transform;
        // GachaponDino is only attached for the cutscene and is removed as the last step.
        dino.gameObject.AddComponent<GachaponDino>().initialize();
                
        // Requirements are indexed by the star level the dino is about to reach.
        DinoEvoluteRequirement requirements = dbManager.dinoEvoluteRequirements[targetDino.starLevel + 1];
        
        // Get item types from requirement info
        List<DatabaseManager.ItemType> itemTypes = new List<DatabaseManager.ItemType>();
        // Each of the five relic slots with a nonzero count adds item type 11 + slot index. For
        // example, relics {0,3,0,1,0} give types 12 and 14, in slot order.
        for (int i = 0; i < 5; i++)
        {
            if (requirements.relics[i] != 0)
            {
                itemTypes.Add((DatabaseManager.ItemType)(11 + i));
            }
        }
        
        // Instantiate evolve item animation objects
        List<EvoItemAnimation> evoItems = new List<EvoItemAnimation>();
        List<float> startAngles = new List<float>();
        // Start angles are spread evenly from 90 degrees: two items give step 180, so angles 90
        // and 270. The light loop below reads evoItems[0], so at least one relic must be required.
        float step = 360f / itemTypes.Count;
        for (int i = 0; i < itemTypes.Count; i++)
        {
            // Items wait at z 50 until they are positioned and started.
            evoItems.Add(((Transform)Instantiate(evoItemPrefab, new Vector3(0f, 0f, 50f), Quaternion.identity)).GetComponent<EvoItemAnimation>());
            evoItems[i].initialize();
            startAngles.Add(90f + step * i);
        }

        animManager.gachaponAnim.prepareDinoHighlightReel();

        SystemDialog.hideConnectingSplash();

        // Move Toward camera
        Vector3 targetDinoOriginPos = targetDino.transform.position;
        targetDino.transform.Find("HPBar").GetComponent<HealthBar>().hide();
        
        targetDino.transform.position = new Vector3(targetDinoOriginPos.x, targetDinoOriginPos.y, -9.65f);
        // The fade is not awaited, so it runs alongside the move toward the camera.
        StartCoroutine(cameraCtrl.fadeTo(new Color(0f, 0f, 0f, 0.7f)));
        
        yield return StartCoroutine(AnimationManager.smoothMove(targetDino.transform, new Vector3(targetDinoOriginPos.x, 0.3f, -9.65f), new Vector3(0.035f, 0.035f, 1f), 0.8f, 0.3f));

        // Disappear to middle and get item
        Light mainLight = GameObject.Find("CameraPivot/MainCamera/MainLight").GetComponent<Light>();
        // Kept so the light can be restored after the pulsing.
        float originIntensity = mainLight.intensity;
                
        // The items sit at the camera's x and y, 0.02 nearer the camera than the raised dino. They
        // run their own coroutines while play waits 2.6 s.
        Vector3 center = new Vector3(cameraCtrl.transform.position.x, cameraCtrl.transform.position.y, targetDino.transform.position.z - 0.02f);
        
        for (int i = 0; i < evoItems.Count; i++)
        {
            evoItems[i].transform.position = center;
            evoItems[i].begin(itemTypes[i], startAngles[i]);
        }
        
        yield return new WaitForSeconds(2.6f);

        // Light spark
        SFXspeaker.play(targetDino.gameObject, "SE_DinoEvolution", 0.8f);            
        float timer = 0f;
        while (timer < 2.5f)
        {
            // Intensity is the original value plus 0.2 × blinker alpha − 0.1, so an alpha in [0,1]
            // swings it by ±0.1 around the original.
            float alpha = evoItems[0].blinker.color.a * 0.2f - 0.1f + originIntensity;
            mainLight.intensity = alpha;
            timer += Time.deltaTime;
            yield return null;
        }
        mainLight.intensity = originIntensity;
        // The new dino's center is taken now and used after the reel as an x offset for its final
        // position.
        center = DinoUIDisplay.getDinoCenter(dino.GetComponent<Dino>());
        
        // Both the items and the old dino are parked at z 50, out of view, before the reel.
        for (int i = 0; i < evoItems.Count; i++)
        {
            evoItems[i].transform.position = new Vector3(0f, 0f, 50f);
            targetDino.transform.position = new Vector3(0f, 0f, 50f);
        }
        
        // DinoHighlightReel
        yield return StartCoroutine(animManager.gachaponAnim.dinoHighlightReel(targetDino.evoID, dino, cameraCtrl.transform.position));
        
        // Move
        center = targetZoo.transform.position - new Vector3(center.x, 0f, 0f);

        // The move is not awaited; only fadeIn is. The snap that follows sets the exact position,
        // including the zoo's z.
        StartCoroutine(AnimationManager.smoothMove(dino.transform, new Vector3(center.x, center.y, -9.65f), dino.transform.localScale, 0.4f, 0.3f));
        yield return StartCoroutine(cameraCtrl.fadeIn());
        dino.transform.position = center;
        
        // Set New Dino Info
        DinoDynamicInfoObject targetDinoData = dbManager.tribeInfo.dinos.Find(x => x.id == targetDinoID);
        // The shared tribe entry gets the evolved static id before it is handed to the new Dino's
        // initialize.
        targetDinoData.staticDataID = targetDino.evoID;
        dino.GetComponent<Dino>().initialize(dbManager.tribeInfo, targetDinoData);
        dino.gameObject.AddComponent<SLGDino>().initialize();
        dino.transform.Find("HPBar").GetComponent<HealthBar>().show();
        // The zoo points at the new dino before the old object is destroyed below.
        targetZoo.dino = dino.GetComponent<Dino>();
        
        // Destroy Item evoItems and temporaryDino
        for (int i = 0; i < evoItems.Count; i++)
        {
            Destroy(evoItems[i].gameObject);
        }
        Destroy(targetDino.gameObject);
        Destroy(dino.GetComponent<GachaponDino>());
    }
}
