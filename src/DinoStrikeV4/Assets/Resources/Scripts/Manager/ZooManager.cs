/*
 * Spawns and tracks the tribe's dino zoos in a row of numbered ground slots, plus a watchtower, an
 * expansion sign and a backdoor placed past the last zoo. initialize must run first, because it
 * caches the database, the ground height and the layer depth that getPosition and the other
 * methods read. startBuilding creates a new zoo locally and reports it to the server in a
 * coroutine. The zoo is then completed by finishBuilding, or early by speedUpBuilding, which
 * spends soul gems.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ZooManager : MonoBehaviour
{
	/// <summary>
	/// Slot widths in world units, used by getPositionX to turn a slot number into an x position.
	/// </summary>
	public const float totemWidth = 11.0f;
	public const float landWidth = 11.8f;
	
	private DatabaseManager dbManager;
	private TribalManager tribalManager;
	
	private Transform zooLayer;
	public float ground {get; private set;}
	public float layer {get; private set;}
	public List<Zoo> zoos = new List<Zoo>();
	
	public Watchtower watchtower;
	public BuildZooSign buildZooSign;
	public Backdoor backdoor;
	
	public void initialize (TribalManager tribalManager)
	{
		dbManager = DatabaseManager.getRuntime();
		this.tribalManager = tribalManager;
		zooLayer = GameObject.Find("HouseLayer").transform;
		ground = tribalManager.ground;
		// The watchtower and backdoor below read zoos[zoos.Count-1], so the tribe must have at
		// least one zoo record, and the last record decides where they go.
		foreach(DinoZooInfoObject di in tribalManager.tribe.dinoZoos)
		{
			instantiateZoo(di);
		}
		
		//initalize watchtower
		Transform watchtowerTransform = Resources.Load<Transform>("DinoZoos/WatchTower_001");
		// The watchtower sits 6.4 units right of the last zoo and is added to the house manager's
		// list, so it is handled with the other houses.
		watchtower = ((Transform)Instantiate(watchtowerTransform, zoos[zoos.Count-1].transform.position + Vector3.right*6.4f, Quaternion.identity)).GetComponent<Watchtower>();
		watchtower.initialize(tribalManager, dbManager.tribeInfo.houses.Find(x=>x.type == 9));
		tribalManager.houseManager.houses.Add(watchtower.GetComponent<Watchtower>());
		if(isExpandable())
		{
			//initalize expansion sign
			Transform signTransform = Resources.Load<Transform>("Houses/Enter/BuildZooSign");
			// The sign takes slot Count + 1, the same slot startBuilding gives the next zoo.
			buildZooSign = ((Transform)Instantiate(signTransform, tribalManager.zooManager.getPosition(tribalManager.zooManager.zoos.Count +1), Quaternion.identity)).GetComponent<BuildZooSign>();
			buildZooSign.initialize(tribalManager);
		}
		
		//initalize Backdoor
		Transform backdoorTransform = Resources.Load<Transform>("DinoZoos/Backdoor");
		// The backdoor moves further right, 15 instead of 8.2 units, when the sign occupies the
		// next slot.
		backdoor = ((Transform)Instantiate(backdoorTransform, zoos[zoos.Count-1].transform.position + Vector3.right*((isExpandable())?15f:8.2f), Quaternion.identity)).GetComponent<Backdoor>();
		
	}
	
	public Zoo instantiateZoo (DinoZooInfoObject zi)
	{
		Transform zooTransform = Resources.Load<Transform>("DinoZoos/DinoZoo_001");
		Transform zooT = (Transform)Instantiate(zooTransform, getPosition(zi.positionID), zooTransform.localRotation);
		Zoo zoo = zooT.GetComponent<Zoo>();
		zoo.initialize(tribalManager, zi);
		zoos.Add(zoo);
		
		return zoo;
	}
	
	public void destroy ()
	{
		foreach(Zoo z in zoos)
		{
			z.destroy();
		}
		
		if (watchtower != null)
		{
			Destroy (watchtower.gameObject);
		}
		
		if (buildZooSign != null)
		{
			Destroy(buildZooSign);
		}
		
		if(backdoor != null)
		{
			Destroy (backdoor.gameObject);
		}
		
		Destroy (this);
	}
	
	public void startBuilding (int resourceType)
	{
		int zooCost = dbManager.houseRequirement[7].resource;
		int soulGemCost = dbManager.getSoulgemCost(zooCost);
		// resourceType 1 pays the zoo requirement in coin; any other value pays its soul gem
		// equivalent.
		if(resourceType == 1)
		{
			dbManager.tribeInfo.coin -= zooCost;
		}
		else
		{
			dbManager.tribeInfo.soulGem -= soulGemCost;
		}
		
		DinoZooInfoObject di = new DinoZooInfoObject();
		// Records and scene objects are updated before the server coroutine runs, so the new zoo
		// appears at once in slot Count + 1.
		di.positionID = tribalManager.zooManager.zoos.Count + 1;
		di.profitStartTime = DatabaseManager.now;
		di.isBuilding = true;
		tribalManager.tribe.dinoZoos.Add(di);
		tribalManager.zooManager.instantiateZoo(di);
		StartCoroutine(DBCcreateDinoZooExt.createDinoZoo(dbManager, di, resourceType));
		tribalManager.expandZoo();
	}
	
	public void finishBuilding (Zoo target)
	{
		StartCoroutine(DBCfinishCreateDinoZooExt.finishCreateDinoZoo(dbManager, target));
		tribalManager.gainExp(DatabaseManager.EventType.createZoo);
		dbManager.missionCenter.updateMissionProgress();
		target.isBuilding = false;
		target.newConstructed = true;
	}
	
	public int getSpeedupBuildingCost (Zoo target)
	{
		// Times are in milliseconds, and multiplying by 10000 turns them into TimeSpan ticks. The
		// cost is the hour component of the remaining time plus one: 90 minutes left gives 1 + 1 =
		// 2 gems, and -1 means the tribe cannot pay.
		long finishTime = target.profitStartTime + dbManager.houseRequirement[7].timeCost;
		TimeSpan ts = new TimeSpan((finishTime - DatabaseManager.now) * 10000);
		int requiredSoulGem = ts.Hours + 1;
		
		if(tribalManager.tribe.soulGem < requiredSoulGem)
		{
			return -1;
		}
		return requiredSoulGem;
	}
	
	public IEnumerator speedUpBuilding (Zoo target)
	{
		int requiredSoulGem = getSpeedupBuildingCost(target);
		
		SystemDialog.showConnectingSplash(0.1f);
		
		// The local soul gem deduction and the flag changes happen only after the server coroutine
		// returns, while the connecting splash is shown.
		yield return StartCoroutine(DBCspeedUpfinishCreateDinoZooExt.speedUpfinishCreateDinoZoo(dbManager, target, requiredSoulGem));
		
		SystemDialog.hideConnectingSplash();

		tribalManager.tribe.soulGem -= requiredSoulGem;
		tribalManager.gainExp(DatabaseManager.EventType.createZoo);
		target.isBuilding = false;
		target.newConstructed = true;
		target.constructionSign.updateTimeLeft();
		dbManager.missionCenter.updateMissionProgress();
	}
	
	public Vector3 getPosition (int positionID)
	{
		return new Vector3(getPositionX(positionID), ground, zooLayer.position.z);
	}
	
	public static float getPositionX (float positionID)
	{
		// Slot 0 sits at x 0, and slot N sits at 11 + 11.8 N - 5.9, so slot 1 is at 16.9 and slot
		// 2 at 28.7.
		if(positionID == 0)
		{
			return 0;
		}
		else
		{
			return totemWidth + landWidth * positionID - 5.9f;
		}
	}
	
	public bool isExpandable ()
	{
		return zoos.Count < tribalManager.dbManager.buildLimit[tribalManager.dbManager.buildLimit.Count -1].dinoZoo;
	}
	
	public Zoo getNewConstructedZoo ()
	{
		foreach (Zoo zoo in zoos)
		{
			if (zoo.newConstructed)
			{
				return zoo;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first zoo whose dino has under 1 HP, is not healing, and can be fed with the
	/// tribe's current coin.
	/// </summary>
	public Zoo getUnfeedDino ()
	{
		foreach (Zoo zoo in zoos)
		{
			if(zoo.dino != null)
			{
				//unfeed dino
				DinoDynamicInfoObject dinoData = zoo.dino.dynamicData;
				if (Dino.getHP(dinoData) < 1 && dinoData.healingSpeed <= 0)
				{
					//feed if there's enough money
					if(Dino.getFeedCost(dinoData, dbManager.dinoSettings[dinoData.staticDataID]) <= tribalManager.tribe.coin)
					{
						return zoo;
					}
				}
			}
		}
		
		return null; 
	}
}
