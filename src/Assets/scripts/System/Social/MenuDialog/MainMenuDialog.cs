/*
 * Main menu hub. initialize localizes the title and each button label, then wires every button to
 * the matching entry on the parent MenuDialogs. Most buttons go to that entry's turnOn;
 * Announcement goes to announcementShow. open shows the dialog with an optional bounce and sound,
 * and close hides it.
 */
using UnityEngine;

public class MainMenuDialog : UIDialog
{
    private DatabaseManager dbManager;
    private MenuDialogs menuDialogs;

    /// <summary>
    /// Needs MenuDialogs on the parent. The delegates are bound to the dialog objects present at
    /// this moment, so those fields must already be filled. Each button gets the same handler on
    /// both tap and press end, and the dialog ends hidden until open is called.
    /// </summary>
    public override void initialize()
    {
        dbManager = DatabaseManager.getRuntime();
        menuDialogs = transform.parent.GetComponent<MenuDialogs>();
        transform.Find("Title").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "title"));
        Transform backpack = transform.Find("Backpack");
        backpack.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "backPack"));
        // The PeopleList object is held in playerList and opens menuDialogs.peopleList; FriendList
        // opens menuDialogs.friend.
        Transform playerList = transform.Find("PeopleList");
        playerList.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "peopleList"));
        Transform friendList = transform.Find("FriendList");
        friendList.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "friendList"));
        Transform dinoList = transform.Find("DinoList");
        dinoList.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "dinoList"));
        Transform  options = transform.Find("Options");
        options.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "options"));
        Transform  dailyBonus = transform.Find("DailyBonus");
        dailyBonus.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "dailyBonus"));
        Transform shop = transform.Find("Shop");
        shop.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "shop"));
        Transform dinoBook = transform.Find("DinoBookList");
        dinoBook.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "dinoBookList"));
        Transform announcement = transform.Find("Announcement");
        announcement.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "announcement"));
        Transform market = transform.Find("Market");
        market.Find("Label").GetComponent<TextMeshEx>().setText(dbManager.localeString("dialogs", "mainMenu", "market"));
        // ButtonCancel goes to exit and ButtonBack goes to back.
        UIEventListener listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += menuDialogs.exit.turnOn;
        listener.OnPressEndDelegateList += menuDialogs.exit.turnOn;
        listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
        listener.OnTapDelegateList += menuDialogs.back.turnOn;
        listener.OnPressEndDelegateList += menuDialogs.back.turnOn;
        listener = backpack.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += menuDialogs.backpack.turnOn;
        listener.OnPressEndDelegateList += menuDialogs.backpack.turnOn;
        listener = playerList.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += menuDialogs.peopleList.turnOn;
        listener.OnPressEndDelegateList += menuDialogs.peopleList.turnOn;
        listener = friendList.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += menuDialogs.friend.turnOn;
        listener.OnPressEndDelegateList += menuDialogs.friend.turnOn;
        listener = dinoList.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += menuDialogs.dinoList.turnOn;
        listener.OnPressEndDelegateList += menuDialogs.dinoList.turnOn;
        listener = options.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += menuDialogs.options.turnOn;
        listener.OnPressEndDelegateList += menuDialogs.options.turnOn;
        listener = dailyBonus.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += menuDialogs.dailyBonus.turnOn;
        listener.OnPressEndDelegateList += menuDialogs.dailyBonus.turnOn;
        listener = shop.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += menuDialogs.shop.turnOn;
        listener.OnPressEndDelegateList += menuDialogs.shop.turnOn;
        listener = dinoBook.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += menuDialogs.dinoBookList.turnOn;
        listener.OnPressEndDelegateList += menuDialogs.dinoBookList.turnOn;
        // Announcement calls menuDialogs.announcementShow directly rather than a turnOn handler.
        listener = announcement.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += menuDialogs.announcementShow;
        listener.OnPressEndDelegateList += menuDialogs.announcementShow;
        listener = market.GetComponent<UIEventListener>();
        listener.OnTapDelegateList += menuDialogs.market.turnOn;
        listener.OnPressEndDelegateList += menuDialogs.market.turnOn;
        hide();
    }

    /// <summary>
    /// When animated is true, each call adds a new BouncyEffect component to this object and plays
    /// the SE_Fuse sound.
    /// </summary>
    public void open(bool animated)
    {
        show();
        if (animated == true)
        {
            gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
            SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
        }
    }

    /// <summary>
    /// Only hides the dialog; nothing else is reset.
    /// </summary>
    public void close()
    {
        hide();
    }
}
