/*
 * Fills a status bubble for one character from its PeopleInfoObject: the name, attack, maximum HP,
 * and the attack skill's icon, localized name and description. After initialize the description is
 * hidden, and it is rendered only while the mouse button is held down on the bubble.
 */
using UnityEngine;

public class StatusBubble : MonoBehaviour {

    private DatabaseManager                 dbManager;

    private TextMeshEx                      nameLabel;
    private TextMeshEx                      abilityLabel;
    private TextMeshEx                      abilityInfo;

    private TextMesh                        atk;
    private TextMesh                        hp;
    private SpriteRenderer                  ability;

    private SpriteRenderer                  abilityInfoQuote;
    private SpriteRenderer                  abilityInfoBubble;

    public void initialize(PeopleInfoObject p)
    {
        dbManager = DatabaseManager.getRuntime();
        nameLabel = transform.Find("Name").GetComponent<TextMeshEx>();
        atk = transform.Find("ATK").GetComponent<TextMesh>();
        hp = transform.Find("HP").GetComponent<TextMesh>();
        ability = transform.Find("Ability").GetComponent<SpriteRenderer>();
        abilityLabel = transform.Find("AbilityName").GetComponent<TextMeshEx>();
        abilityInfoQuote = transform.Find("AbilityInfoQuote").GetComponent<SpriteRenderer>();
        abilityInfoBubble = transform.Find("AbilityInfoBubble").GetComponent<SpriteRenderer>();
        abilityInfo = transform.Find("AbilityInfo").GetComponent<TextMeshEx>();
        nameLabel.setText(dbManager.getName(p));
        // For atk 120 this reads ATK:120; the HP line shows the maximum HP, not the current HP.
        atk.text = "ATK:" + p.atk;
        hp.text = "HP:" + p.maxHP;
        
        // p.attackSkill_ID must be a key in abilitySettings.
        AbilityInfoObject abilityInfoObject = dbManager.abilitySettings[p.attackSkill_ID];
        ability.sprite = abilityInfoObject.icon;
        abilityLabel.setText(dbManager.localeString(new object[] {"abilities", abilityInfoObject.id, "name"}));
        // The localized description is a format string filled with the skill's first three
        // parameters, so parameters needs at least three entries.
        abilityInfo.setText(string.Format(dbManager.localeString(new object[] { "abilities", abilityInfoObject.id, "desc" }), 
            abilityInfoObject.parameters[0],
            abilityInfoObject.parameters[1],
            abilityInfoObject.parameters[2]));
        abilityInfoBubble.enabled = false;
        abilityInfoQuote.enabled = false;
        abilityInfo.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Unity sends OnMouseDown and OnMouseUp only if this object has a Collider.
    /// </summary>
    private void OnMouseDown()
    {
        abilityInfoBubble.enabled = true;
        abilityInfoQuote.enabled = true;
        abilityInfo.GetComponent<Renderer>().enabled = true;
    }

    private void OnMouseUp()
    {
        abilityInfoBubble.enabled = false;
        abilityInfoQuote.enabled = false;
        abilityInfo.GetComponent<Renderer>().enabled = false;
    }
}
