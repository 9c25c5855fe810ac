/*
 * Wraps the inspector hit HP, max HP and type in a FloatTextInfo and broadcasts showFloatText to
 * this object and its children.
 */
using UnityEngine;

public class FloatTextTest : MonoBehaviour {

	public int hitHP = 100;
	public int maxHP = 500;
	public CreatHitFloatTextController.FloatTextType type = CreatHitFloatTextController.FloatTextType.DINO_HIT_ABILITY;

	void Awake ()
	{
	}
	
	public void onFloatTextShow()
	{
		FloatTextInfo FTInfo = new FloatTextInfo(hitHP, maxHP, type);
			
		BroadcastMessage("showFloatText", FTInfo, SendMessageOptions.DontRequireReceiver);
	}
}
