using UnityEngine;

public class DinoBookListDialog : UIDialog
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
    /// Menu dialogs
    /// </summary>
    private MenuDialogs menuDialogs;

    /// <summary>
    /// dino bookList scroll adder
    /// </summary>
    private DinoBookListScrollAdder dinoBookListScrollAdder;

    /// <summary>
    /// Set by showDinoInfo just before the info dialog is turned on, so it holds the most recently
    /// tapped dino.
    /// </summary>
    public DinoStaticInfoObject dinoInfo;

    /// <summary>
    /// Intializes the dialog
    /// </summary>
    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime ();
        menuDialogs = transform.parent.GetComponent<MenuDialogs> ();

        // initialize dino book list scroll adder
        dinoBookListScrollAdder = transform.Find ("ScrollField").GetComponent<DinoBookListScrollAdder> ();
        // Passes this dialog so each display can call showDinoInfo when tapped.
        dinoBookListScrollAdder.initializingAdder (this);

        // initialize texts
        transform.Find ("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "dinoBookList"));

        // initialize cancel button
        UIEventListener eventListener1 = transform.Find ("ButtonCancel").GetComponent<UIEventListener> (); 
        eventListener1.OnTapDelegateList += menuDialogs.exit.turnOn;
        eventListener1.OnPressEndDelegateList += menuDialogs.exit.turnOn;

        // initialize back button
        UIEventListener eventListener2 = transform.Find ("ButtonBack").GetComponent<UIEventListener> (); 
        eventListener2.OnTapDelegateList += menuDialogs.back.turnOn;
        eventListener2.OnPressEndDelegateList += menuDialogs.back.turnOn;

        hide();
    }

    /// <summary>
    /// Updates the item information.
    /// </summary>
    public void updateInfo() {
        dinoBookListScrollAdder.updateInfo();
    }
    
    /// <summary>
    /// Open dialog
    /// </summary>
    public void open(bool animated) {
        show();

        if (animated) {
            gameObject.AddComponent<BouncyEffect>().begin(0.4f,1.5f,1.5f,0.05f,-0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    /// <summary>
    /// When user press the exit button
    /// </summary>
    public void close() {
        hide();
    }

    public override void show()
    {
        // Refreshes the list before base.show so collection state is current on every open.
        updateInfo();
        base.show();
    }

    public void showDinoInfo(DinoStaticInfoObject dinoInfo) {
        // Assigned before turnOn so the selection is already in place when the info dialog is
        // turned on.
        this.dinoInfo = dinoInfo;
        menuDialogs.dinoInfo.turnOn();
    }
}
