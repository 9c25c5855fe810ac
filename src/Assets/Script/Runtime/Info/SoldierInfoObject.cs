/*
 * Holds a soldier's type, attack type, HP and attack buffs, cost and a float parameter array,
 * given directly or read from JSON.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class SoldierInfoObject
{
    public int type;
    public int attackType;
    public float hpBuff;
    public float attackBuff;
    public int cost;
    public float[] parameters;

    public SoldierInfoObject()
    {}

    public SoldierInfoObject(int type, int attackType, float hpBuff, float attackBuff, int cost, float[] parameters)
    {
        init(type, attackType, hpBuff, attackBuff, cost, parameters);
    }

    public SoldierInfoObject(JsonData json)
    {
        // Keys are shifted from the field names: "id" fills type, "type" fills attackType and
        // "atkBuff" fills attackBuff.
        init(
        json.Int("id", -1),
        json.Int("type", -1),
        json.Float("hpBuff", -1),
        json.Float("atkBuff", -1),
        json.Int("cost", -1),
        json.FloatArray("parameters"));
    }
    void init(int type, int attackType, float hpBuff, float attackBuff, int cost, float[] parameters)
    {
        this.type = type;
        this.attackType = attackType;
        this.hpBuff = hpBuff;
        this.attackBuff = attackBuff;
        this.cost = cost;
        // The array is stored by reference, so the caller's later edits to it show up here.
        this.parameters = parameters;
    }
}
