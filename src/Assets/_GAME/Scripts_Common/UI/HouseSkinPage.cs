/*
 * Skin-choice page inside HouseEditDialog: it builds its cards through the scroll adder, copies
 * the dialog's house on show so the cards can mark the current skin, and passes a chosen cost to
 * the dialog.
 */
using UnityEngine;

public class HouseSkinPage : UIIcon
{
    private HouseEditDialog    houseEditDialog;
    public House               house;

    public void initiailze()
    {
        houseEditDialog = transform.parent.GetComponent<HouseEditDialog>();        
        transform.Find("ScrollField").GetComponent<HouseSkinScrollAdder>().initializingAdder(this);

        hide();
    }
    
    public override void show()
    {
        house = houseEditDialog.house;
        base.show();
    }

    public void onButtonPress(HouseSkinCost houseSkinCost)
    {
        houseEditDialog.changeHouseSkin(houseSkinCost);
    }
}
