/*
 * Holds the maximum count of each building kind for one tribal level, given directly or read from
 * JSON, and returns the limit for a requested building type through getLimit.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class TribalBuildLimit
{

    public int level { get; private set; }
    public int house { get; private set; }
    public int arrowTower { get; private set; }
    public int eggTower { get; private set; }
    public int wall { get; private set; }
    public int evoWorkshop { get; private set; }
    public int dinoZoo { get; private set; }

    public TribalBuildLimit()
    {}

    public TribalBuildLimit(int level, int house, int arrowTower, int eggTower, int wall, int evoWorkshop, int dinoZoo)
    {
        init(level, house, arrowTower, eggTower, wall, evoWorkshop, dinoZoo);
    }

    public TribalBuildLimit(JsonData json)
    {
        // "lv" fills level; the other keys match the property names.
        init(
        json.Int("lv", -1),
        json.Int("house", -1),
        json.Int("arrowTower", -1),
        json.Int("eggTower", -1),
        json.Int("wall", -1),
        json.Int("evoWorkshop", -1),
        json.Int("dinoZoo", -1));
    }

    void init(int level, int house, int arrowTower, int eggTower, int wall, int evoWorkshop, int dinoZoo)
    {
        this.level = level;
        this.house = house;				
        this.arrowTower = arrowTower;            
        this.eggTower = eggTower;				
        this.wall = wall;                    
        this.evoWorkshop = evoWorkshop;		    
        this.dinoZoo = dinoZoo;              
    }

    public int getLimit(int type)
    {
        // The int is cast to DatabaseManager.HouseType, so any value is accepted, including one
        // that matches no enum member.
        return getLimit((DatabaseManager.HouseType)type);
    }

    public int getLimit(DatabaseManager.HouseType type)
    {
        // Any type without its own case, including dinoZoo and ints that match no member, falls to
        // default and returns dinoZoo; level can't be reached through this lookup.
        switch (type)
        {
            case DatabaseManager.HouseType.house:
                return house;
            case DatabaseManager.HouseType.arrowTower:
                return arrowTower;
            case DatabaseManager.HouseType.eggTower:
                return eggTower;
            case DatabaseManager.HouseType.wall:
                return wall;
            case DatabaseManager.HouseType.evoWorkshop:
                return evoWorkshop;
            default:
                return dinoZoo;
        }
    }
}
