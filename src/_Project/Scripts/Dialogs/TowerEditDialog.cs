/*
 * Shows one placed house with its level, DPS, HP, slot number, icon and an info bubble that
 * depends on its type. It routes the move, upgrade, sell and cancel buttons to triggers on the
 * parent HouseDialogs. initialize looks up the children, hooks the listeners and then hides the
 * dialog; open or updateHouse store the house and refresh every label through updateInfo.
 */
using UnityEngine;

public class TowerEditDialog : UIDialog
{
    private DatabaseManager dbManager;
    private SLGHouseManager slgHouseManager;
    private HouseDialogs houseDialogs;

    private UILabel lv;
    private UILabel dps;
    private UILabel hp;
    private UILabel address;
    private TextMeshEx nameLabel;

    private UIIcon houseIcon;
    private UIButton upgrade;
    private UIButton moveHouse;
    private UIButton sellHouse;
    private UIInfoBubble houseInfoBubble;

    private House house;

    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        // Needs a scene object named Managers that carries SLGHouseManager; it is used here only
        // for the max-level check.
        slgHouseManager = GameObject.Find("Managers").GetComponent<SLGHouseManager>();
        houseDialogs = transform.parent.GetComponent<HouseDialogs>();

        lv = transform.Find("Level").GetComponent<UILabel>();
        nameLabel = transform.Find("Name").GetComponent<TextMeshEx>();
        dps = transform.Find("DPS").GetComponent<UILabel>();
        hp = transform.Find("HP").GetComponent<UILabel>();
        address = transform.Find("Address").GetComponent<UILabel>();
        houseIcon = transform.Find("HouseIcon").GetComponent<UIIcon>();
        moveHouse = transform.Find("MoveHouse").GetComponent<UIButton>();
        upgrade = transform.Find("UpgradeHouse").GetComponent<UIButton>();
        sellHouse = transform.Find("SellHouse").GetComponent<UIButton>();
        houseInfoBubble = transform.Find("HouseDetail").GetComponent<UIInfoBubble>();
        // The bubble starts with empty text, and updateInfo fills it according to the house type.
        houseInfoBubble.initialize(string.Empty);

        upgrade.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "levelup"));
        moveHouse.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "move"));
        sellHouse.transform.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "sell"));

        var listener = moveHouse.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.moveHouse.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.moveHouse.turnOn;

        listener = upgrade.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.upgrade.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.upgrade.turnOn;

        listener = sellHouse.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.sellHouse.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.sellHouse.turnOn;

        listener = transform.Find("HouseInfoButton").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseInfoBubble.open;
        listener.OnPressEndDelegateList += houseInfoBubble.open;

        listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += houseDialogs.exit.turnOn;
        listener.OnPressEndDelegateList += houseDialogs.exit.turnOn;

        hide();
    }
    
    /// <summary>
    /// Stores the house and fills the labels before showing, so the first visible frame already has
    /// this house's data.
    /// </summary>
    public void open(bool animated, House house)
    {
        this.house = house;
        updateInfo();
        show();
        if (animated)
        {
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    /// <summary>
    /// Refreshes the content for a new or changed house without the show, bounce and sound that
    /// open performs.
    /// </summary>
    public void updateHouse(House house)
    {
        this.house = house;
        updateInfo();
    }

    public void updateInfo()
    {
        // DPS is rounded to an int first; Mathf.RoundToInt sends halves to the even neighbour, so
        // 12.5 shows as DPS:12.
        dps.text = "DPS:" + Mathf.RoundToInt(house.dps).ToString("0");
        hp.text = "HP:" + house.maxHP.ToString("0");
        nameLabel.setText(house.name);
        lv.text = "LV:" + house.level;
        // positionID is padded to two digits on its own line after NO., so 7 shows as 07. The icon
        // is then loaded from Resources by type name and a three-digit photoID, so type arrowTower
        // with photo 5 gives Houses/Icons/arrowTower_005.
        address.text = "NO.\n" + house.positionID.ToString("00");
        (houseIcon.renderer as SpriteRenderer).sprite = Resources.Load<Sprite>(
            "Houses/Icons/" + ((DatabaseManager.HouseType)house.type).ToString() + "_" + house.photoID.ToString("000"));
        // At max level the level label gets a (MAX) suffix and upgrade is disabled and greyed;
        // otherwise upgrade is re-enabled, because the same dialog is reused for different houses.
        if (slgHouseManager.isMaxLevel(house.type, house.level))
        {
            lv.text += "(MAX)";
            upgrade.enabled = false;
            upgrade.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
        else
        {
            upgrade.enabled = true;
            upgrade.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1f, 1f, 1f, 1f);
        }

        // Only these three types set the bubble text; any other type keeps the text the bubble
        // already had.
        switch((DatabaseManager.HouseType)house.type)
        {
            case DatabaseManager.HouseType.arrowTower:
                houseInfoBubble.label.setText(dbManager.localeString("dialogs", "arrowTowerInfo"));
                break;
            case DatabaseManager.HouseType.eggTower:
                houseInfoBubble.label.setText(dbManager.localeString("dialogs", "eggTowerInfo"));
                break;
            case DatabaseManager.HouseType.wall:
                houseInfoBubble.label.setText(dbManager.localeString("dialogs", "wallInfo"));
                break;
        }
    }

    /// <summary>
    /// Closes the info bubble along with the dialog.
    /// </summary>
    public void close()
    {
        houseInfoBubble.close(gameObject);
        hide();
    }
}
