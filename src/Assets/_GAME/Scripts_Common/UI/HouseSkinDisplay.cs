/*
 * One card in the skin list for skin index i, showing its name, house sprite and price with a coin
 * or soul-stone icon, or a "selected" label when the page's house already uses that skin.
 * initialize reads the cost from dbManager.houseSkinCosts[i], builds the card and lays out the
 * price. show recomputes the selected state, and the button passes the cost up to HouseSkinPage.
 */
using UnityEngine;

public class HouseSkinDisplay : UIIcon
{
    private DatabaseManager    dbManager; 
    private HouseSkinPage      houseSkinPage;
    private HouseSkinCost      houseSkinCost;
    
    private SpriteRenderer     background;
    private TextMeshEx         nameLabel;
    private UIButton           button;
    private UILabel            costLabel;
    private UIIcon             coinIcon;
    private UILabel            selectedLabel;
    
    public  Sprite[]           backgroundAs;
    public  Sprite[]           backgroundBs; 
    public  Color              nameColorA, nameColorB;
    public  Color              coinColorA, coinColorB;
    public  Color              gemColorA, gemColorB;

    /// <summary>
    /// Skin index matched against house.photoID; it also names the sprite, e.g. 7 gives
    /// "House_007", and picks background sprites by modulo.
    /// </summary>
    private int    targetPhotoID;

    public void initialize(HouseSkinPage houseSkinPage, int i)
    {
        dbManager             = DatabaseManager.getRuntime();

        this.houseSkinPage    = houseSkinPage;
        this.targetPhotoID    = i;
        this.houseSkinCost    = dbManager.houseSkinCosts[i];

        background            = GetComponent<SpriteRenderer>();
        nameLabel             = transform.Find("NameLabel")           .GetComponent<TextMeshEx>();
        button                = transform.Find("Button")              .GetComponent<UIButton>();
        costLabel             = transform.Find("Button/CostLabel")    .GetComponent<UILabel>();
        coinIcon              = transform.Find("Button/Gold_Small")   .GetComponent<UIIcon>();
        selectedLabel         = transform.Find("Button/SelectedLabel").GetComponent<UILabel>();

        UIEventListener listener = button.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += onButtonPress;
        listener.OnPressEndDelegateList += onButtonPress;

        nameLabel.setText(dbManager.localeString("houseNames",  "house", i));

        SpriteSheet allBuildings = GameObject.Find("Managers").GetComponent<HouseManager>().allBuildings;
        transform.Find("HouseIcon").GetComponent<SpriteRenderer>().sprite = allBuildings.get("House_" + i.ToString("000"));

        
        // Resource type 2 swaps the icon for a soul-stone sprite loaded from Resources; any other
        // type keeps the prefab's icon.
        if (houseSkinCost.resourceType == 2)
        {
            coinIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/SLG/Textures/SoulStone_Small");
        }

        costLabel.text         = houseSkinCost.cost.ToString();

        // Centres the icon and cost as a pair: offset = -(label width + 0.3) / 2, so a label 0.9
        // wide gives offset -0.6, icon x -0.48 and label x -0.3.
        float _offset          = (costLabel.renderer.bounds.size.x + 0.3f) * (-0.5f);
        coinIcon.transform.localPosition   = new Vector3(_offset + 0.12f, 0.0f, -0.1f);
        costLabel.transform.localPosition  = new Vector3(_offset + 0.3f,0.0f, -0.1f);

        hide();
    }
    
    private void updateInfo()
    {
        bool _isSelected = false;
        if (houseSkinPage.house != null && houseSkinPage.house.photoID == targetPhotoID)  _isSelected = true;

        // Modulo lets a short sprite array cycle over many skins, e.g. 3 sprites and skin 7 use
        // index 1.
        background.sprite = _isSelected ? backgroundBs[targetPhotoID % backgroundBs.Length] : backgroundAs[targetPhotoID % backgroundAs.Length];
        nameLabel.color   = _isSelected ? nameColorB : nameColorA;

        if (_isSelected)
        {
            background.sprite  = backgroundBs[targetPhotoID % backgroundBs.Length];
            nameLabel.color    = nameColorB;

            // A selected card cannot be bought again: its button is disabled and the price is
            // replaced by the selected text.
            button.enabled                      = false;
            selectedLabel.transform.GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "totem", "title", "selectTotem", "selected"));
            selectedLabel.show();
            coinIcon.hide();
            costLabel.hide();
        }
        else
        {
            background.sprite = backgroundAs[targetPhotoID % backgroundAs.Length];
            nameLabel.color   = nameColorA;

            button.enabled        = true;
            // Resource type 1 gets the coin colour; any other type gets the gem colour.
            costLabel.color       = houseSkinCost.resourceType == 1 ? coinColorA : gemColorA;
            selectedLabel.hide();
            coinIcon.show();
            costLabel.show();
        }
    }
    
    public override void show()
    {
        updateInfo();
        base.show();
    }

    /// <summary>
    /// The price and selected label are hidden explicitly along with the card.
    /// </summary>
    public override void hide()
    {
        selectedLabel.hide();
        coinIcon.hide();
        costLabel.hide();
        base.hide();
    }
        
    /// <summary>
    /// Forwards the clip area to the child widgets so they are cut off with the card at the scroll
    /// field's edges.
    /// </summary>
    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
    {
        selectedLabel.setCutoff(_cutoff, _cutoffArea);
        coinIcon.setCutoff(_cutoff, _cutoffArea);
        costLabel.setCutoff(_cutoff, _cutoffArea);

        base.setCutoff(_cutoff, _cutoffArea);
    }
      
    public void onButtonPress(GameObject go)
    {
        houseSkinPage.onButtonPress(houseSkinCost);
    }
}
