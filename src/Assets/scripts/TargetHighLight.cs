/*
 * Temporarily moves an object's depth relative to HightLightLayer. setHighLightTarget saves the
 * position and changes z. resetHighLightTarget restores the position and removes the component,
 * whose OnDestroy notifies listeners such as DinoSkillActor.
 */
using UnityEngine;

public class TargetHighLight : MonoBehaviour 
{
	private Vector3 startPosition;
	
	public DelegateList<TargetHighLightDelegate> highLightDestroyDelegate = new DelegateList<TargetHighLightDelegate>();

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnDestroy()
	{
		if(highLightDestroyDelegate.Count != 0)
        {
  			for(int i = 0;i < highLightDestroyDelegate.Count;i++)
			{               
               // Each listener receives this instance, in list order.
               highLightDestroyDelegate[i](this);
			}
        }
	}
	
	public void setHighLightTarget()
	{
		Transform hightLightLayer = GameObject.Find("HightLightLayer").transform;
		startPosition = transform.position;
		// The new z is layer z + old z + 2: a layer at 10 and an object at 1 give 13.
		transform.position = new Vector3(transform.position.x,transform.position.y,hightLightLayer.position.z+(transform.position.z - -2.0f));
	}
	
	public void resetHighLightTarget()
	{
		// If setHighLightTarget never ran, startPosition is still Vector3.zero and the object
		// moves to the origin.
		transform.position = startPosition;
		Destroy(this);
	}
}
