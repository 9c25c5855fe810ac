/*
 * Shows one entry in the dino book list. If dbManager.dinoBookList marks the dino as obtained, the
 * entry shows its pick icon and number; otherwise it shows an unknown icon with the same number.
 * setDino stores the entry and refreshes it, and tapping the icon or its info button asks the
 * owning DinoBookListDialog to open the info dialog. Dinos not yet obtained ignore those taps and
 * have the info button hidden on show. initialize must run before setDino, because it fetches the
 * book dictionary and the child components.
 */
using UnityEngine;
using System.Collections.Generic;

public class DinoBookListDisplay : UIIcon
{
    /// <summary>
    /// Database manager
    /// </summary>
    private DatabaseManager dbManager;

    /// <summary>
    /// Tribal manager
    /// </summary>
    private TribalManager tribalManager;

    /// <summary>
    /// The master dialog.
    /// </summary>
    private DinoBookListDialog dinoBookListDialog;

    /// <summary>
    /// The dinoBookList.
    /// </summary>
    private Dictionary<int, bool> dinoBookList;

    /// <summary>
    /// Dino icon sprite
    /// </summary>
    private SpriteRenderer dinoIcon;

    /// <summary>
    /// Property Label 
    /// </summary>
    private UILabel propertyLabel;

    private UIButton dinoInfoBtn;

    private DinoStaticInfoObject dinoInfo;

    public bool dinoDidNotGet = false;

    /// <summary>
    /// Initialize
    /// </summary>
    public void initialize(DinoBookListDialog dinoBookListDialog)
    {
        dbManager = DatabaseManager.getRuntime();
        this.dinoBookListDialog = dinoBookListDialog;
        // updateInfo reads this same dictionary object each time, so later changes to its entries
        // are picked up without calling initialize again.
        dinoBookList = dbManager.dinoBookList;

        dinoIcon = GetComponent<SpriteRenderer> ();
        propertyLabel = transform.Find ("PropertyLabel").GetComponent<UILabel>();
        dinoInfoBtn = transform.Find ("DinoInfoButton").GetComponent<UIButton>();

        UIEventListener eventListener = GetComponent<UIEventListener> ();
        eventListener.OnTapDelegateList += infoButtonPressed;
        eventListener.OnPressEndDelegateList += infoButtonPressed;

        eventListener = dinoInfoBtn.GetComponent<UIEventListener> ();
        eventListener.OnTapDelegateList += infoButtonPressed;
        eventListener.OnPressEndDelegateList += infoButtonPressed;

        hide();
    }

    /// <summary>
    /// Updates the info.
    /// </summary>
    public void updateInfo()
    {
        // The indexer throws if dinoInfo.id has no entry, so every dino passed to setDino needs
        // one; for example, id 7 loads "DinoPick_No007" and is labelled "NO.007".
        if (dinoBookList[dinoInfo.id]) {
            // draw sprite
            dinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dinoInfo.id.ToString("000"));
            propertyLabel.text = "NO." + dinoInfo.id.ToString("000");
            dinoDidNotGet = false;
        }
        else {
            dinoIcon.sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_Unknow");
            propertyLabel.text = "NO." + dinoInfo.id.ToString("000");
            dinoDidNotGet = true;
        }
    }

    public void setDino(DinoStaticInfoObject dinoInfo) {
        this.dinoInfo = dinoInfo;

        updateInfo();
    }

    public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
        base.setCutoff (_cutoff, _cutoffArea);
    }

    public override void show()
    {
        base.show ();

        // dinoDidNotGet is set by the last updateInfo, so setDino must run before show for the
        // button state to match the dino.
        if (dinoDidNotGet) {
            dinoInfoBtn.hide();
        }
    }

    public override void hide()
    {
        base.hide ();
    }

    /// <summary>
    /// Raises the infobutton pressed event.
    /// </summary>
    /// <param name="go">Go.</param>
    public void infoButtonPressed(GameObject go) {
        // This guard also covers taps on the icon itself, which stays visible for unknown dinos.
        if (dinoDidNotGet) {
            return;
        }

        dinoBookListDialog.showDinoInfo(dinoInfo);
    }
}
