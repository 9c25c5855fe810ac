/*
 * Edits the five attack-skill slots of the dialog's house and lists the people living in it.
 * updateInfo copies house.attackSkills into the local abilities array and sets each slot's icon. A
 * drag started on a filled slot makes Update move a drag sprite with the mouse and light the slot
 * under it; releasing the left button calls stopDragging, which writes the dragged skill into that
 * slot or empties the source slot. Edits stay local until hide, where dataWriteback copies them to
 * the house and starts a save coroutine only if a slot changed.
 */
using UnityEngine;

public class HouseEditPage : UIIcon
{
    public  bool    isDragging;
    /// <summary>
    /// Index 0–4 of the slot the drag started from; set to -1 after a drop.
    /// </summary>
    private int     dragFrom;

    private DatabaseManager    dbManager;
    private SLGpeopleManager   slgPeopleManager;
    private HouseEditDialog    houseEditDialog;
    private HouseDialogs       houseDialogs;
    private UILabel            peopleCountLabel;
    private Transform          abilityDrager;
    private AbilityInfo        abilityInfo;
    
    private AbilityInfoObject  dragItem;
    private PeopleInHouseScrollAdder  pih;
    private House              house;

    /// <summary>
    /// Working copy of the house's skill ids; ids of 0 or less count as empty for drag start, and
    /// -1 marks a slot emptied by dragging out.
    /// </summary>
    private int[]              abilities = new int[5];
    /// <summary>
    /// Assigned from outside; initialize reads a BoxCollider2D and a "SlotGlow" child from each of
    /// the five, so all five must be set.
    /// </summary>
    public  SpriteRenderer[]   abilitySlots = new SpriteRenderer[5];
    private BoxCollider2D[]    abilitySlotColliders = new BoxCollider2D[5];
    private SpriteRenderer[]   abilitySlotGlows = new SpriteRenderer[5];

    public void initialize()
    {
        dbManager         = DatabaseManager.getRuntime();
        slgPeopleManager  = GameObject.Find("Managers").GetComponent<SLGpeopleManager>();
        houseEditDialog   = transform.parent.GetComponent<HouseEditDialog>();
        houseDialogs      = houseEditDialog.houseDialogs;

        peopleCountLabel  = transform.Find("PeopleCountLabel").GetComponent<UILabel>();
        abilityInfo       = transform.Find("AbilityInfo")     .GetComponent<AbilityInfo>();
        abilityInfo.initialize();

        pih               = transform.Find("ScrollField").GetComponent<PeopleInHouseScrollAdder>();
        pih.initializingAdder();

        for (int i = 0; i < 5; ++i)
        {
            abilitySlotColliders[i] = abilitySlots[i].GetComponent<BoxCollider2D>();
            abilitySlotGlows[i]     = abilitySlots[i].transform.Find("SlotGlow").GetComponent<SpriteRenderer>();
        }

        abilityDrager  = transform.Find("AbilityDrager");

        // Each slot gets its own handler, which fixes the slot index since the handler signature
        // carries only the object and the drag delta.
        abilitySlots[0].GetComponent<UIEventListener>().OnDragStartDelegateList += startDragFromSlot0;        
        abilitySlots[1].GetComponent<UIEventListener>().OnDragStartDelegateList += startDragFromSlot1;
        abilitySlots[2].GetComponent<UIEventListener>().OnDragStartDelegateList += startDragFromSlot2;
        abilitySlots[3].GetComponent<UIEventListener>().OnDragStartDelegateList += startDragFromSlot3;
        abilitySlots[4].GetComponent<UIEventListener>().OnDragStartDelegateList += startDragFromSlot4;

        hide();
    }

    /// <summary>
    /// Glows are cleared and the drag sprite is parked at local z 30 every frame, then while
    /// dragging it is placed at the mouse's world position plus (0, 0.6, -0.45).
    /// </summary>
    public void Update()
    {
        if (isHiding())
            return;

        hideAllGlow();
        abilityDrager.localPosition = new Vector3(0, 0, 30f);

        if (isDragging) 
        {
            abilityDrager.position = CameraControl.convertMousePositionToWorld(Input.mousePosition, transform.position.z) + new Vector3(0, 0.6f, -0.45f);
            int  mouseAbilitySlotPos = getMouseSlotPos();

            // getMouseSlotPos returns 5 when no slot is under the pointer, so this check skips the
            // glow.
            if (mouseAbilitySlotPos >= 0 && mouseAbilitySlotPos < 5)
                abilitySlotGlows[mouseAbilitySlotPos].enabled = true;

            // The drop is detected here by polling the left button's release, not through a
            // listener.
            if (Input.GetMouseButtonUp(0))
                stopDragging();
        } 

    }
    public override void show()
    {
        updateInfo();
        base.show();
    }

    /// <summary>
    /// Ids not found in abilitySettings give the slot a null sprite while their id is still kept in
    /// abilities.
    /// </summary>
    private void updateInfo()
    {
        house = houseEditDialog.house;

        pih.setPeopleInHouse(house.peopleInHouse, house.maxCapacity);
        peopleCountLabel.text = house.peopleInHouse.Count + "/" + house.maxCapacity;

        for(var i = 0; i < 5 ; ++i)
        {
            abilities[i] = house.attackSkills[i];
            if (dbManager.abilitySettings.ContainsKey(house.attackSkills[i]))
            {
                AbilityInfoObject item = dbManager.abilitySettings[house.attackSkills[i]];
                abilitySlots[i].GetComponent<SpriteRenderer>().sprite = item.icon;
            }
            else
            {
                abilitySlots[i].GetComponent<SpriteRenderer>().sprite = null;
            }
        }

        hideAllGlow();
    }

    /// <summary>
    /// Writes back only when the page is currently visible, so a second hide does not save again.
    /// </summary>
    public override void hide()
    {
        if (!isHiding())   dataWriteback();
        hideAbilityInfo();
        hideAllGlow();
        base.hide();
    }

    /// <summary>
    /// Compares first and copies all five slots plus starts the save only on a difference; e.g.
    /// abilities {3,0,…} against house {3,7,…} differ at slot 1, so the house receives {3,0,…} and
    /// changeHouseSkill runs.
    /// </summary>
    public void dataWriteback()
    {        
        // change ability
        bool _changeAbilities = false;
        for (int i = 0; i < 5; i++)
        {
            if (house.attackSkills[i] != abilities[i])
            {
                _changeAbilities = true;
                break;
            }
        }
        if (_changeAbilities)
        {
            for (int i = 0; i < 5; i++)
            {
                house.attackSkills[i] = abilities[i];
            }
            StartCoroutine(DBCchangeHouseSkillExt.changeHouseSkill(dbManager, house));
        }
    }

    public void showAbilityInfo(AbilityInfoObject aio, Vector3 launchPosition)
    {
        // The popup is placed 0.3 units above the given position.
        abilityInfo.show(dbManager.getAbilityDesc(aio.id), launchPosition + Vector3.up * 0.3f);
    }

    public void hideAbilityInfo()
    {
        abilityInfo.hide();
    }

    /// <summary>
    /// Spawns the person shown on the tapped button's parent display at the door's x position,
    /// gives them a fade-in AI followed by a move-house AI, and hands them to HouseDialogs.
    /// </summary>
    public void onTapMovePeopleBtn(GameObject go)
    {
        Vector3 insPos = house.transform.Find("Door").position;
        var x = insPos.x;
        var _people = slgPeopleManager.instantiateSLGPeople(go.transform.parent.GetComponent<PeopleInHouseDisplay>().peopleInfoObjectID, x);
        var people = _people.slgPeople;
        people.aiCtrl.setAI("AIfadein",-1);
        people.aiCtrl.addAI("AImoveHouse",-1);
        houseDialogs.startMovingPeople(_people);
    }

    private void hideAllGlow()
    {
        for (int i = 0; i < 5; i++)
        {
            abilitySlotGlows[i].enabled = false;
        }
    }
    
    /// <summary>
    /// Returns the first slot whose collider contains the mouse's world point, or 5 when none does;
    /// callers treat 5 as "no slot".
    /// </summary>
    private int getMouseSlotPos()
    {
        int ret = 5;

        for (int i = 0; i < 5; i++)
        {
            if (abilitySlotColliders[i].OverlapPoint(CameraControl.convertMousePositionToWorld(Input.mousePosition)))
            {
                ret = i;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Slots holding 0 or less start no drag; a positive id is looked up in abilitySettings for its
    /// icon.
    /// </summary>
    public void startDragFromSlot0(GameObject go, Vector2 delta)
    {
        if (abilities[0] > 0)
        {
            AbilityInfoObject aio = dbManager.abilitySettings[abilities[0]];
            startDragging(aio, 0);
        }
    }
    public void startDragFromSlot1(GameObject go, Vector2 delta)
    {
        if (abilities[1] > 0)
        {
            AbilityInfoObject aio = dbManager.abilitySettings[abilities[1]];
            startDragging(aio, 1);
        }
    }
    public void startDragFromSlot2(GameObject go, Vector2 delta)
    {
        if (abilities[2] > 0)
        {
            AbilityInfoObject aio = dbManager.abilitySettings[abilities[2]];
            startDragging(aio, 2);
        }
    }
    public void startDragFromSlot3(GameObject go, Vector2 delta)
    {
        if (abilities[3] > 0)
        {
            AbilityInfoObject aio = dbManager.abilitySettings[abilities[3]];
            startDragging(aio, 3);
        }
    }
    public void startDragFromSlot4(GameObject go, Vector2 delta)
    {
        if (abilities[4] > 0)
        {
            AbilityInfoObject aio = dbManager.abilitySettings[abilities[4]];
            startDragging(aio, 4);
        }
    }

    public void startDragging(AbilityInfoObject item, int from)
    {
        isDragging = true;
        dragFrom = from;
        dragItem = item;
        abilityDrager.GetComponent<SpriteRenderer>().sprite = item.icon;
    }

    /// <summary>
    /// A drop on slot i stores the dragged id there and leaves the source slot unchanged, e.g.
    /// dragging id 12 from slot 0 onto slot 3 leaves both holding 12. A drop outside every slot
    /// empties the source slot.
    /// </summary>
    public void stopDragging()
    {
        int mouseAbilitySlot = getMouseSlotPos();
        if (mouseAbilitySlot < 5){
            abilities[mouseAbilitySlot] = dragItem.id;
            abilitySlots[mouseAbilitySlot].sprite = dragItem.icon;
        }else if(dragFrom < 5){
            abilities[dragFrom] = -1;
            abilitySlots[dragFrom].sprite = null;
        }
        isDragging = false;
        dragFrom = -1;
    }
}
