/*
 * Holds the experience required for a tribal level, given directly or read from the JSON keys "lv"
 * and "requireExp".
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class TribalExpLimit
{

    public int lv { get; private set; }
    public int requireExp { get; private set; }

    public TribalExpLimit()
    {}

    public TribalExpLimit(int lv, int requireExp)
    {
        init(lv, requireExp);
    }

    public TribalExpLimit(JsonData json)
    {
        init(json.Int("lv", -1), json.Int("requireExp", -1));
    }

    void init(int lv, int requireExp)
    {
        this.lv = lv;
        this.requireExp = requireExp;
    }
}
