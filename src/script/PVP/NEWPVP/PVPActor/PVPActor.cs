/*
 * Base for PvP actors holding four delegate lists: hit, attack, dead and destroy. Subclasses call
 * the protected on… methods, which invoke every non-null delegate in that list in order, passing
 * the actor's gameObject.
 */
using UnityEngine;

public class PVPActor : MonoBehaviour {


	public enum ActorType{
		Normal,
		Dino,
		Soldier,
		House,
	}
	
	public ActorType actorType;
	
	
	
	public DelegateList<VoidDelegate> onHitDelegateList = new DelegateList<VoidDelegate>();
	public DelegateList<VoidDelegate> onDeadDelegateList = new DelegateList<VoidDelegate>();
	public DelegateList<VoidDelegate> onAttackDelegateList = new DelegateList<VoidDelegate>();
    public DelegateList<VoidDelegate> onDestroyDelegateList = new DelegateList<VoidDelegate>();

	
	//  被打到的時候呼叫
	protected void onHitActor() {
        delegateListUse(onHitDelegateList);
    }
	
	
	//  外開(已經實裝)的攻擊彈每幀移動時呼叫
	protected void onActorAttack() {
        delegateListUse(onAttackDelegateList);
    }
	

	//  死亡時呼叫
	protected void onActorDead() {
        delegateListUse(onDeadDelegateList);
    }
	

    
	//  刪除時呼叫
	protected void onActorDestroy() {
        delegateListUse(onDestroyDelegateList);
    }


    private void delegateListUse(DelegateList<VoidDelegate> list) {

        if (list.Count != 0) {
			
            // Count is read on each pass of the loop, and null entries are skipped.
            for (int i = 0; i < list.Count; i++) {

                VoidDelegate del = list[i];
				
                if (del != null) {
					
                    del (this.gameObject);
                }
            }
        }
    }
}
