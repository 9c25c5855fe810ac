using UnityEngine;
using System;
using System.Collections.Generic;

/*
 * Make a People talk.
 */
public class SLGtalker: MonoBehaviour {
    /*
	===========================================================================
	MEMBER VARIABLES
	===========================================================================
	*/
    // settings
    public Transform speechBubblePrefab;                                                        // say
    public Transform statusBubblePrefab;                                                        // get to see a people's status
    public Transform goHomeBubblePrefab;                                                        // an event indicator, click it to go to event scene
    public Transform eventDoneBubblePrefab;                                                     // an indicator to show that event is done
    public Transform dialogBubblePrefab;                                                        // emote
    public Transform eventIssuerPrefab;                                                         // an indicator to show that a people is issuing event
    public List<Transform> dialogContentPrefabs = new List<Transform>();
  
    public Transform  head { get; private set; }                                                // point to head of the people
    private float duration           = 0f;                                                      // the duration of talking a phase
    public Transform currentDialogBubble;                                                       // the bubble Transform of a current talking
    private string    currentTalkingContent = String.Empty;                                     // Content that is  displayed in the bubble right now
    private float timer = 0f;                                                                   // the timer of talking a phase
    
    private SLGpeople slgPeople;
    private People people;                                                                      // people of this talker

    /*
	===========================================================================
	EVENTS
	===========================================================================
	*/    
    /*
	 * Initialize reference to SLGpeople and People.
	 */
    public void initialize(SLGpeople slgPeople) {
        // A child named "Head" is required, since SLGdrager and every bubble read head.
        head = transform.Find("Head");
        this.slgPeople = slgPeople;
        this.people = slgPeople.people;
    }

    void Update() {
        if (duration > 0f) {
            timer += Time.deltaTime;
            // A duration of 0 or less, including the default -1, keeps the bubble until it is
            // replaced or cleared.
            if (timer > duration) {
                clear();
            }
        }
		
		Vector3 temp = Vector3.one;
		// This sets the head's x scale to the sign of the body's. When the scales in between are
		// positive, it cancels the walker's flip, so bubbles are not mirrored.
		temp.x = Mathf.Sign( people.transform.localScale.x );
		head.localScale = temp;
        
        // keep the bubble unrotated
        if (currentDialogBubble != null) {
            // Dragging tilts the body, so the bubble is reset to upright every frame.
            currentDialogBubble.transform.rotation = Quaternion.identity;
        }
    }
    
	/* 
	 * Create a dialog and show it above the people's head. Message will be held for the given duration in seconds.
	 * Parameter contentName could be "say:xxx", "emote:xxx" or others plane text.
	 * So this method can be used also to draw icon or display specific status.
	 */
    public void say(string contentName, float duration = -1f) {
        // ignore saying the same thing
        if (currentTalkingContent == contentName) { return; }
        // An active "say:" bubble is never replaced by an emote.
        if (isGossiping() && contentName.StartsWith("emote:")) { return; }
        
        // remove current bubble
        clear();
        // The content is recorded even if no bubble is created below. clear() only resets it when
        // a bubble exists, so the same unknown content stays ignored until something else is said.
        currentTalkingContent = contentName;
        
        // prepare to talk
        this.duration = duration;
        timer = 0;

        // display different display objects
        if (contentName.StartsWith("GoHomeBubble:")) {
            // when event has been triggered set name to bubble
            string eventId = contentName.Substring(13);
            currentDialogBubble = Instantiate(goHomeBubblePrefab, head.position, Quaternion.identity) as Transform;
            currentDialogBubble.transform.parent = head;
            currentDialogBubble.GetComponent<GoHomeBubble>().initialize(eventId);
        } else if (contentName == "StatusBubble") {
            currentDialogBubble = Instantiate(statusBubblePrefab, head.position, Quaternion.identity) as Transform;
            currentDialogBubble.transform.parent = head;
            // The prefab must contain a child named "StatusBubble".
            currentDialogBubble.Find("StatusBubble").GetComponent<StatusBubble>().initialize(slgPeople.people.data);
        } else if (contentName == "EventIssuer") {
            currentDialogBubble = Instantiate(eventIssuerPrefab, head.position, Quaternion.identity) as Transform;
            currentDialogBubble.transform.parent = head;
        } else if (contentName == "EventDone") {
            currentDialogBubble = Instantiate(eventDoneBubblePrefab, head.position, Quaternion.identity) as Transform;
            currentDialogBubble.transform.parent = head;
        } else if (contentName.StartsWith("say:")) {
            // 4 is the length of "say:". An empty word creates no bubble.
            string word = contentName.Substring(4);
            if (!String.IsNullOrEmpty(word)) {
                // The bubble is placed 5 units along negative z from the head.
                currentDialogBubble = Instantiate(speechBubblePrefab, head.position + Vector3.back * 5, Quaternion.identity) as Transform;
                currentDialogBubble.GetComponent<SpeechBubble>().initialize(word);
                currentDialogBubble.transform.parent = head;
            }
        } else if (contentName.StartsWith("emote:")) {
            // 6 is the length of "emote:".
            string dialogContentName = contentName.Substring(6);

            Transform dialogContentPrefab = null;
            foreach (Transform tmp in dialogContentPrefabs) {
                // The emote is matched by exact prefab name, and the first match wins.
                if (tmp.name == dialogContentName) {
                    dialogContentPrefab = tmp;
                    break;
                }
            }

            if (dialogContentPrefab != null) {
                currentDialogBubble = Instantiate(dialogBubblePrefab, head.position + new Vector3(0f, -0.15f, 0), Quaternion.identity) as Transform;
                currentDialogBubble.GetComponent<DialogBubbleFadeout>().initialize(this);
                currentDialogBubble.transform.parent = head;

                // The content sits 0.22 above the bubble's origin, at a slightly lower z than the
                // bubble.
                Transform dialogContent = Instantiate(dialogContentPrefab, currentDialogBubble.transform.position
                    + new Vector3(0f, 0.22f, -0.01f), Quaternion.identity) as Transform;
                dialogContent.parent = currentDialogBubble;
            } else {
                // No bubble exists here, so the timer is disabled.
                this.duration = -1f;
            }
        } else {
            currentDialogBubble = null;         // ignore resource not found
        }
    }
    /* 
	 * Remove displying dialog or object. 
	 */
    public void clear() {
        if (currentDialogBubble != null) {
            Destroy(currentDialogBubble.gameObject);
            currentDialogBubble = null;
            currentTalkingContent = String.Empty;
        }
    }
    /*
	===========================================================================
	CHECKING METHODS   
	===========================================================================
	*/
    public bool isTalking() {
        return (currentDialogBubble != null);
    }

    public bool isGossiping() {
        if (currentDialogBubble == null) { return false; }
        // Only a live bubble whose content began with "say:" counts as gossip.
        return currentTalkingContent.StartsWith("say:");
    }
}
