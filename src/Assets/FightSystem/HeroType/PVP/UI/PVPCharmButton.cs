/*
 * A pickup charm in PVP that the player collects by touching or clicking it. Collecting it credits
 * pointNumber charm points to the soldier create manager. It then fades out while a small point
 * marker flies from its position to moveTarget, and every delegate in useCharmDelegateList is
 * told. If the charm is not collected, it counts down disappearTime once its Rigidbody2D gravity
 * is zero, then blinks and destroys itself. Start finds the managers and targets by scene path, so
 * those objects must exist. destroyDelegate is invoked from OnDestroy whatever the cause of
 * destruction.
 */
using UnityEngine;

public class PVPCharmButton : MonoBehaviour
{
	public float disappearTime = 4;
	public float timer;
	
	public int pointNumber = 2;
	
	public PVPGameManager gameManager;
	public Transform showLayer;
	
	protected bool inDisappear = false;
	protected bool inUse = false;
	public Transform smailCharmPoint;//使用時面板上50點飄浮的道具點數
	
	public Transform moveTarget;//使用時飄往的目標
	
	public VoidDelegate destroyDelegate;
	
	public CharmPointTouchPointer touchPointer;
	
	private bool down;
	
	public DelegateList<VoidDelegate> useCharmDelegateList = new DelegateList<VoidDelegate>();
	
	void Start () 
	{
		gameManager = GameObject.Find ("PVPManagers").GetComponent <PVPGameManager> ();
		showLayer = GameObject.Find ("AbilityLayer").transform;
		moveTarget = GameObject.Find ("CameraPivot/UIAnchors/BottomLeft/SoldierUIContent/CharmPointTarget").transform;
		touchPointer = gameManager.touchPointer;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Once collected, the charm ignores touches and stops its lifetime countdown.
		if(inUse)
			return;
		
		if(touchPointer.getIsTouching())
		{
			Vector3 mouseWorldPoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			//手動點擊
			Bounds bounds = GetComponent<Collider2D>().bounds;
			
			// The touch point's z is replaced with the charm's own z, so only x and y decide
			// whether the touch is inside the collider bounds.
			if(bounds.Contains(new Vector3(mouseWorldPoint.x,mouseWorldPoint.y,transform.position.z)))
			{
				useCharm ();
			}
		}
		
		//判斷生命週期
		if(GetComponent <Rigidbody2D>().gravityScale == 0 && disappearTime > 0)
		{
			// The lifetime runs only while gravityScale is 0 and disappearTime is positive; a
			// disappearTime of 0 or less keeps the charm forever. With the default of 4, the blink
			// starts on the first frame after timer reaches 4.
			if(timer >= disappearTime)
			{
				// inDisappear makes sure only one WinkEffect is added, even though timer stays at
				// or above disappearTime on every later frame.
				if(!inDisappear)
				{
					startDisappear ();
				}
			}
			else
			{
				timer += Time.deltaTime;
			}
		}
	}
	
	protected void OnDestroy()
	{
		if(destroyDelegate != null)
		{
			// Receives the charm's GameObject, so a listener can drop it from whatever list it
			// keeps.
			destroyDelegate(this.gameObject);
		}
	}
	
	void OnMouseDown ()
	{
		useCharm ();
	}
	
	protected virtual void useCharm()
	{
		// Touch and OnMouseDown can both fire for the same tap; this guard keeps the points from
		// being credited twice.
		if(inUse)
			return;
		gameManager.pvpSoldierCreateManager.getCharmPoint (pointNumber);
		
		useCharmAnimation ();
		
		for(int i = 0 ; i < useCharmDelegateList.Count;++i)
		{
			useCharmDelegateList[i](this.gameObject);
		}
	}
	
	//進行使用道具表演
	protected void useCharmAnimation()
	{
		SendMessage ("playSFX" ,PVPGameSE.PVPSE.ItemUse,SendMessageOptions.DontRequireReceiver);
		this.gameObject.AddComponent <UIFadeOutEffect>().begin (endEffect);
		GetComponent <Rigidbody2D>().gravityScale = 0;
		GetComponent <Rigidbody2D>().velocity = Vector2.zero;
		Destroy (GetComponent <BounceWithGroundEffect>());
		// Keeps the charm's x and y but sets the marker's depth just behind moveTarget.
		Vector3 receiverPosition = new Vector3 (this.transform.position.x,this.transform.position.y,moveTarget.position.z + .01f);
		Transform tmpSmailCharmPoint = Instantiate(smailCharmPoint,receiverPosition,Quaternion.identity) as Transform;
		tmpSmailCharmPoint.GetComponent <MoveToIteamEffect>().target = moveTarget;
		tmpSmailCharmPoint.GetComponent <MoveToIteamEffect>().startMove = true;
		// inUse is set only after the animation is set up; from then on, Update and further
		// useCharm calls do nothing.
		inUse = true;
	}
	
	protected void startDisappear()
	{
		// Blinks for half a second; endEffect then destroys the object, the same way the fade-out
		// finishes after use.
		gameObject.AddComponent <WinkEffect>().begin (.5f,10,.8f,true,endEffect);
		inDisappear = true;
	}
	
	protected void endEffect(GameObject go)
	{
		Destroy (gameObject);
	}
	
	public void gameStepUse (PVPGameManager.PVPGameStep targerGameStep)
	{
		// gameStepUse is called by SendMessage, for example from PVPGameStepListener; GameOver
		// removes any charms still uncollected.
		if(targerGameStep == PVPGameManager.PVPGameStep.GameOver)
		{
			Destroy (this.gameObject);
		}
	}
}
