/*
 * Polls the PVPGameManager's game step every frame and forwards it by SendMessage as gameStepUse
 * to the components on this GameObject. With sendOneTime, the step is sent only when it changes;
 * otherwise it is sent every frame. If no manager is found at Start, nothing is ever sent.
 */
using UnityEngine;

public class PVPGameStepListener : MonoBehaviour 
{
	private PVPGameManager.PVPGameStep gameStep;
	
	public bool sendOneTime = true;//使用狀態改變時的觸發模式
	
	private PVPGameManager pvpGameManager;
	
	
	// Use this for initialization
	void Start () 
	{
		pvpGameManager = PVPGameManager.getRuntime ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(pvpGameManager != null)
			stepToWork ();
	}
	
	protected virtual void stepToWork()
	{
		if(sendOneTime)
		{
			// gameStep starts at the enum's default value, so with sendOneTime a first step equal
			// to that default is never sent.
			if(gameStep != pvpGameManager.gameStep)
			{
				SendMessage ("gameStepUse" , pvpGameManager.gameStep,SendMessageOptions.DontRequireReceiver);
				gameStep = pvpGameManager.gameStep;
			}
		}
		else
		{
			SendMessage ("gameStepUse" , pvpGameManager.gameStep,SendMessageOptions.DontRequireReceiver);
		}
	}
}
