/*
 * Puts the object into one of two scene layers, parenting it under DinoLayer_Front or
 * DinoLayer_Back and copying that layer's z while keeping x and y.
 */
using UnityEngine;

public class PVPDinoLayerSet : MonoBehaviour 
{
	public bool setDinoAtFront = false;
	
	private Transform dinoLayer_back;
	private Transform dinoLayer_front;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void setDinoLayer()
	{
		// Both layers are looked up on every call; a missing layer object throws here.
		dinoLayer_back = GameObject.Find("DinoLayer_Back").transform;
		dinoLayer_front = GameObject.Find("DinoLayer_Front").transform;
		
		if(setDinoAtFront)
		{
			// The z is set before reparenting; assigning parent keeps the world position, so the
			// new z holds.
			transform.position = new Vector3(transform.position.x,transform.position.y,dinoLayer_front.position.z);
			transform.parent = dinoLayer_front;
		}
		else
		{
			transform.position = new Vector3(transform.position.x,transform.position.y,dinoLayer_back.position.z);
			transform.parent = dinoLayer_back;
		}
	}
}
