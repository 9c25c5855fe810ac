/*
 * Moves a tribe member carrying a backpack through a Backdoor's anchor points, one anchor per
 * proceed call. While not animating, Update faces the backdoor and keeps the EventDone line
 * showing. proceed counts sn down and walks to backdoor.anchors[sn] each time. Once sn drops below
 * zero, a happy sequence plays, AIgoHome is added, the backpack is removed and the AI ends.
 * Dragging stays locked from begin until ending.
 */
using UnityEngine;
using System.Collections;

public class AIbackpacker : AIidle {
    Backdoor backdoor;
    int sn;
    string friendName;
    DatabaseManager.TribalEventType eventType;
    bool animating;

    public override void begin(float duration, params object[] param)
    {
        base.begin(duration, param);
        slgPeople.slgDrager.dragLock = true;
        // Expects, in order: a Backdoor, an int anchor count, the friend name, and the event type
        // as a boxed int.
        backdoor = param[0] as Backdoor;
        sn = (int)param[1];
        friendName = (string)param[2];
        eventType = (DatabaseManager.TribalEventType)(int)param[3];

        aiCtrl.gossipParams = new string[]{friendName};
    }

    public override string getGossipGroupName()
    {
        return "AIbackpacker("+eventType.ToString()+")";
    }

    void Update()
    {
        if (!animating)
        {
            faceToTarget(backdoor.transform);
            slgPeople.slgTalker.say("EventDone");
        }
    }

    public bool isAnimating()
    {
        return animating;
    }

    /// <summary>
    /// Ignored while a move or the ending is running. With sn 2, calls go to anchors[1], then
    /// anchors[0], and the third call starts endingAnim, so sn+1 calls finish the event.
    /// </summary>
    public void proceed()
    {
        if (animating)
        {
            return;
        }

        sn--;
        if (sn < 0)
        {
            StopAllCoroutines();
            // StopAllCoroutines first halts any other coroutine on this component before the
            // ending starts.
            StartCoroutine("endingAnim");
        }
        else
        {
            StartCoroutine("movingAnim");
        }
    }

    /// <summary>
    /// Waits 2.6 s plus up to 0.6 s more, then walks to the anchor's x. animating stays true until
    /// the walker arrives, which pauses Update's facing and speech.
    /// </summary>
    IEnumerator movingAnim()
    {
        animating = true;
        yield return new WaitForSeconds(2.6f);
        yield return new WaitForSeconds(Random.Range(0f, 0.6f)) ;
        slgPeople.slgWalker.setTarget(backdoor.anchors[sn].position.x, -1);
        while (!slgPeople.slgWalker.isReachTarget) {
            yield return null;
        }
        animating = false;
    }

    IEnumerator endingAnim()
    {
        animating = true;
        slgPeople.people.sAnim.state.SetAnimation(0, "action_happy_01", false);
        slgPeople.people.sAnim.state.AddAnimation(0, "action_happy_05", false, -0.05f);
        slgPeople.people.sAnim.state.AddAnimation(0, "action_happy_05", false, 0f);
        slgPeople.people.sAnim.state.AddAnimation(0, "action_happy_05", false, 0f);
        slgPeople.people.sAnim.state.AddAnimation(0, "idle_village", false, 0);
        slgPeople.startGossiping(gameObject);
        yield return new WaitForSeconds(2.5f);
        slgPeople.slgWalker.setTarget(-100, -1);
        aiCtrl.addAI("AIgoHome", -1f);

        yield return new WaitForSeconds(0.5f) ;
        slgPeople.people.removeBackpack();
        ending();
    }

    public override void ending()
    {   
        slgPeople.slgDrager.dragLock = false;
        base.ending();
    }
}
