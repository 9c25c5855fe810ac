/*
 * Tracks whether the pointer is held on this object. At Start it sizes the 2D box collider to the
 * screen width and height in pixels so mouse down, drag and up can reach it. stopUseTouchPoint
 * forces getIsTouching to report false.
 */
using UnityEngine;

public class CharmPointTouchPointer : MonoBehaviour 
{
    public bool stopUseTouchPoint = false;

    private bool isTouching = false;

    void Start()
    {
        BoxCollider2D __box = GetComponent<BoxCollider2D>();

        Vector3 screenSize = new Vector3(Screen.width, Screen.height, 0);
        __box.size = new Vector3(screenSize.x, screenSize.y);
    }

    void OnMouseDown()
    {
        // Down and drag both set the flag, so a press that began elsewhere still counts once it is
        // dragged over the collider.
        isTouching = true;
    }

    void OnMouseUp()
    {
        isTouching = false;
    }

    void OnMouseDrag()
    {
        isTouching = true;
    }

    public bool getIsTouching()
    {
        if (stopUseTouchPoint)
        {
            return false;
        }
        return isTouching;
    }
}
