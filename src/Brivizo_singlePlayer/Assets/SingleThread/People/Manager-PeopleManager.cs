/*
 * Keeps the tribe's people info keyed by id, plus the ground height and the PeopleLayer z, all
 * copied once in initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class PeopleManager : MonoBehaviour {
	
	public Dictionary<int, PeopleInfoObject> people	= new Dictionary<int, PeopleInfoObject>();

	// Initialization
	public float ground	{ get ; private set; }
	public float layer	{ get ; private set; }
	
	public void initialize(TribalManager tribalManager) {
		ground = tribalManager.ground;
		layer = GameObject.Find("PeopleLayer").transform.position.z;
		
		foreach (PeopleInfoObject peopleInfo in tribalManager.tribe.people) {
			people.Add (peopleInfo.id, peopleInfo);
		}
	}
	
	public void destroy() {
		Destroy (this);
	}
}
