/*
 * Runs the house-move mode. open adds a HouseDrager to the house and starts a coroutine that
 * narrows the camera's mouse boundary, shows a cancel button and hint, and waits until the drager
 * starts tracking or cancel fires. While the drager component remains, the coroutine steps the
 * house's positionID one place per frame toward the drager's target, shifting the neighbour it
 * passes and giving that neighbour a fresh HouseMover. Once the drager is gone it starts
 * DBCmoveHouseExt.moveHouse, waits 0.3 s, and end restores the boundary and raises moveHouseDone.
 */
using UnityEngine;
using System.Collections;

public class HouseMoveDialog : MonoBehaviour
{
    private CameraControl         cameraCtrl;
    private DatabaseManager       dbManager;
    private WindowManager         windowManager;
    private HouseManager          houseManager;
    private HouseDialogs          houseDialogs;

    private UIButton              cancelButton;
    private TextMeshEx            hint;

    /// <summary>
    /// The camera's boundary saved before narrowing; end puts it back.
    /// </summary>
    private Rect                  mouseBoundary;
    
    /// <summary>
    /// Fired by the cancel button; polled by the coroutine only until dragging starts.
    /// </summary>
    public  CoroutineUtility.Trigger cancel = new CoroutineUtility.Trigger();

    private House                 house;
    private HouseDrager           houseDrager;

    public void initialize()
    {
        cameraCtrl    = CameraControl.getRuntime();
        dbManager     = DatabaseManager.getRuntime();
        windowManager = WindowManager.getRuntime();
        houseManager  = GameObject.Find("Managers").GetComponent<HouseManager>();
        houseDialogs  = transform.parent.GetComponent<HouseDialogs>();

        cancelButton  = transform.Find("CancelButton").GetComponent<UIButton>();
        cancelButton.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "cancel"));
        // The cancel button sits relative to the window's bottom-right corner, and the hint is
        // placed 1.2 units left of it.
        cancelButton.transform.position = windowManager.bottomRight.position + new Vector3(-1, 0.4f, -0.2f);
        cancelButton.GetComponent<UIEventListener>().OnTapDelegateList += cancel.turnOn;
        cancelButton.GetComponent<UIEventListener>().OnPressEndDelegateList += cancel.turnOn;
        cancelButton.hide();
		
		hint          = transform.Find("Hint").GetComponent<TextMeshEx>();
        hint.setText(dbManager.localeString("dialogs", "house", "moveHint"));
        hint.transform.position = cancelButton.transform.position + new Vector3(-1.2f, -0.04f, 0);
        hint.renderer.enabled = false;
    }

    public void open(House house)
    {
        this.house  = house;
        houseDrager = house.gameObject.AddComponent<HouseDrager>();
        StartCoroutine(update());
    }

    private IEnumerator update()
    {
        cancel.reset();
        
        mouseBoundary = cameraCtrl.mouseBoundary;
        // The x range runs from the position of the last house index to the position for 0.1; the
        // y limits come from the saved boundary.
        cameraCtrl.mouseBoundary = Rect.MinMaxRect(HouseManager.getPositionX(houseManager.houses.Count-1), mouseBoundary.yMax, HouseManager.getPositionX(0.1f), mouseBoundary.yMin);
        
        cancelButton.show();
        hint.renderer.enabled = true;
        // Cancel can only end the mode before tracking starts; after that the button is hidden and
        // the loop below runs until the drager is removed.
        while (!houseDrager.tracking)
        {
            if (cancel.isOn())
            {
                houseDrager.destroy();
                end();
                yield break;
            }   
            yield return null;
        }
        cancelButton.hide();
        hint.renderer.enabled = false;
        
        while (house.GetComponent<HouseDrager>() != null)
        {
            // One step per frame; e.g. positionID 4 with target 2 takes two frames of moveRight:
            // 4→3 (the house at 3 moves to 4), then 3→2.
            if (houseDrager.targetPositionID < house.positionID)  moveRight();
            else if (houseDrager.targetPositionID > house.positionID)  moveLeft();

            yield return null;
        }

        StartCoroutine(DBCmoveHouseExt.moveHouse(dbManager));
        yield return new WaitForSeconds(0.3f);
        end();
    }

    /// <summary>
    /// The neighbour at positionID-1 takes the vacated id; its existing HouseMovers are destroyed
    /// so only the newly added one animates it.
    /// </summary>
    private void moveRight()
    {
        int rightPositionID = house.positionID-1;
        House rightHouse = houseManager.getHouseByPositionID(rightPositionID);
        if (rightHouse != null)
        {
            HouseMover[] houseMovers = rightHouse.GetComponents<HouseMover>();
            foreach (HouseMover hm in houseMovers){
                Destroy(hm);
            }

            ++rightHouse.positionID;
            rightHouse.gameObject.AddComponent<HouseMover>();
        }

        --house.positionID;
    }

    private void moveLeft()
    {
        int leftPositionID = house.positionID + 1;
        House leftHouse = houseManager.getHouseByPositionID(leftPositionID);
        if (leftHouse != null)
        {
            HouseMover[] houseMovers = leftHouse.GetComponents<HouseMover>();
            foreach (HouseMover hm in houseMovers){
                Destroy(hm);
            }

            --leftHouse.positionID;
            leftHouse.gameObject.AddComponent<HouseMover>();
        }

        ++house.positionID;
    }
    /// <summary>
    /// Shared by the cancel and finished paths, so both restore the camera boundary and raise
    /// moveHouseDone.
    /// </summary>
    private void end()
    {
        cancelButton.hide();
        hint.renderer.enabled = false;
        cameraCtrl.mouseBoundary = mouseBoundary;
        houseDialogs.moveHouseDone.turnOn();
    }
}
