/*
 * Holds one ability's id, component, cost, parameters and power factor. It is built either from
 * values or from a JSON object where missing numbers default to -1. Both paths go through init,
 * which also loads the icon.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable]
public class AbilityInfoObject
{
	public AbilityInfoObject()
	{}

	public AbilityInfoObject(int id, int componentID, int cost, float[] parameters, float powerFactor)
	{
		init(id, componentID, cost, parameters, powerFactor);
	}

	public AbilityInfoObject(JsonData json)
	{
		init(
			json.Int("id", -1),
			json.Int("componentID", -1),
			json.Int("cost", -1),
			json.FloatArray("parameters"),
			json.Float("powerFactor", -1.0f)
			);
	}

	public int id {
		get;
		private set;
	}

	public Sprite icon
	{
		get;
		private set;
	}

	public int componentID
	{
		get;
		private set;
	}

	public int cost
	{
		get;
		private set;
	}

	public float[] parameters
	{
		get;
		private set;
	}

	public float powerFactor
	{
		get;
		private set;
	}

	private void init(int id, int componentID, int cost, float[] parameters, float powerFactor)
	{
		this.id = id;
		this.componentID = componentID;
		this.cost = cost;
		this.parameters = parameters;
		this.powerFactor = powerFactor;
		// componentID is zero-padded to three digits, so 7 loads "Ability/Icons/Ability_007". If
		// no such sprite exists, Resources.Load returns null.
		this.icon = Resources.Load<Sprite>("Ability/Icons/Ability_" + componentID.ToString("000"));
	}
}
