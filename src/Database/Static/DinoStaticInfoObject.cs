/*
 * Holds the fixed stats of one dinosaur kind: zoo type, star and max level, evolution link, base
 * and max HP and attack, attack speed, ability ids and two soldier ids. Values come from the
 * explicit constructor or from a JSON object whose keys match the property names, both through
 * init. The setters are private, so outside code can only read the values after construction.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class DinoStaticInfoObject 
{
    public DinoStaticInfoObject () 
    {
    }

    public DinoStaticInfoObject (int id, int dinoZooType, int starLevel, int maxLevel, int evoID, int baseHP, int baseATK, int maxHP, int maxATK, float atkSpeed, int abilityID, int passiveAbilityID, int soldier1ID, int soldier2ID) 
    {
        init (id, dinoZooType, starLevel, maxLevel,  evoID,  baseHP,  baseATK,  maxHP,  maxATK,  atkSpeed,  abilityID,  passiveAbilityID,  soldier1ID,  soldier2ID);
    }

    public DinoStaticInfoObject (JsonData json) 
    {
        // -1 is the default for every read, including atkSpeed as -1f, so a stored -1 and a
        // defaulted one look the same.
        init (
            LitJson.JsonToValue.Int (json, "id", -1),
            LitJson.JsonToValue.Int (json, "dinoZooType", -1),
            LitJson.JsonToValue.Int (json, "starLevel", -1),
            LitJson.JsonToValue.Int (json, "maxLevel", -1),
            LitJson.JsonToValue.Int (json, "evoID", -1),
            LitJson.JsonToValue.Int (json, "baseHP", -1),
            LitJson.JsonToValue.Int (json, "baseATK", -1),
            LitJson.JsonToValue.Int (json, "maxHP", -1),
            LitJson.JsonToValue.Int (json, "maxATK", -1),
            LitJson.JsonToValue.Float (json, "atkSpeed", -1f),
            LitJson.JsonToValue.Int (json, "abilityID", -1),
            LitJson.JsonToValue.Int (json, "passiveAbilityID", -1),
            LitJson.JsonToValue.Int (json, "soldier1ID", -1),
            LitJson.JsonToValue.Int (json, "soldier2ID", -1)
        );
    }

    /// <summary>
    /// Private setters let only this class assign these; the parameterless constructor leaves all
    /// of them at zero.
    /// </summary>
    public int id{private set; get;}
    public int dinoZooType{private set; get;}
    public int starLevel{private set; get;}
    public int maxLevel{private set; get;}
    public int evoID{private set; get;}
    public int baseHP{private set; get;}
    public int baseATK{private set; get;}
	public int maxHP{private set; get;}
	public int maxATK{private set; get;}
    public float atkSpeed{private set; get;}
    public int abilityID{private set; get;}
    public int passiveAbilityID{private set; get;}
    public int soldier1ID{private set; get;}
    public int soldier2ID{private set; get;}

    /// <summary>
    /// Assigns the properties in the constructor argument order; when adding a stat, keep both
    /// constructors' argument lists in step with this one.
    /// </summary>
    void init (int id, int dinoZooType, int starLevel, int maxLevel, int evoID, int baseHP, int baseATK, int maxHP, int maxATK,  float atkSpeed, int abilityID, int passiveAbilityID, int soldier1ID, int soldier2ID) 
    {
        this.id = id;
        this.dinoZooType = dinoZooType;
        this.starLevel = starLevel;
        this.maxLevel = maxLevel;
        this.evoID = evoID;
        this.baseHP = baseHP;
        this.baseATK = baseATK;
		this.maxHP = maxHP;
		this.maxATK = maxATK;
        this.atkSpeed = atkSpeed;
        this.abilityID = abilityID;
        this.passiveAbilityID = passiveAbilityID;
        this.soldier1ID = soldier1ID;
        this.soldier2ID = soldier2ID;
    }
}
