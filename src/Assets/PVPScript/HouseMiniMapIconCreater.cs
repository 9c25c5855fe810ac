/*
 * Builds a horizontal minimap strip as children of this object: two background end caps, a dino
 * icon and one house icon per slot. initialization loads the sprite sheet that creatIcon reads,
 * creates the slots and lays them out. Later calls change slot sprites or delete slots by position
 * ID. A deletion also removes the run of empty slots next to it, and each removal reported back by
 * an icon triggers a relayout. Update stretches the background sprite between the two caps every
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseMiniMapIconCreater : UIContent
{
	public Transform houseMinoMapIconPrefab;
	private SpriteSheet houseMiniMapIconSpriteSheet;
	private HouseMiniMapIcon dinoMiniMapIcon;
	private HouseMiniMapIcon bgMiniMapIcon_01;
	private HouseMiniMapIcon bgMiniMapIcon_02;
	public Transform backGroundPrefab;
	private float backGroundSideSize;

	private List<HouseMiniMapIcon> houseMiniMapIcons = new List<HouseMiniMapIcon> ();
	/// <summary>
	/// pitch is the gap between each cap and the row of icons; pitchWithIcon is the gap between
	/// neighbouring icons.
	/// </summary>
	private float pitch = 0.2f;
	private float pitchWithIcon = 0.05f;

	private float totalWidth;
	private float bgMiniMapIcon_01_x;
	private float bgMiniMapIcon_02_x;

	// Use this for initialization
	void Start ()
	{
		if (bgMiniMapIcon_01 == null) {
			bgMiniMapIcon_01 = creatIcon ("Mini_Map_BG_03");
			bgMiniMapIcon_02 = creatIcon ("Mini_Map_BG_01");
			dinoMiniMapIcon = creatIcon ("MiniMap_Dino");
			backGroundSideSize = backGroundPrefab.GetComponent<SpriteRenderer> ().bounds.size.x;

		}
		resetIconPostion (true);
	}
	
	// Update is called once per frame
	void Update ()
	{
		setBackGroundImage ();
	}
	
	public void initialization (int houseNumber)
	{
		
		houseMiniMapIconSpriteSheet = new SpriteSheet ("Houses/PVPHouseMiniMap/PVPHouseMiniMap");

		if (bgMiniMapIcon_01 == null) {
			bgMiniMapIcon_01 = creatIcon ("Mini_Map_BG_03");
			bgMiniMapIcon_02 = creatIcon ("Mini_Map_BG_01");
			dinoMiniMapIcon = creatIcon ("MiniMap_Dino");
			backGroundSideSize = backGroundPrefab.GetComponent<SpriteRenderer> ().bounds.size.x;
		}

		
		creatHouseEmptyWithHouseNumber (houseNumber);
		backGroundSideSize = backGroundPrefab.GetComponent<SpriteRenderer> ().bounds.size.x;
		resetIconPostion (true);
	}
	
	private void creatHouseEmptyWithHouseNumber (int houseNumber)
	{
		for (int i = 0; i < houseNumber; i++)
			creatHouseIcon (i);
	}
	
	private string getHouseIconName (int houseType)
	{
		string houseIconName = string.Empty;
		// Any type not listed here gets the totem icon.
		switch ((DatabaseManager.HouseType)houseType) {
		case DatabaseManager.HouseType.house:
			houseIconName = "MiniMap_House";
			break;
		case DatabaseManager.HouseType.arrowTower:
			houseIconName = "MiniMap_ArrowTower";
			break;
		case DatabaseManager.HouseType.eggTower:
			houseIconName = "MiniMap_EggTower";
			break;
		case DatabaseManager.HouseType.wall:
			houseIconName = "MiniMap_Wall";
			break;
		case DatabaseManager.HouseType.space:
			houseIconName = "MiniMap_Empty";
			break;
		default:
			houseIconName = "MiniMap_Totem";
			break;
		}
		return houseIconName;
	}
	
	public void setHouseIconTypeWithProstionID (int houseType, int prostionID)
	{
		HouseMiniMapIcon icon = getHouseIconWithProstionID (prostionID);
		if (icon == null)
			return;
		// setHouseIcon also recomputes the icon's width and height from the new sprite.
		icon.setHouseIcon (houseMiniMapIconSpriteSheet.@get (getHouseIconName (houseType)));
		icon.hoseType = (DatabaseManager.HouseType)houseType;
		
		
	}
	
	private HouseMiniMapIcon getHouseIconWithProstionID (int prostionID)
	{
		HouseMiniMapIcon icon = null;
		for (int i = 0; i < houseMiniMapIcons.Count; i++) {
			// Returns the first icon with a matching houseID, or null; callers return early on
			// null.
			if (houseMiniMapIcons [i].houseID == prostionID) {
				icon = houseMiniMapIcons [i];
				break;
			}
		}
		return icon;
	}
	
	private void creatHouseIcon (int houseID)
	{
		HouseMiniMapIcon newHouse = creatIcon (getHouseIconName (6 /*defultHouseType*/));
		newHouse.houseID = houseID;
		houseMiniMapIcons.Add (newHouse);
		// Each new slot is registered under its creation index as houseID and marked as space.
		newHouse.hoseType = DatabaseManager.HouseType.space;
	}

	private HouseMiniMapIcon creatIcon(string nameIcon){
		// The icon is created at the creator's position and only then parented, so setIconPoint
		// sets its final local position.
		Transform createObject = Instantiate (houseMinoMapIconPrefab, new Vector3 (transform.position.x, transform.position.y, transform.position.z), Quaternion.identity) as Transform; 
		HouseMiniMapIcon house = createObject.GetComponent<HouseMiniMapIcon> ();
		if (house == null)
			Debug.Log (nameIcon);
		house.setHouseIcon (houseMiniMapIconSpriteSheet.@get (nameIcon));
		createObject.parent = transform;
		return house;
	}


	private void resetIconPostion (bool firstSet = false)
	{
		if (firstSet) {
			// The row's width counts the dino width once for every icon: n houses plus the dino is
			// n+1. There are n gaps of pitchWithIcon and one pitch at each end. Example: caps 1
			// wide, dino 0.5, n=2 gives 1+1+1.5+0.4+0.1=4.0.
			totalWidth = bgMiniMapIcon_01.width + bgMiniMapIcon_02.width + dinoMiniMapIcon.width * (houseMiniMapIcons.Count + 1) + pitch * 2 + pitchWithIcon * houseMiniMapIcons.Count;

			// This centres the strip on 0. In the example, cap 1 sits at -2+0.5=-1.5 and cap 2 at
			// -1.5+1.5+0.4+0.1+1=1.5.
			bgMiniMapIcon_01_x = totalWidth / 2 * -1.0f + bgMiniMapIcon_01.width / 2.0f;
			bgMiniMapIcon_02_x = bgMiniMapIcon_01_x + dinoMiniMapIcon.width * (houseMiniMapIcons.Count + 1) + pitch * 2 + pitchWithIcon * houseMiniMapIcons.Count + bgMiniMapIcon_02.width;

			setIconPoint (bgMiniMapIcon_01, firstSet);
			setIconPoint (bgMiniMapIcon_02, firstSet);
		}

		// Later relayouts, after a deletion, keep both caps in place and only retarget the dino
		// and the houses, using the smaller count.
		setIconPoint (dinoMiniMapIcon, firstSet);
		for (int i = 0; i < houseMiniMapIcons.Count; i++) {
			setIconPoint (houseMiniMapIcons [i], firstSet);
		}
	}
	
	private void setIconPoint (HouseMiniMapIcon icon, bool firstSet)
	{
		float newX = 0;
		if (icon == bgMiniMapIcon_01) {
			newX = bgMiniMapIcon_01_x;
		} else if (icon == bgMiniMapIcon_02) {
			newX = bgMiniMapIcon_02_x;
		} else if (icon == dinoMiniMapIcon) {
			// The dino sits at the far left of the row. In the example:
			// 1.5-0.5-(0.25+0.55*2+0.2)=-0.55.
			newX = bgMiniMapIcon_02_x - bgMiniMapIcon_02.width / 2 - (dinoMiniMapIcon.width / 2 + (dinoMiniMapIcon.width + pitchWithIcon) * houseMiniMapIcons.Count + pitch);
		} else {
			int iconIndex = houseMiniMapIcons.FindIndex (a => 
				a == icon
			);
			// Index 0 sits nearest cap 2, and each higher index moves left by the dino width plus
			// pitchWithIcon. In the example, i=0 gives 1.5-0.7=0.8 and i=1 gives 0.25.
			newX = bgMiniMapIcon_02_x - (dinoMiniMapIcon.width * (iconIndex + 1) + pitchWithIcon * iconIndex + pitch);
		}
		// Only the first layout moves icons directly; after that only targetX changes, and
		// HouseMiniMapIcon.Update eases them there.
		if (firstSet)
			icon.transform.localPosition = new Vector3 (newX, 0, -0.001f);
		icon.targetX = newX;
	}
	
	private void setBackGroundImage ()
	{
		// The background's position starts at cap 1's right edge.
		backGroundPrefab.localPosition = new Vector3 (bgMiniMapIcon_01.transform.localPosition.x + bgMiniMapIcon_01.width / 2.0f, 0);
		float sideSize = Mathf.Abs (backGroundPrefab.localPosition.x - (bgMiniMapIcon_02.transform.localPosition.x - bgMiniMapIcon_02.width / 2.0f));
		
		// The x scale is the gap divided by the width measured at setup: a gap of 2 with a width
		// of 0.5 gives a scale of 4.
		backGroundPrefab.localScale = new Vector3 (sideSize / backGroundSideSize, 1);
	}
	
	public void houseIconDeleteDeleget (GameObject iconObject)
	{
		houseMiniMapIcons.Remove (iconObject.GetComponent<HouseMiniMapIcon> ());
		resetIconPostion ();
	}
	
	public void deleteHouseIconWithProstionID (int prostionID)
	{
		HouseMiniMapIcon icon = getHouseIconWithProstionID (prostionID);
		if (icon == null)
			return;
		icon.deleteSelf = true;
		
		int hoseIndex = houseMiniMapIcons.FindIndex (a => 
			a == icon
		);
		
		// Walks toward index 0, marking each space slot until it reaches a non-space one. With
		// types [house, space, space, deleted], indices 2 and 1 are marked and 0 stops the walk.
		for (int i = (hoseIndex - 1); i >= 0; i--) {
			if (houseMiniMapIcons [i].hoseType != DatabaseManager.HouseType.space) {
				break;
			} else {
				houseMiniMapIcons [i].deleteSelf = true;
			}
			
		}
		
	}
}
