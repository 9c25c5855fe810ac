/*
 * Effect placed over a soldier's "BuffLayer" child plus an offset. When its Spine animation fires
 * an event whose text contains "disappear", it calls the delegate given to init, passing its own
 * GameObject.
 */
using UnityEngine;

public class RetreatEffectController : AbilityEffectController 
{
	
	public Transform retreatSoldier;
	
	private VoidDelegate retreatEffectControllerDelegate;
	
	private Vector3 movePosition = new Vector3();
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void init(Transform _soldier, VoidDelegate disappearDelegate = null, Vector3 move = new Vector3())
	{
		retreatSoldier = _soldier;
		
		retreatEffectControllerDelegate = disappearDelegate;
		
		movePosition = move;
		
		// The soldier needs a child named BuffLayer; only its position is copied, and the effect
		// is not parented to it.
		Transform backLayer = retreatSoldier.FindChild("BuffLayer").transform;
		
		this.transform.position = backLayer.position + movePosition;
	}
	
	protected override void layerSet()
	{
	}
	
	public override void onSpineEvent (Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
			if(e.ToString().Contains("disappear"))
			{
				if(retreatEffectControllerDelegate != null)
				{
					retreatEffectControllerDelegate(gameObject);
				}
			}
	}
}
