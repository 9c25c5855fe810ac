/*
 * Spawns enemy villagers for a PVP scene and drives shared state changes across all of them.
 * initialize must run first, because it fetches the database, avatar atlas, tribe and house
 * managers that the spawner relies on. cteatEnemyPeople works out the crowd size from the type-1
 * houses. It then creates a People prefab instance with a random avatar for each villager, adds
 * EnemyPeople and MoveController_Soldier, and gives each one a home house and the type-8 house.
 * The idle and scared transitions go out over the kept list, and remmoveAllEnemyPeople destroys
 * every villager and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;


public class PVPEnemyPeopleCreateManager : MonoBehaviour
{
    /// <summary>
    /// This class never assigns the value, so every spawned villager is given the same ID.
    /// </summary>
    int peopleID;
    DatabaseManager dbmanager;
    PeopleAtlasManager pamanager;
    TribalManager tribalManager;
    HouseManager houseManager;
    /// <summary>
    /// setPeopleScaredState sets this latch, and nothing in this class clears it.
    /// </summary>
    bool time;
    int peopleMaxNumber = 16;
    int peopleMinNumber = 3;
    List<EnemyPeople> enemyPeopleList = new List<EnemyPeople>();

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void initialize()
    {
        dbmanager = DatabaseManager.getRuntime();
        pamanager = dbmanager.GetComponent<PeopleAtlasManager>();
        pamanager.initialize();
        tribalManager = GameObject.Find("Managers").GetComponent<TribalManager>();
        houseManager = GameObject.Find("Managers").GetComponent<HouseManager>();
    }

    public void cteatEnemyPeople()
    {
        List<House> cabins = new List<House>();
        // If several type-8 houses exist, the last one found is used; if there are none, the value
        // stays null.
        House wall = null;
        for (int i = 0; i < houseManager.houses.Count; i++)
        {
            if (houseManager.houses[i].type == 1)
            {
                cabins.Add(houseManager.houses[i]);
            }
            if (houseManager.houses[i].type == 8)
            {
                wall = houseManager.houses[i];
            }
        }
        // The count is three per type-1 house, clamped to the range 3..16. For example, 0 cabins
        // gives 3 and 2 cabins gives 6, while 6 cabins gives 18, which is capped to 16.
        int count = cabins.Count * 3;
        if (count == 0)
        {
            count = peopleMinNumber;
        }
        if (count > peopleMaxNumber)
        {
            count = peopleMaxNumber;
        }
        for (int i = 0; i < count; i++)
        {
            // The integer Random.Range excludes its upper bound, so gender is either 1 or 2.
            int gender = Random.Range(1, 3);
            PeopleInfoObject peopleInfo = new PeopleInfoObject(
        peopleID,
        gender,
        1,
        1,
        100, 10, 1, null);
            peopleInfo.avatar = pamanager.createRandomAvatar(gender);
            Transform peoplePre = Resources.Load<Transform>("People/" + "People");
            People people = (Instantiate(peoplePre, default(Vector3), Quaternion.identity) as Transform).GetComponent<People>();
            people.initialize(peopleInfo, tribalManager.tribe.country);
            EnemyPeople enemyPeople = people.gameObject.AddComponent<EnemyPeople>();
            people.gameObject.AddComponent<MoveController_Soldier>();
            if (cabins.Count != 0)
            {
                // Villagers are spread across cabins in turn. With 2 cabins and 6 people the index
                // runs 0,1,0,1,0,1.
                enemyPeople.init(cabins[i % cabins.Count], wall);
            }
            else
            {
                // With no cabins, villagers are spread over all houses. An empty houses list would
                // make the modulo throw DivideByZeroException.
                enemyPeople.init(houseManager.houses[i % houseManager.houses.Count], wall);
            }
            enemyPeopleList.Add(enemyPeople);
        }
    }

    public void setPeopleIdleState()
    {
        for (int i = 0; i < enemyPeopleList.Count; i++)
        {
            enemyPeopleList[i].peopleIdle();
        }
    }

    public void setPeopleScaredState()
    {
        // Only the first call since this object was created broadcasts; every later call returns
        // here.
        if (time)
        {
            return;
        }
        time = true;
        for (int i = 0; i < enemyPeopleList.Count; i++)
        {
            enemyPeopleList[i].peopleScared();
        }
    }

    public void remmoveAllEnemyPeople()
    {
        // The i++, i-- pair leaves i at 0, so each pass removes and destroys the head of the list
        // until the list is empty.
        for (int i = 0; i < enemyPeopleList.Count; i++, i--)
        {
            EnemyPeople p = enemyPeopleList[i];
            enemyPeopleList.Remove(p);
            Destroy(p.gameObject);
        }
    }

}
