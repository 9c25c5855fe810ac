/*
 * Builds and tracks the buildings of a tribe's row in the scene. initialize loads the shared
 * avatar prefab and sprite sheets and instantiates each qualifying house through instantiateHouse.
 * It then adds the set pieces the chosen SLG, Scouting or PvP option needs. Slot positions come
 * from getPositionX, where ID 0 is the totem at x 0 and higher IDs step left. The houses list is
 * what the lookup helpers, getLastHousePosition and isExpandable read. destroy removes the pieces
 * this class holds and every listed house.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseManager : MonoBehaviour {
	//Models
	public Totem totem;
	public Frontgate frontgate;
	public PostOffice postoffice;
	public StopSign stopSign;
	public ExpandSign expandSign;
	public Theater theater;
	public Transform houseLayer { get; private set; }
	public List<House> houses = new List<House>();
	
	//Arguments
	public float ground { get; private set; }
	public float layer { get; private set; }
	public const float totemWidth = 5f;
	public const float landWidth = 3.4f;
	
	private TribalManager tribalManager;
	public Transform buildingAvatar;
	public SpriteSheet allBuildings;
	public SpriteSheet allFlags;
	
	public void initialize(TribalManager tribalManager, TribeCreator.InstantiateOption option){
		this.tribalManager = tribalManager;
		
		houseLayer = GameObject.Find("HouseLayer").transform;
		ground = tribalManager.ground;
		
		buildingAvatar = Resources.Load<Transform>("Houses/BuildingAvatar");
		allBuildings = new SpriteSheet("Houses/Avatar/all_buildings");
		allFlags = new SpriteSheet("Houses/Flags/Textures/HouseLV");
		
		//Instantiate all houses
		foreach(HouseDynamicInfoObject hdi in tribalManager.tribe.houses){
			// Scouting shows every house except blessing ones. Other options take houses with type
			// below 5 and profitType other than 6, and SLG also takes any type except watchtower.
			if(option == TribeCreator.InstantiateOption.Scouting){
				if(hdi.type != (int)DatabaseManager.HouseType.blessing){
					instantiateHouse(hdi);
				}
			}else{
				if(hdi.type < 5 && hdi.profitType != 6 || option == TribeCreator.InstantiateOption.SLG && hdi.type != (int)DatabaseManager.HouseType.watchtower){
					instantiateHouse(hdi);
				}
			}
		}
		
		switch(option){
		case TribeCreator.InstantiateOption.SLG:
			//Instantiate enterprises
			bool expandable = isExpandable();
			// The gate slot ID is the tribe's house count, plus 1 when isExpandable is true. For
			// example, 6 houses with expansion give ID 7, at x = -(5 + 3.4*6) = -25.4.
			Vector3 startingPosition = getPosition(tribalManager.tribe.houses.Count + (expandable? 1 : 0));
			frontgate = ((Transform)Instantiate(Resources.Load<Transform>("Houses/Enter/Frontgate"), startingPosition, Quaternion.identity) ).GetComponent<Frontgate>();
			frontgate.initialize(true);
			
			stopSign = ((Transform)Instantiate(Resources.Load<Transform>("Houses/Enter/StopSign"), startingPosition + Vector3.left * 1.8f, Quaternion.identity)).GetComponent<StopSign>();
			stopSign.initialize();
			
			postoffice = ((Transform)Instantiate(Resources.Load<Transform>("Houses/PostOffice"), startingPosition + Vector3.right * 1f, Quaternion.identity)).GetComponent<PostOffice>();
			postoffice.initialize(tribalManager);
			
			// Placed 7.6 units right of the totem slot, on the side opposite the positive IDs.
			theater = ((Transform)Instantiate(Resources.Load<Transform>("Houses/Theater"), getPosition(0) + Vector3.right * 7.6f, Quaternion.identity)).GetComponent<Theater>();
			theater.initialize();
			
			if(expandable){
				expandSign = ((Transform)Instantiate(Resources.Load<Transform>("Houses/Enter/ExpandSign"), startingPosition + Vector3.right * landWidth * 2f, Quaternion.identity)).GetComponent<ExpandSign>();
				expandSign.initialize();
			}
			
			//Instantiate totem
			totem = ((Transform)Instantiate(Resources.Load<Transform>("Totem/Totem"), getPosition(0), Quaternion.identity) ).GetComponent<Totem>();
			totem.initialize(tribalManager.tribe);
			
			// SLG totem
			((Transform)Instantiate(Resources.Load<Transform>("Totem/SLGTotem"), totem.transform.position, totem.transform.rotation)).GetComponent<SLGTotem>().initialize(totem);
			
			break;
		case TribeCreator.InstantiateOption.Scouting:
			totem = ((Transform)Instantiate(Resources.Load<Transform>("Totem/Totem"), getPosition(0), Quaternion.identity) ).GetComponent<Totem>();
			totem.initialize(tribalManager.tribe);
			
			// In Scouting and PvP the totem joins houses and the list is re-sorted by positionID;
			// in SLG it stays out of the list.
			houses.Add(totem);
			houses.Sort((op1, op2) => op1.positionID.CompareTo(op2.positionID));
			
			//Blessings
			List<string> components = new List<string>();
			foreach(BlessingDynamicInfoObject bdi in tribalManager.tribe.blessings){
				BlessingStaticInfoObject bsi = tribalManager.dbManager.blessingSettings[bdi.id];
				// Each blessing component prefab is spawned once, however many blessings share it,
				// at the totem's avatar and under this manager.
				if(!components.Contains(bsi.component)){
					Transform prefab = Resources.Load<Transform>("Totem/Blessings/" + bsi.component);
					Transform instance = (Transform)Instantiate(prefab, totem.avatar.position, Quaternion.identity);
					instance.parent = transform;
					components.Add(bsi.component);
				}
			}
			
			//Slg HouseAbilityHint
			Transform houseAbilityHintPrefab = Resources.Load<Transform>("Houses/SLGHouseItem/HouseAbilityHint");
			foreach(House i in houses){
				if(i.type == (int)DatabaseManager.HouseType.arrowTower && i.profitType != 6){
					((Transform)Instantiate(houseAbilityHintPrefab)).GetComponent<HouseAbilityHint>().initialize(i);
				}
			}
			
			break;
		case TribeCreator.InstantiateOption.PvP:
			//Add enter
			frontgate = ((Transform)Instantiate(Resources.Load<Transform>("Houses/Enter/Frontgate"), getLastHousePosition() + Vector3.left*landWidth, Quaternion.identity)).GetComponent<Frontgate>();
			frontgate.initialize(false);
			frontgate.name = "Frontgate";
			
			//Instantiate totem
			totem = ((Transform)Instantiate(Resources.Load<Transform>("Totem/Totem"), getPosition(0), Quaternion.identity) ).GetComponent<Totem>();
			totem.initialize(tribalManager.tribe);
			
			houses.Add(totem.GetComponent<Totem>());
			houses.Sort((op1, op2) => op1.positionID.CompareTo(op2.positionID));
			
			break;
		}
	}
	
	/// <summary>
	/// Returns null when the house is not listed. Otherwise it rebuilds the house from the same
	/// dynamic data and returns the new instance, which is appended at the end of houses rather
	/// than at the old index.
	/// </summary>
	public House updateHouseAppearance(House house){
		int i = houses.IndexOf(house);
		if(i < 0){
			return null;
		}
		HouseDynamicInfoObject hi = house.dynamicData;
		houses.Remove(house);
		
		//Destroy the old one
		Destroy(house.gameObject);
		
		//Create the new one
		return instantiateHouse(hi);
	}
	
	/// <summary>
	/// Relies on tribalManager, buildingAvatar and allBuildings set by initialize.
	/// </summary>
	public House instantiateHouse(HouseDynamicInfoObject hi){
		string avatarName = houseAvatarName(hi.type, hi.photoID);
		
		House house;
		
		// Arrow towers, walls and spaces get a bare GameObject with a House component and a
		// building avatar. Plain houses load a prefab and also get an avatar, and other types use
		// the prefab alone. A missing prefab logs an error and returns null with nothing added to
		// houses.
		switch((DatabaseManager.HouseType)hi.type){
		case DatabaseManager.HouseType.arrowTower:
		case DatabaseManager.HouseType.wall:
        case DatabaseManager.HouseType.space:
			Transform teamGameObject = new GameObject().transform;
			teamGameObject.position = getPosition(hi.positionID);;
			teamGameObject.name = avatarName + "(Clone)";
			
			teamGameObject.gameObject.AddComponent<House>();
			
			appendAvatar(teamGameObject, hi);
			
			house = teamGameObject.GetComponent<House>();
			break;
		case DatabaseManager.HouseType.house:
			//collect the prefab
			Transform housePrefab = Resources.Load<Transform>("Houses/" + avatarName);
			if(housePrefab == null){
				Debug.LogError("House manager: Can't find prefab 'Houses/" + avatarName + "'");
				return null;
			}
			
			//instantiate
			Transform teamInstance = (Transform)Instantiate(housePrefab, getPosition(hi.positionID), housePrefab.localRotation);
			house = teamInstance.GetComponent<House>();
			
			appendAvatar(teamInstance, hi);
			break;
		default:
			//collect the prefab
			Transform prefab = Resources.Load<Transform>("Houses/" + avatarName);
			if(prefab == null){
				Debug.LogError("House manager: Can't find prefab 'Houses/" + avatarName + "'");
				return null;
			}
			
			//instantiate
			Transform instance = (Transform)Instantiate(prefab, getPosition(hi.positionID), prefab.localRotation);
			house = instance.GetComponent<House>();

			break;
		}
		
		house.initialize(tribalManager, hi);
		
		houses.Add(house);
		
		return house;
	}
	
	private string houseAvatarName(int type, int photoID){
        if (type == (int)DatabaseManager.HouseType.space)
        {
            return "Space_001";
        }

		// For example, type house with photoID 7 gives "House_007". The "000" format pads to at
		// least three digits, so 1234 stays "1234".
		string name = ((DatabaseManager.HouseType)type).ToString();
		name = char.ToUpper(name[0]) + name.Substring(1);
		name += "_" + photoID.ToString("000");
		return name;
	}
	
	private void appendAvatar(Transform target, HouseDynamicInfoObject hi){
		Transform avatar = (Transform)Instantiate(buildingAvatar, target.position, buildingAvatar.localRotation);
		// Names the avatar after the part before the first underscore, so "House_007(Clone)"
		// becomes "House".
		avatar.name = target.name.Split('_')[0];
		avatar.parent = target;
		avatar.Find("building/pivot").GetComponent<SpriteRenderer>().sprite = allBuildings.get(houseAvatarName(hi.type, hi.photoID));
	}
	
	public void destroy(){
		if(totem != null)	Destroy(totem.gameObject);
		if(frontgate != null) Destroy(frontgate.gameObject);
		if(postoffice != null)	Destroy(postoffice.gameObject);
		if(stopSign != null)	Destroy(stopSign.gameObject);
		if(expandSign != null)	Destroy(expandSign.gameObject);
		if(theater != null) Destroy(theater.gameObject);
		
		for(int i = 0; i < houses.Count; i++){
			if(houses[i] != null) Destroy(houses[i].gameObject);
		}
		
		// Only this component is removed here, not its GameObject.
		Destroy(this);
	}
	
	public Vector3 getPosition(int positionID){
		return new Vector3(getPositionX(positionID), ground, houseLayer.position.z);
	}
	
	/// <summary>
	/// ID 0 is x 0, and positive IDs step left from the totem: ID 1 is -5 and ID 3 is -(5 + 6.8) =
	/// -11.8. Negative IDs use the same line shifted a further 0.6 left, so ID -1 gives 1.8 - 0.6 =
	/// 1.2.
	/// </summary>
	public static float getPositionX(float positionID){
		if(positionID > 0){
			return -(totemWidth + landWidth*(positionID-1));
		}else if(positionID == 0){
			return 0f;
		}else{
			return -(totemWidth + landWidth*(positionID-1)) - 0.6f;
		}
	}
	
	/// <summary>
	/// Linear scan that returns the first match, or null.
	/// </summary>
	public House getHouseByPositionID(int pos){
		foreach(House house in houses){
			if(house.positionID == pos){
				return house;
			}
		}
		return null;
	}
	
	public House getHouseByPeople(int peopleID){
		foreach(House house in houses){
			foreach(int i in house.peopleInHouse){
				if(i == peopleID){
					return house;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Starts at 0, so only positive IDs count and an empty list yields the totem slot; the highest
	/// ID is the leftmost house.
	/// </summary>
	public Vector3 getLastHousePosition(){
		int lastHousePositionID = 0;
		foreach(House house in houses){
			if(house.positionID > lastHousePositionID){
				lastHousePositionID = house.positionID;
			}
		}
		
		return getPosition(lastHousePositionID);
	}
	
	/// <summary>
	/// True when spaceRequirement has an entry for the next house count, for example key 7 with 6
	/// listed houses.
	/// </summary>
	public bool isExpandable(){
		return tribalManager.dbManager.spaceRequirement.ContainsKey(houses.Count + 1);
	}
}
