/*
 * Raises a dino's attack targets into a highlight layer during a pattern attack.
 * setHightLightTarget sends onPatternAttack once per highlight cycle. hightLightSet attaches a
 * TargetHighLight to each target and listens for its destruction. hightLightReset restores every
 * target and opens the next cycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class DinoSkillActor : MonoBehaviour 
{		
	private bool inHightLight = false;
	private List<TargetHighLight> targetList = new List<TargetHighLight>();
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void setHightLightTarget()
	{
		// inHightLight holds back further messages until hightLightReset clears it.
		if (!inHightLight)
		{
			SendMessage("onPatternAttack", SendMessageOptions.DontRequireReceiver);
			inHightLight = true;
		}
	}
	
	public void hightLightSet(Transform target)
	{
		if(target == null)
			return;
		
		// A target that already carries a TargetHighLight is skipped, so no object is highlighted
		// twice.
		if(target.gameObject.GetComponent<TargetHighLight>() != null)
			return;                                                
        
        TargetHighLight targetHighLight = target.gameObject.AddComponent<TargetHighLight>();
		targetList.Add(targetHighLight);
		targetHighLight.highLightDestroyDelegate += hightLightDestroyDelegate;
		
		targetHighLight.setHighLightTarget();
	}
	
	public void hightLightReset()
	{	
		if(inHightLight)
		{	
			// resetHighLightTarget destroys each component. Unity defers that destruction, so the
			// OnDestroy callback that removes the entry from targetList runs after this loop, not
			// during it.
			for(int i = 0; i < targetList.Count; i++)
			{
				TargetHighLight targetHighLight = targetList[i];
				targetHighLight.resetHighLightTarget();
			}
			
			inHightLight = false;
		}
	}
	
	public void hightLightDestroyDelegate(TargetHighLight _sender)
	{
		targetList.Remove(_sender);
	}
}
