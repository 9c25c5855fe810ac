/*
 * Shows a house's attack skills as icons: it parents itself to the house at its origin and gives
 * slot i the icon of skill i whenever that skill id is positive.
 */
using UnityEngine;

public class HouseAbilityHint : MonoBehaviour  {
    private DatabaseManager dbManager;

    public Transform[] abilitySlots;

    public void initialize (House house) {
        dbManager = DatabaseManager.getRuntime();
        transform.parent = house.transform;
        transform.localPosition = Vector3.zero;
        for (int i=0; i<house.attackSkills.Count; ++i)
        {
            if (house.attackSkills[i] > 0)
            {
                abilitySlots[i].GetComponent<SpriteRenderer>().sprite = dbManager.abilitySettings[house.attackSkills[i]].icon;
            }
        }
    }
}
