/*
 * Fills one help card. After initizlize caches its text and sprite renderer, setIllustrationInfo
 * picks the locale text and a sprite from Resources by type and title. For "zoo" and "growing" it
 * reads the key ("dialogs", "illustration", "zoo", "growing") and loads
 * "UI/HouseDialog/Textures/GameIllustration/zoo_growing".
 */
using UnityEngine;

public class GameIllustrationDisplay : UIIcon {
	private DatabaseManager dbManager;
    private TextMeshEx text;
    private SpriteRenderer picture;

	/// <summary>
	/// Must run before setIllustrationInfo, which uses dbManager, text and picture; the scroll
	/// adder calls it right after instantiating each card.
	/// </summary>
	public void initizlize() {
        dbManager = DatabaseManager.getRuntime();
        text = transform.Find("Text").GetComponent<TextMeshEx>();
        picture = transform.GetComponent<SpriteRenderer>();
    }

	public void setIllustrationInfo(string type, string title) {
        if (title != "backPack") {
            text.setText(dbManager.localeString("dialogs", "illustration", type, title));
            picture.sprite = Resources.Load<Sprite>("UI/HouseDialog/Textures/GameIllustration/" + type + "_" + title);
        } else {
            text.setText(dbManager.localeString("dialogs", "illustration", title));
            picture.sprite = Resources.Load<Sprite>("UI/HouseDialog/Textures/GameIllustration/" + title);
        }
	}
}                        public class IllustrationList
    {
        public string illustrationType;
        public string[] illustrationTitles;
        /// <summary>
        /// Maps a help type to its ordered card titles, and the array order is the order in which
        /// the cards are laid out. A type not listed leaves both fields null.
        /// </summary>
        public IllustrationList(string type)
        {
            switch (type)
            {
                case "totem":
                    illustrationType = "totem";
                    illustrationTitles = new string[3] { "changeTotem", "totemBlessing", "tribeInfo" };
                    break;
                case "zoo":
                    illustrationType = "zoo";
                    illustrationTitles = new string[3] { "leveling", "growing", "evolute" };
                    break;
                case "mailBox":
                    illustrationType = "mailBox";
                    illustrationTitles = new string[2] { "inbox", "outbox" };
                    break;
                case "evoWorkshop":
                    illustrationType = "evoWorkshop";
                    illustrationTitles = new string[3] { "workshop", "craft", "backPack" };
                    break;
                case "watchtower":
                    illustrationType = "watchtower";
                    illustrationTitles = new string[3] { "explore", "upgrade", "backPack" };
                    break;
                case "house":
                    illustrationType = "house";
                    illustrationTitles = new string[2] { "upgrade", "move" };
                    break;
                default:
                    break;
            }
        }
    }
