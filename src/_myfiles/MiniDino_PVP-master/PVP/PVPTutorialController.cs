/*
 * Runs a scripted tutorial over a PVP match. initiailze finds the UI buttons, builds a full-screen
 * input blocker, fixes the house charm rules and starts setpCheck, which chains the step
 * coroutines in a fixed order. Each interactive step pauses the manager, lifts its target objects
 * in z in front of the blocker, shows a pointer and a localized instruction panel, and waits on a
 * flag or counter set by event callbacks. It then undoes all of that. startPostion lets every step
 * put lifted objects back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PVPTutorialController : MonoBehaviour
{
    public PVPGameManager pvpGameManager; 
    public PVPHouseCreateManger pvpHouseCreateManger;
	public PVPDino pvpDino; 
    DatabaseManager dbManager;
    CameraControl cameraCtrl;
    Transform skillButtonTransform;
    Transform soldier01ButonTransform;
    Transform soldier02ButonTransform;
    Transform regroupButtonTransform;
    UIEventListener skillButtonListener;
    UIEventListener soldier01ButtonListener;
    UIEventListener soldier02ButtonListener;
    UIEventListener regroupButtonListener;
    Transform pointClick;
    Transform charmPointTouch; 
    Transform uiBlocker;
    Transform instructionPanel;
    CreatCharmPointController creatCharmPointController;
    UIEventListener uiBlockerListener;
    bool skillBtnUse;
    bool charmPointCreate; 
    int charmUse;

    /// <summary>
    /// Original local positions keyed by object, added only on first sight, read back by
    /// objectMoveStartPostion and emptied at the end of each charm step.
    /// </summary>
    Dictionary<GameObject, Vector3> startPostion = new Dictionary<GameObject, Vector3>();
    // Use this for initialization
    public void initiailze(PVPGameManager gameManager){ 
        pvpGameManager = gameManager;
        pvpHouseCreateManger = gameManager.pvpHouseCreateManger;
        // The callback sets charmPointCreate, the flag that waiteToCharmPointCreat polls.
        pvpHouseCreateManger.charmPointCreatDelegate += charmPointCreatCallBack;
		dbManager= DatabaseManager.getRuntime();
        cameraCtrl = GameObject.Find("CameraPivot").GetComponent<CameraControl>();
        skillButtonTransform = GameObject.Find("CameraPivot/UIAnchors/BottomLeft/SoldierUIContent/Skill").transform;
        soldier01ButonTransform = GameObject.Find("CameraPivot/UIAnchors/BottomLeft/SoldierUIContent/Soldier_01").transform;
        soldier02ButonTransform = GameObject.Find("CameraPivot/UIAnchors/BottomLeft/SoldierUIContent/Soldier_02").transform;
        regroupButtonTransform = GameObject.Find("CameraPivot/UIAnchors/BottomLeft/SoldierUIContent/Soldier_Retreat").transform;
        skillButtonListener = skillButtonTransform.gameObject.GetComponent<PVPUIButton>().skillButtonEventListener;
        if (soldier01ButonTransform != null)
        {
            soldier01ButtonListener = soldier01ButonTransform.gameObject.GetComponent<UIEventListener>();
        }
        if (soldier02ButonTransform != null)
        {
            soldier02ButtonListener = soldier02ButonTransform.gameObject.GetComponent<UIEventListener>();
        }
        regroupButtonListener = regroupButtonTransform.gameObject.GetComponent<UIEventListener>();
        pointClick = Resources.Load<Transform>("PVP/PVPPointerClick");
        instructionPanel = Resources.Load<Transform>("PVP/PVPInstructionPanel");
        uiBlocker = Instantiate(Resources.Load<Transform>("PVP/PVPUIBlocker"), Vector3.zero, Quaternion.identity) as Transform; 
		Transform centerFilter = cameraCtrl.transform.FindChild ("UIAnchors/Center") ;
		// The blocker sits 2.5 units nearer in z than the center anchor and is parented to it, so
		// it follows the camera rig.
		uiBlocker.position =  centerFilter.position + new Vector3 (0,0,-2.5f);
		uiBlocker.parent = centerFilter;
		// This is world units per pixel; with orthographicSize 5 on a 1920x1080 screen it gives
		// 5/540, so the collider is about 17.8 by 10 units and covers the whole view.
		float worldScreenHeight = Camera.main.orthographicSize / (Screen.height / 2.0f);
		uiBlocker.GetComponent<BoxCollider2D> ().size = new Vector2 (worldScreenHeight * Screen.width, worldScreenHeight * Screen.height);
        uiBlockerListener=uiBlocker.gameObject.GetComponent<UIEventListener>(); 
        // All three handlers are empty, so taps landing on the blocker's collider do nothing.
        uiBlockerListener.OnTapDelegateList += uiBlockeButtonUse; 
        uiBlockerListener.OnPressEndDelegateList += uiBlockeButtonUse;
        uiBlockerListener.OnTouchStartDelegateList += uiBlockeButtonUse;
        uiBlocker.gameObject.SetActive(false);
        charmPointTouch = gameManager.touchPointer.transform; 
        // The blocker is at center-2.5 and the pointer at center-2.6, so the pointer sits 0.1 in
        // front of it, the same offset objectMoveBeforeFilter gives lifted objects.
        charmPointTouch.position=centerFilter.position + new Vector3(0, 0, -2.6f);
        // Min equals max at every index, so setCharmRule gets fixed counts per house, e.g. index 0
        // gets 2 CP and 0 AP.
        int[] houseCPMaxNumber = { 2,0,2 };
        int[] houseCPMinNumber = { 2,0,2 };
        int[] houseAPMaxNumber = { 0,1,1 };
        int[] houseAPMinNumber = { 0,1,1 };
        pvpHouseCreateManger.houseCPMaxNumber=houseCPMaxNumber;
        pvpHouseCreateManger.houseCPMinNumber = houseCPMinNumber;
        pvpHouseCreateManger.houseAPMaxNumber = houseAPMaxNumber;
        pvpHouseCreateManger.houseAPMinNumber = houseAPMinNumber;
        pvpHouseCreateManger.setCharmRule(); 
        PVPHouse house = pvpHouseCreateManger.getFirstHouse();
        Transform dinoCharmPointCreater = house.transform.FindChild("DinoCharmPointCreater");
        // Only the first house's charm point creator is tracked; its items list is what both charm
        // steps read.
        creatCharmPointController = dinoCharmPointCreater.GetComponent<CreatCharmPointController>();
        creatCharmPointController.oneAngryPointGetPoint = 100;
        creatCharmPointController.disappearTime = 0;
        pvpDino = pvpGameManager.dino;
        DamageController damageController = pvpDino.GetComponent<DamageController>();
        // A damage sender set to 0 is added to the player dino and registered with its
        // DamageController.
        DamageSender damageSetting=pvpDino.gameObject.AddComponent<DamageS_TutorialInvincible>();
        damageSetting.damageSetting(0);
        damageController.addDamage(damageSetting, null); 
        StartCoroutine(setpCheck());
    }
    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// Steps run strictly in this order, each starting only after the previous coroutine finishes;
    /// there is a 2 second gap before the skill step.
    /// </summary>
    IEnumerator setpCheck()
    {
        yield return StartCoroutine(waiteToGamePlay());
        yield return StartCoroutine(soldierButtonUseCheck());
        yield return StartCoroutine(checkDinoInAttack());
        yield return StartCoroutine(regroupButtonUseCheck());
        yield return StartCoroutine(waiteToCharmPointCreat());
        yield return StartCoroutine(getCharmPointCheck()); 
        yield return StartCoroutine(waiteToCharmPointCreat());
        yield return StartCoroutine(getAngaryPointCheck());
        yield return new WaitForSeconds(2);
        yield return StartCoroutine(skillButtonUseCheck());
    }
    IEnumerator waiteToGamePlay()
    {
        while (true)
        {
            if (pvpGameManager.gameStep == PVPGameManager.PVPGameStep.GamePlay)
            {
                break;
            }
            yield return null;
        }
        // Adds a 1 second delay after the manager reaches GamePlay before the first step pauses
        // it.
        yield return new WaitForSeconds(1);
    }
    IEnumerator waiteToCharmPointCreat()
    {
        // The flag is reset on entry, because this wait runs twice and the first creation must not
        // also end the second wait.
        charmPointCreate = false;
        while (true)
        {
            if (charmPointCreate)
            {
                break;
            }
            yield return null;
        }
    }
    IEnumerator getCharmPointCheck()
    {
        uiBlocker.gameObject.SetActive(true);
        // Every current item must have a PVPCharmButton here; use of any one of them counts toward
        // charmUse.
        for (int i = 0; i < creatCharmPointController.items.Count; i++)
        {
            PVPCharmButton charmButton = creatCharmPointController.items[i].GetComponent<PVPCharmButton>();
            charmButton.useCharmDelegateList += charmPointUseCallBack;
        }
        // The short delay lets the new items show before the game is paused and they are frozen.
        yield return new WaitForSeconds(0.3f); 
        pvpGameManager.pause = true;
        uiBlockerShow();
        // createPointClick also freezes each item and lifts it in front of the blocker.
        Transform inputClick =  createPointClick();
        Transform charmInstructionPanel = creatInstructionPanel(new Vector3(skillButtonTransform.position.x, skillButtonTransform.position.y, uiBlocker.position.z + 0.1f) + new Vector3(2.5f,1f,0),dbManager.localeString("tutorial","pve1-3"));
        objectMoveBeforeFilter(charmInstructionPanel);
        charmUse = 0;
        // The step ends on the first use of any charm item and resets the counter for later steps.
        while (true)
        {
            if (charmUse >= 1)
            {
                charmUse = 0;
                break;
            }
            yield return null;
        }
        pvpGameManager.pause = false;
        uiBlockHide();
        // Items go back to their stored local positions and fall again at half gravity.
        for (int i = 0; i < creatCharmPointController.items.Count; i++)
        {
            objectMoveStartPostion(creatCharmPointController.items[i]);
            Rigidbody2D rigidbody=creatCharmPointController.items[i].gameObject.GetComponent<Rigidbody2D>();
            rigidbody.gravityScale = 0.5f; 
        } 
        // Clearing drops every stored position, including the panel's, so the next step records
        // fresh ones.
        startPostion.Clear();
        Destroy(inputClick.gameObject);
        Destroy(charmInstructionPanel.gameObject);
    }
    IEnumerator getAngaryPointCheck()
    {
        uiBlocker.gameObject.SetActive(true);
        for (int i = 0; i < creatCharmPointController.items.Count; i++)
        {
            PVPAngryPointButton charmButton = creatCharmPointController.items[i].GetComponent<PVPAngryPointButton>();
            // Items without a PVPAngryPointButton are skipped, unlike the previous step.
            if(charmButton!=null)
            {
                charmButton.useCharmDelegateList += charmPointUseCallBack;
            }
        }
        yield return new WaitForSeconds(0.3f); 
        pvpGameManager.pause = true;
        uiBlockerShow();
        Transform inputClick = createPointClick();
        Transform charmInstructionPanel = creatInstructionPanel(new Vector3(skillButtonTransform.position.x, skillButtonTransform.position.y, uiBlocker.position.z + 0.1f) + new Vector3(2.5f, 1f, 0), dbManager.localeString("tutorial", "pve1-4"));
        objectMoveBeforeFilter(charmInstructionPanel);
        charmUse = 0;
        while (true)
        {
            if (charmUse >= 1)
            {
                charmUse = 0;
                break;
            }
            yield return null;
        }
        pvpGameManager.pause = false;
        uiBlockHide();
        for (int i = 0; i < creatCharmPointController.items.Count; i++)
        {
            objectMoveStartPostion(creatCharmPointController.items[i]);
            Rigidbody2D rigidbody = creatCharmPointController.items[i].gameObject.GetComponent<Rigidbody2D>();
            rigidbody.gravityScale = 0.5f;
        }
        startPostion.Clear();
        Destroy(inputClick.gameObject);
        Destroy(charmInstructionPanel.gameObject);
    }
    /// <summary>
    /// Builds a hover path for the pointer across the charm items and returns the animated pointer.
    /// It needs at least one item, since charmList[0] is read.
    /// </summary>
    Transform createPointClick()
    {
        List<Vector3> charmList = new List<Vector3>();
        for (int i = 0; i < creatCharmPointController.items.Count; i++)
        {
            Rigidbody2D rigidbody = creatCharmPointController.items[i].gameObject.GetComponent<Rigidbody2D>();
            rigidbody.gravityScale = 0;
            rigidbody.velocity = Vector3.zero;
            objectMoveBeforeFilter(creatCharmPointController.items[i]);
            // Each path point sits 0.3 below its item and 0.1 nearer in z.
            charmList.Add(new Vector3(creatCharmPointController.items[i].position.x, creatCharmPointController.items[i].position.y-0.3f, creatCharmPointController.items[i].position.z-0.1f));
        } 
        charmList.Sort(delegate (Vector3 x, Vector3 y){return x.x.CompareTo(y.x);});
        // With one item, two extra points are added 0.45 to each side; sorted by descending x, a
        // charm at x=0 gives the path 0.45, 0, -0.45.
        if (charmList.Count == 1)
        {
            Vector3 leftCharm =new Vector3(charmList[0].x-0.45f,charmList[0].y-0.1f,charmList[0].z-0.1f);
            Vector3 rightCharm =new Vector3(charmList[0].x+0.45f,charmList[0].y-0.1f,charmList[0].z-0.1f);
            charmList.Add(leftCharm);
            charmList.Add(rightCharm);
            charmList.Sort(delegate (Vector3 x, Vector3 y) 
            {
                 return y.x.CompareTo(x.x); 
            });
        }
        else
        {
            Vector2 leftCharm = new Vector2(charmList[0].x, charmList[0].y);
            Vector2 rightCharm = new Vector2(charmList[charmList.Count - 1].x, charmList[charmList.Count - 1].y);
            // This is half the gap from rightmost to leftmost, so pathMiddle is their midpoint;
            // for left (-1,0) and right (1,0) it is (-1,0) and the middle is (0,0).
            Vector2 minusLeftAndRight=(leftCharm-rightCharm)/2;
            Vector2 pathMiddle = leftCharm - minusLeftAndRight;
            // A squared half-gap under 0.4 is widened by 1.3 after the middle is fixed; for left
            // -0.25 and right 0.25 the half-gap -0.25 becomes -0.325.
            if (Vector2.SqrMagnitude(minusLeftAndRight)<0.4f)
            {
                minusLeftAndRight *= 1.3f;
            }
            // The end points reach half a span past each side; in the (-1,0)/(1,0) case they are
            // (-2,0) and (2,0).
            Vector2 pathleft = leftCharm + minusLeftAndRight;
            Vector2 pathRight =rightCharm - minusLeftAndRight;
            charmList.Add(new Vector3(pathMiddle.x, pathMiddle.y, charmList[0].z - 0.1f));
            charmList.Add(new Vector3(pathleft.x, pathleft.y, charmList[0].z - 0.1f));
            charmList.Add(new Vector3(pathRight.x, pathRight.y, charmList[0].z - 0.1f));
            charmList.Sort(delegate (Vector3 x, Vector3 y) { return x.x.CompareTo(y.x); }); 
        }
        Transform inputClick = Instantiate(pointClick, charmList[0], new Quaternion(0, 0, 0, 0)) as Transform;
        // The pointer's own animation is frozen while iTween ping-pongs it along the path once per
        // second at a constant rate.
        inputClick.GetComponent<Animator>().speed = 0;
        iTween.MoveTo(inputClick.gameObject, iTween.Hash("path", charmList.ToArray(), "time", 1.0f,"movetopath",true,"looptype", "pingPong","easetype","linear"));
        return inputClick;
    }
    /// <summary>
    /// Unlike the regroup and skill steps, this wait has no timeout and ends only on a soldier
    /// button press.
    /// </summary>
    IEnumerator soldierButtonUseCheck()
    {
        pvpGameManager.pause = true;
        Transform soldier01PointClick=null, soldier02PointClick=null;
        if (soldier01ButonTransform!=null)
        {
            objectMoveBeforeFilter(soldier01ButonTransform);
            // Both soldier buttons feed the same skillBtnUse flag as the regroup and skill
            // buttons.
            soldier01ButtonListener.OnTapDelegateList += skillButtonUse;
            soldier01ButtonListener.OnPressEndDelegateList += skillButtonUse;
        }
        if (soldier02ButonTransform != null)
        {
            objectMoveBeforeFilter(soldier02ButonTransform);soldier02ButtonListener.OnTapDelegateList += skillButtonUse;
            soldier02ButtonListener.OnPressEndDelegateList += skillButtonUse;
        }
        // A pointer appears only for a soldier slot whose ID is not -1; it is parented to the
        // button, so it moves back with it.
        if (pvpDino.GetComponent<Dino>().soldier1ID != -1)
        {
            soldier01PointClick = Instantiate(pointClick, soldier01ButonTransform.position + new Vector3(0, 1, 0), new Quaternion(0, 0, 180, 0)) as Transform;
            soldier01PointClick.parent = soldier01ButonTransform;
        }
        if (pvpDino.GetComponent<Dino>().soldier2ID != -1)
        {
            soldier02PointClick = Instantiate(pointClick, soldier02ButonTransform.position + new Vector3(0, 1, 0), new Quaternion(0, 0, 180, 0)) as Transform;
            soldier02PointClick.parent = soldier02ButonTransform;
        }
        // The panel is placed from soldier02's button position, so that transform must exist.
        Transform soldierInstructionPanel = creatInstructionPanel(soldier02ButonTransform.position + new Vector3(2f, 1f, 0),dbManager.localeString("tutorial", "pve1-1"));
        soldierInstructionPanel.parent = cameraCtrl.transform;
        uiBlockerShow();
        while (true)
        {
            if (skillBtnUse)
            {
                // The flag is cleared on exit so a stale press cannot end a later step.
                skillBtnUse = false;
                break;
            }
            yield return null;
        }
        uiBlockHide();
        pvpGameManager.pause = false;
        if (soldier01ButonTransform != null)
        {
            objectMoveStartPostion(soldier01ButonTransform);
            // Handlers are removed so later presses no longer set the flag.
            soldier01ButtonListener.OnTapDelegateList -= skillButtonUse;
            soldier01ButtonListener.OnPressEndDelegateList -= skillButtonUse;
        }
        if (soldier02ButonTransform != null)
        {
            objectMoveStartPostion(soldier02ButonTransform);
            soldier02ButtonListener.OnTapDelegateList -= skillButtonUse;
            soldier02ButtonListener.OnPressEndDelegateList -= skillButtonUse;
        }
        if (soldier01PointClick != null)
        {
            Destroy(soldier01PointClick.gameObject);
        }
        if (soldier02PointClick != null)
        {
            Destroy(soldier02PointClick.gameObject);
        }
        Destroy(soldierInstructionPanel.gameObject);
    }
    /// <summary>
    /// Waits until the dino's anger is exactly at its maximum, then shows the skill prompt until a
    /// press or 10 seconds pass.
    /// </summary>
    IEnumerator skillButtonUseCheck()
    {
        while (true)
        {
            if (pvpDino.angerPoint == pvpDino.angerPointMax) break;
            yield return null;
        }
        pvpGameManager.pause = true;
        objectMoveBeforeFilter(skillButtonTransform);
        Transform skillPointClick = Instantiate(pointClick, skillButtonTransform.position + new Vector3(0, 1, -1), new Quaternion(0, 0, 180, 0)) as Transform;
        Transform skillInstructionPanel = creatInstructionPanel(skillButtonTransform.position + new Vector3(1.5f, 1, -1), dbManager.localeString("tutorial", "pve1-5"));
        skillButtonListener.OnTapDelegateList += skillButtonUse;
        skillButtonListener.OnPressEndDelegateList += skillButtonUse;
        uiBlockerShow();
        float timer=0;
        while (true)
        {
            timer += Time.deltaTime;
            // The timeout counts Time.deltaTime, so the prompt ends after 10 seconds even with no
            // press.
            if (timer > 10)
            {
                break;
            }
            if (skillBtnUse)
            {
                skillBtnUse = false;
                break;
            }
            yield return null;
        }
        uiBlockHide();
        pvpGameManager.pause = false;
        skillButtonListener.OnTapDelegateList -= skillButtonUse;
        skillButtonListener.OnPressEndDelegateList -= skillButtonUse;
        objectMoveStartPostion(skillButtonTransform);
        Destroy(skillPointClick.gameObject);
        Destroy(skillInstructionPanel.gameObject);
    }
    /// <summary>
    /// Waits for the dino to enter the attack state, then lets 1 more second pass before the
    /// regroup step.
    /// </summary>
    IEnumerator checkDinoInAttack()
    {
        while (true)
        {
            if (pvpDino.actionState==PVPDino.ActionState.attack) break;
            yield return null;
        }
        float timer = 0;
        while (true)
        {
            timer += Time.deltaTime;
            if (timer > 1)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Same pattern as the skill step, with a 10 second timeout and the "pve1-2" text.
    /// </summary>
    IEnumerator regroupButtonUseCheck()
    {
        pvpGameManager.pause = true;
        objectMoveBeforeFilter(regroupButtonTransform);
        regroupButtonListener.OnTapDelegateList += skillButtonUse;
        regroupButtonListener.OnPressEndDelegateList += skillButtonUse;
        Transform regroupPointClick = Instantiate(pointClick, regroupButtonTransform.position + new Vector3(0, 1, -1), new Quaternion(0, 0, 180, 0)) as Transform;
        Transform regroupInstructionPanel = creatInstructionPanel(regroupButtonTransform.position + new Vector3(1, 1, -1), dbManager.localeString("tutorial", "pve1-2"));
        uiBlockerShow();
        float timer=0;
        while (true)
        {
            timer += Time.deltaTime;
            if(timer>10)
            {
                break;
            }
            if (skillBtnUse)
            {
                skillBtnUse = false;
                break;
            }
            yield return null;
        }
        uiBlockHide();
        pvpGameManager.pause = false;
        regroupButtonListener.OnTapDelegateList -= skillButtonUse;
        regroupButtonListener.OnPressEndDelegateList -= skillButtonUse;
        objectMoveStartPostion(regroupButtonTransform);
        Destroy(regroupPointClick.gameObject);
        Destroy(regroupInstructionPanel.gameObject);
    }
    /// <summary>
    /// Shared handler for the soldier, regroup and skill buttons; each waiting step consumes and
    /// resets the flag.
    /// </summary>
    public void skillButtonUse(GameObject go)
    {
        skillBtnUse = true;
    }
    /// <summary>
    /// Does nothing; it is registered on the blocker's tap, press-end and touch-start lists.
    /// </summary>
    public void uiBlockeButtonUse(GameObject go)
    {
    }
    /// <summary>
    /// index receives the already localized text from dbManager.localeString and is written to the
    /// panel's Label.
    /// </summary>
    Transform creatInstructionPanel(Vector3 position,string index)
    {
        Transform panel = Instantiate(instructionPanel, position, Quaternion.identity) as Transform;
        Transform mylabel = panel.FindChild("Label");
        mylabel.GetComponent<TextMeshEx>().text = index;
        return panel;
    }
    void uiBlockerShow()
    {
        // The dark filter goes 0.1 behind the blocker, while lifted objects sit 0.1 in front of
        // it.
        cameraCtrl.showFilter(uiBlocker.position.z+0.1f);
        uiBlocker.gameObject.SetActive(true);
    }
    void uiBlockHide()
    {
        cameraCtrl.hideFilter();
        uiBlocker.gameObject.SetActive(false);
    }
    void charmPointCreatCallBack(GameObject go)
    {
        charmPointCreate = true;
    }
    void charmPointUseCallBack(GameObject go)
    {
        charmUse++;
    }


    /// <summary>
    /// Moves target in front of the blocker in world z. Its local position is stored only on first
    /// sight, so repeated calls keep the original.
    /// </summary>
    void objectMoveBeforeFilter(Transform target)
    {
        if (target == null) return;
        if (!startPostion.ContainsKey(target.gameObject))
        {
            startPostion.Add(target.gameObject, target.localPosition);
        }
        target.position = new Vector3(target.position.x, target.position.y, uiBlocker.position.z - 0.1f);
 
    }

    /// <summary>
    /// Same as objectMoveBeforeFilter but puts target at the blocker z + 0.1, the depth the filter
    /// is shown at.
    /// </summary>
    void objectMoveAfterFilter(Transform target)
    {
        if (target == null) return;
        if (!startPostion.ContainsKey(target.gameObject))
        {
            startPostion.Add(target.gameObject, target.localPosition);
        }
        target.position = new Vector3(target.position.x, target.position.y, uiBlocker.position.z + 0.1f);

    }
    /// <summary>
    /// Restores the stored local position and leaves the entry in place; objects never stored are
    /// left where they are.
    /// </summary>
    void objectMoveStartPostion(Transform target)
    {
        if (target == null) return;
        if (startPostion.ContainsKey(target.gameObject))
        {
            target.localPosition = startPostion[target.gameObject];
        }
    }
}
