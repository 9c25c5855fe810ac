/*
 * Each frame, polls the people, tribal, house and zoo managers and the mailbox for pending events
 * and lays out a row of notification buttons, shifting each visible button 0.9 units left per
 * button already placed that frame. Pressing a button moves the camera to the object behind that
 * notification. initialize caches the managers and wires the buttons, and Update refreshes the
 * cached event objects so the go handlers aim at what is currently shown. show and hide only set a
 * flag; Update does the actual showing and hiding. Per-notification audio flags make each sound
 * play once per appearance rather than every frame.
 */
using UnityEngine;

public class EventNaviBar : MonoBehaviour
{

    private CameraControl cameraCtrl;
    private SLGpeopleManager slgPeopleManager;
    private SLGtribalManager slgTribalManager;
    private SLGHouseManager slgHouseManager;
    private ZooManager zooManager;
    private Mailbox mailbox;

    public UIScreenButton newCommerBtn;
    public UIScreenButton tribalEventBtn;
    public UIScreenButton upgradeHouseBtn;
    public UIScreenButton newConstructedHouseBtn;
    public UIScreenButton newConstructedZooBtn;
    public UIScreenButton unfeedDinoBtn;
    public UIScreenButton isAnyExploreDoneBtn;
    public UIScreenButton isAnyEvoItemDoneBtn;
    public UIScreenButton getFriendPointBtn;
    public UIScreenButton getNewMailBtn;

    public Sprite maleIcon;
    public Sprite femaleIcon;
    public Sprite meatIcon;
    public Sprite grassIcon;
    public Sprite fishIcon;
    public Sprite shellIcon;
	
	/// <summary>
	/// Set by hide and cleared by show; while true, Update hides every button each frame and skips
	/// all polling.
	/// </summary>
	private bool isHiding;

    /// <summary>
    /// Each flag latches true once its sound has played and is cleared when its notification
    /// disappears, so a sound plays again only after the notification has gone and come back.
    /// </summary>
    private bool newCommerAudioPlay;
    private bool tribalEventAudioPlay;
    private bool newConstructedHouseAudioPlay;
    private bool newConstructedZooAudioPlay;

    /// <summary>
    /// Targets for the go handlers, refreshed each Update; any of them may be null when no such
    /// event is pending, which is why the handlers check for null.
    /// </summary>
    private House upgradeHouse;
    private House newConstructedHouse;
    private House isAnyExploreDone;
    private House isAnyEvoItemDone;
    private Zoo newConstructedZoo;
    private Zoo unfeedDino;
    private People backpacker;

    private GameObject mailboxPosition;

    public void initialize(TribalManager tribalManager)
    {
        cameraCtrl = tribalManager.cameraCtrl;
        slgPeopleManager = tribalManager.GetComponent<SLGpeopleManager>();
        slgTribalManager = tribalManager.GetComponent<SLGtribalManager>();
        slgHouseManager = tribalManager.GetComponent<SLGHouseManager>();
        zooManager = tribalManager.GetComponent<ZooManager>();
        // Both lookups depend on scene objects with exactly these names existing when initialize
        // runs; GameObject.Find returns null for a missing name.
        mailbox = GameObject.Find("Database").GetComponent<Mailbox>();

        mailboxPosition = GameObject.Find("PostOffice(Clone)");

        upgradeHouse = slgHouseManager.getUpgardeableHouse();
        newConstructedHouse = slgHouseManager.getNewConstructedHouse();
        newConstructedZoo = zooManager.getNewConstructedZoo();
        unfeedDino = zooManager.getUnfeedDino();
        isAnyExploreDone = slgHouseManager.isAnyExploreDone();
        isAnyEvoItemDone = slgHouseManager.isAnyEvoItemDone();
        backpacker = slgPeopleManager.getBackpacker();

        newCommerBtn.target = transform;
        newCommerBtn.methodName = "goNewCommer";
        tribalEventBtn.target = transform;
        tribalEventBtn.methodName = "goTribalEvent";
        upgradeHouseBtn.target = transform;
        upgradeHouseBtn.methodName = "goUpgradeHouse";
        newConstructedHouseBtn.target = transform;
        newConstructedHouseBtn.methodName = "goNewConstructedHouse";
        newConstructedZooBtn.target = transform;
        newConstructedZooBtn.methodName = "goNewConstructedZoo";
        unfeedDinoBtn.target = transform;
        unfeedDinoBtn.methodName = "goUnfeedDino";
        isAnyExploreDoneBtn.target = transform;
        isAnyExploreDoneBtn.methodName = "goIsAnyExploreDone";
        isAnyEvoItemDoneBtn.target = transform;
        isAnyEvoItemDoneBtn.methodName = "goIsAnyEvoItemDone";
        getFriendPointBtn.target = transform;
        getFriendPointBtn.methodName = "goBackpacker";
        getNewMailBtn.target = transform;
        getNewMailBtn.methodName = "goMailbox";

        // Expects a child named Version carrying a TextMesh; it is filled with the global version
        // string.
        transform.Find("Version").GetComponent<TextMesh>().text = GlobalSettings.version;

        isHiding = false;
    }

    void Update()
    {
        // Number of buttons already placed this frame. The checks below run in a fixed order, so
        // that order sets the buttons' right-to-left order. Each placed button goes to x = -0.45 -
        // 0.9 * count, so for example the third visible button (count 2) sits at x = -2.25.
        int count = 0;
		
		// cameraCtrl is only assigned in initialize, so before that Update does nothing.
		if(cameraCtrl == null){
			return;
		}

        if (isHiding)
        {
            newCommerBtn.hide();
            tribalEventBtn.hide();
            upgradeHouseBtn.hide();
            newConstructedHouseBtn.hide();
            newConstructedZooBtn.hide();
            unfeedDinoBtn.hide();
            isAnyExploreDoneBtn.hide();
            isAnyEvoItemDoneBtn.hide();
            getFriendPointBtn.hide();
            getNewMailBtn.hide();
            return;
        }

        if (slgPeopleManager.showNewPeopleNotification)
        {
            // Gender 1 selects the male icon; any other value selects the female icon. This button
            // is never repositioned, so it keeps its scene position as the first slot.
            if (slgPeopleManager.newPeople.data.gender == 1) newCommerBtn.renderer.sprite = maleIcon;
            else newCommerBtn.renderer.sprite = femaleIcon;

            if (!newCommerAudioPlay)
            {
                SFXspeaker.play(gameObject, "movein", 0.9f);
                newCommerAudioPlay = true;
            }

            newCommerBtn.show();
            count++;
        }
        else
        {
            newCommerBtn.hide();
            newCommerAudioPlay = false;
        }

        if (slgTribalManager.eventIssuer != null)
        {
            tribalEventBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * count, 0.45f, 0.0f);

            if (!tribalEventAudioPlay)
            {
                SFXspeaker.play(gameObject, "randomevent", 0.9f);
                tribalEventAudioPlay = true;
            }

            tribalEventBtn.show();
            count++;
        }
        else
        {
            tribalEventBtn.hide();
            tribalEventAudioPlay = false;
        }


        // Re-queried every frame so that goUpgradeHouse moves to the same house whose button is
        // showing.
        upgradeHouse = slgHouseManager.getUpgardeableHouse();

        if (upgradeHouse != null)
        {
            upgradeHouseBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * count, 0.45f, 0.0f);

            upgradeHouseBtn.show();

            count++;
        }
        else upgradeHouseBtn.hide();

        newConstructedHouse = slgHouseManager.getNewConstructedHouse();
        if (newConstructedHouse != null)
        {
            newConstructedHouseBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * count, 0.45f, 0.0f);

            if (!newConstructedHouseAudioPlay)
            {
                SFXspeaker.play(gameObject, "build_done", 0.9f);
                newConstructedHouseAudioPlay = true;
            }

            newConstructedHouseBtn.show();
            count++;
        }
        else
        {
            newConstructedHouseBtn.hide();
            newConstructedHouseAudioPlay = false;
        }

        newConstructedZoo = zooManager.getNewConstructedZoo();
        if (newConstructedZoo != null)
        {
            newConstructedZooBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * count, 0.45f, 0.0f);

            if (!newConstructedZooAudioPlay)
            {
                SFXspeaker.play(gameObject, "build_zoo", 0.9f);
                newConstructedZooAudioPlay = true;
            }

            newConstructedZooBtn.show();
            count++;
        }
        else
        {
            newConstructedZooBtn.hide();
            newConstructedZooAudioPlay = false;
        }


        unfeedDino = zooManager.getUnfeedDino();

        if (unfeedDino != null)
        {
            // Types 1 to 4 pick the grass, meat, fish or shell icon; any other type leaves
            // whatever sprite the button already had.
            if (unfeedDino.dino.dinoZooType == 1) unfeedDinoBtn.renderer.sprite = grassIcon;
            else if (unfeedDino.dino.dinoZooType == 2) unfeedDinoBtn.renderer.sprite = meatIcon;
            else if (unfeedDino.dino.dinoZooType == 3) unfeedDinoBtn.renderer.sprite = fishIcon;
            else if (unfeedDino.dino.dinoZooType == 4) unfeedDinoBtn.renderer.sprite = shellIcon;

            unfeedDinoBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * count, 0.45f, 0.0f);

            unfeedDinoBtn.show();

            count++;
        }
        else unfeedDinoBtn.hide();


        isAnyExploreDone = slgHouseManager.isAnyExploreDone();

        if (isAnyExploreDone != null)
        {
            isAnyExploreDoneBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * count, 0.45f, 0.0f);
            isAnyExploreDoneBtn.show();

            count++;
        }
        else isAnyExploreDoneBtn.hide();

        isAnyEvoItemDone = slgHouseManager.isAnyEvoItemDone();

        if (isAnyEvoItemDone != null)
        {
            isAnyEvoItemDoneBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * count, 0.45f, 0.0f);
            isAnyEvoItemDoneBtn.show();

            count++;
        }
        else isAnyEvoItemDoneBtn.hide();

        backpacker = slgPeopleManager.getBackpacker();
        if (backpacker != null)
        {
            getFriendPointBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * count, 0.45f, 0.0f);
            getFriendPointBtn.show();
            count++;
        }
        else getFriendPointBtn.hide();

        // The mail button is placed only while fewer than nine buttons are already showing; with
        // nine or more (count 9, which would put it at x = -8.55) it stays hidden.
        if (mailbox.newMailArrives)
        {
            if (count >= 9) getNewMailBtn.hide();
            else
            {
                getNewMailBtn.transform.localPosition = new Vector3(-0.45f + -0.9f * count, 0.45f, 0.0f);
                getNewMailBtn.show();
                count++;
            }
        }
        else getNewMailBtn.hide();
    }

    /// <summary>
    /// The notification flag is checked again because the press may arrive after the new person
    /// notification has been cleared.
    /// </summary>
    public void goNewCommer()
    {
        if (slgPeopleManager.showNewPeopleNotification)
        {
            cameraCtrl.moveTo(slgPeopleManager.newPeople.transform.position);
        }
    }

    public void goTribalEvent()
    {
        if (slgTribalManager.eventIssuer != null)
        {
            cameraCtrl.moveTo(slgTribalManager.eventIssuer.transform.position);
        }
    }

    public void goUpgradeHouse()
    {
        if (upgradeHouse != null)
        {
            // House-based targets move the camera one unit to the right of the building rather
            // than to its centre.
            cameraCtrl.moveTo(upgradeHouse.transform.position + Vector3.right);
        }
    }

    public void goNewConstructedHouse()
    {
        if (newConstructedHouse != null)
        {
            cameraCtrl.moveTo(newConstructedHouse.transform.position + Vector3.right);
        }
    }

    public void goNewConstructedZoo()
    {
        if (newConstructedZoo != null)
        {
            cameraCtrl.moveTo(newConstructedZoo.transform.position);
        }
    }

    public void goUnfeedDino()
    {
        if (unfeedDino != null)
        {
            cameraCtrl.moveTo(unfeedDino.transform.position);
        }
    }

    public void goIsAnyExploreDone()
    {
        if (isAnyExploreDone != null)
        {
            cameraCtrl.moveTo(isAnyExploreDone.transform.position);
        }
    }

    public void goIsAnyEvoItemDone()
    {
        if (isAnyEvoItemDone != null)
        {
            cameraCtrl.moveTo(isAnyEvoItemDone.transform.position + Vector3.right);
        }
    }

    public void goBackpacker()
    {
        if (backpacker != null)
        {
            cameraCtrl.moveTo(backpacker.transform.position);
        }
    }

    /// <summary>
    /// No null check here: this relies on PostOffice(Clone) having been found in initialize.
    /// </summary>
    public void goMailbox()
    {
        cameraCtrl.moveTo(mailboxPosition.transform.position + Vector3.right);
    }

    /// <summary>
    /// Buttons are not shown directly here; the next Update shows whichever ones have pending
    /// events.
    /// </summary>
    public void show()
    {
		isHiding = false;
    }

    public void hide()
    {
		isHiding = true;
    }
}
