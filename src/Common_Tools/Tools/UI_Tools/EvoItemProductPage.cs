/*
 * Hosts the evo item slots inside the workshop dialog. show copies the dialog's house before
 * showing each slot, since slots read its level when they refresh. A slot press stores the id and
 * status here before turning on the produce trigger.
 */
using UnityEngine;


public class EvoItemProductPage : UIIcon {

    private EvoWorkshopDialog evoWorkshopDialog;
    private HouseDialogs houseDialogs;
    public EvoItemDisplay[] evoItemDisplays;

    public House house;
    public int activatedEvoItemType;
    public int activatedEvoItemStatus;

    public EvoItemProductPage() { }

    public void initialize() {
        evoWorkshopDialog = transform.parent.GetComponent<EvoWorkshopDialog>();
        houseDialogs = evoWorkshopDialog.houseDialogs;
        hide();
    }

    public override void show() {
        house = evoWorkshopDialog.house;
        for (int i = 0; i < evoItemDisplays.Length; i++) {
            evoItemDisplays[i].show();
        }
        base.show();
    }

    public override void hide() {
        for (int i = 0; i < evoItemDisplays.Length; i++) {
            evoItemDisplays[i].hide();
        }
        base.hide();
    }

    public void itemBtnPressed(int id, int status) {
        activatedEvoItemType = id;
        activatedEvoItemStatus = status;
        houseDialogs.produceEvoItem.turnOn();
    }
}
