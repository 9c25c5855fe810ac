/*
 * Shows one reward or inventory entry as an item, rune or dinosaur icon, with an optional amount
 * badge and a description bubble. initialize caches the child parts and, when showInfo is true,
 * hooks touch start to open the bubble. Update closes the bubble on the next mouse-button release.
 * setItem and show both run updateInfo, which picks the icon kind and the badge from the type
 * number.
 */
using UnityEngine;

public class ItemDisplay : UIIcon
{
    private DatabaseManager dbManager;
    private UIIcon itemBG;
    private SpriteRenderer item;
    private UIIcon runeBG;
    private SpriteRenderer rune;
    private UIIcon dinoFG;
    /// <summary>
    /// The frame sprite is kept from the prefab so it can be restored after a type of 2000 or more
    /// clears it.
    /// </summary>
    private Sprite dinoFGsprite;
    private SpriteRenderer dino;
    private UIIcon amountBG;
    private UILabel amount;
    private UIIcon dinoAmountBG;
    private UILabel dinoAmount;
    private bool showingInfo;
    private UIIcon infoBubble;
    private TextMeshEx infoLabel;
    private ItemInfoObject data;

    public void initialize(bool showInfo = true)
    {
        dbManager = DatabaseManager.getRuntime();
        itemBG = transform.Find("ItemBG").GetComponent<UIIcon>();
        item = transform.Find("ItemBG/Item").GetComponent<SpriteRenderer>();
        runeBG = transform.Find("RuneBG").GetComponent<UIIcon>();
        rune = transform.Find("RuneBG/Rune").GetComponent<SpriteRenderer>();
        dinoFG = transform.Find("DinoFG").GetComponent<UIIcon>();
        dinoFGsprite = dinoFG.GetComponent<SpriteRenderer>().sprite;
        dino = transform.Find("DinoFG/Dino").GetComponent<SpriteRenderer>();
        amountBG = transform.Find("AmountBG").GetComponent<UIIcon>();
        amount = transform.Find("AmountBG/Amount").GetComponent<UILabel>();
        dinoAmountBG = transform.Find("DinoAmountBG").GetComponent<UIIcon>();
        dinoAmount = transform.Find("DinoAmountBG/Amount").GetComponent<UILabel>();
        infoBubble = transform.Find("ItemInfo").GetComponent<UIIcon>();
        infoLabel = transform.Find("ItemInfo/Label").GetComponent<TextMeshEx>();
        if (showInfo == true)
        {
            UIEventListener listener = GetComponent<UIEventListener>();
            listener.OnTouchStartDelegateList += showInfoBubble;
        }
        hide();
    }

    /// <summary>
    /// A bubble opened on touch start closes on the first release of button 0 anywhere, so it stays
    /// up only while the press lasts.
    /// </summary>
    private void Update()
    {
        if (!isHiding() && showingInfo && Input.GetMouseButtonUp(0))
        {
            infoBubble.hide();
            showingInfo = false;
        }
    }

    private void updateInfo()
    {
        // With no data, every part keeps whatever it last showed.
        if (data == null)
        {
            return;
        }
        // Type ranges: below 100 and 501–999 use the item frame, and 100–500 use the rune frame.
        // 1000–1999 show a dinosaur with its frame sprite, and 2000 and up show a dinosaur with
        // the frame sprite cleared.
        if (data.type < 11)
        {
            item.sprite = dbManager.getItemIcon(data.type);
            itemBG.show();
            runeBG.hide();
            dinoFG.hide();
        }
        else if (data.type < 100)
        {
            item.sprite = dbManager.getItemIcon(data.type);
            itemBG.show();
            runeBG.hide();
            dinoFG.hide();
        }
        else if (100 <= data.type && data.type < 501)
        {
            rune.sprite = dbManager.getItemIcon(data.type);
            itemBG.hide();
            runeBG.show();
            dinoFG.hide();
        }
        else if (data.type < 1000)
        {
            item.sprite = dbManager.getItemIcon(data.type);
            itemBG.show();
            runeBG.hide();
            dinoFG.hide();
        }
        else if (data.type < 2000)
        {
            // The icon path comes from the type minus 1000, padded to three digits; type 1025
            // loads DinoPick_No025.
            dino.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + (data.type - 1000).ToString("000"));
            dinoFG.GetComponent<SpriteRenderer>().sprite = dinoFGsprite;
            itemBG.hide();
            runeBG.hide();
            dinoFG.show();
        }
        else
        {
            dino.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + (data.type - 2000).ToString("000"));
            dinoFG.GetComponent<SpriteRenderer>().sprite = null;
            itemBG.hide();
            runeBG.hide();
            dinoFG.show();
        }
        // Amounts of 1 or less show no badge. Dinosaur types below 2000 use the dino badge, and
        // types from 2000 never show one. All other types use the item badge, colored through
        // getCurrencyColor with white as the fallback.
        if (data.amount > 1)
        {
            if (1000 <= data.type && data.type < 2000)
            {
                dinoAmount.text = data.amount.ToString();
                amountBG.hide();
                dinoAmountBG.show();
            }
            else if (2000 <= data.type)
            {
                amountBG.hide();
                dinoAmountBG.hide();
            }
            else
            {
                amount.color = dbManager.getCurrencyColor((DatabaseManager.ItemType)data.type, Color.white);
                amount.text = data.amount.ToString();
                amountBG.show();
                dinoAmountBG.hide();
            }
        }
        else
        {
            amountBG.hide();
            dinoAmountBG.hide();
        }
        infoLabel.setText(dbManager.getItemDesc(data.type));
    }

    public void setItem(ItemInfoObject item)
    {
        data = item;
        updateInfo();
    }

    public override void show()
    {
        updateInfo();
        base.show();
    }

    /// <summary>
    /// Hides every part and the bubble and clears showingInfo, so the bubble starts closed the next
    /// time the display is shown.
    /// </summary>
    public override void hide()
    {
        itemBG.hide();
        runeBG.hide();
        dinoFG.hide();
        amountBG.hide();
        dinoAmountBG.hide();
        showingInfo = false;
        infoBubble.hide();
        base.hide();
    }

    /// <summary>
    /// Passes the clipping area to each child icon as well as to this one.
    /// </summary>
    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
    {
        runeBG.setCutoff(_cutoff, _cutoffArea);
        itemBG.setCutoff(_cutoff, _cutoffArea);
        dinoFG.setCutoff(_cutoff, _cutoffArea);
        amountBG.setCutoff(_cutoff, _cutoffArea);
        dinoAmountBG.setCutoff(_cutoff, _cutoffArea);
        base.setCutoff(_cutoff, _cutoffArea);
    }

    public void showInfoBubble(GameObject go)
    {
        infoBubble.show();
        showingInfo = true;
    }
}
