/*
 * Read-only price record for one house skin: the resource type paid, its cost and a sort value.
 * They come from arguments or from JSON keys of the same names, with -1 as each default.
 */
using UnityEngine;
using LitJson;

[System.Serializable]
public class HouseSkinCost
{ 
	public HouseSkinCost()
	{
		
	}
	
	public HouseSkinCost (int id, int resourceType, int cost, int sort)
	{
		init(id, resourceType, cost, sort);
	}
	
	public HouseSkinCost (JsonData json)
	{
		init(JsonToValue.Int (json, "id", -1),
		     JsonToValue.Int (json, "resourceType", -1),
		     JsonToValue.Int (json, "cost", -1),
		     JsonToValue.Int (json, "sort", -1));
	}
	
	public int id{private set; get;}
	public int resourceType{private set; get;}
	public int cost{private set; get;}
	public int sort{private set; get;}
	
	void init (int id, int resourceType, int cost, int sort)
	{
		this.id = id;
		this.resourceType = resourceType;
		this.cost = cost;
		this.sort = sort;
	}
}
