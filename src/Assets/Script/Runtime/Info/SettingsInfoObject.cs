/*
 * Holds the music and sound-effect toggles, both true by default, with JSON load and save under
 * "bgm" and "sfx" and value equality on the two flags.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class SettingsInfoObject
{
    public bool bgm;
    public bool sfx;

    public SettingsInfoObject()
    {
        init(true, true);
    }

    public SettingsInfoObject(bool bgm, bool sfx)
    {
        init(bgm, sfx);
    }

    public SettingsInfoObject(SettingsInfoObject other)
    {
        init(other.bgm, other.sfx);
    }

    public SettingsInfoObject(JsonData json)
    {
        init(json.Bool("bgm"), json.Bool("sfx"));
    }

    void init(bool bgm, bool sfx)
    {
        this.bgm = bgm;
        this.sfx = sfx;
    }

    public JsonData ToJson()
    {
        JsonData data = new JsonData();

        data["bgm"] = bgm;
        data["sfx"] = sfx;

        return data;
    }
    public override bool Equals(object obj)
    {
        // If both are null, or both are same instance, return true.
        if (System.Object.ReferenceEquals(this, obj))
        {
            return true;
        }

        // If one is null, but not both, return false.
        if (((object)this == null) || ((object)obj == null))
        {
            return false;
        }

        // Two settings are equal when both flags match, so a (true, false) instance equals any
        // other (true, false) instance.
        return bgm == (obj as SettingsInfoObject).bgm
            && sfx == (obj as SettingsInfoObject).sfx;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    public static bool operator ==(SettingsInfoObject a, SettingsInfoObject b)
    {
        // Nulls are checked by casting to object so the check doesn't call this operator again;
        // two nulls compare equal, and null against an instance compares unequal.
        if ((object)a == null) return (object)b == null;
        return a.Equals(b);
    }

    public static bool operator !=(SettingsInfoObject a, SettingsInfoObject b)
    {
        if ((object)a == null) return (object)b != null;
        return !a.Equals(b);
    }
}
