/*
 * Runs the tribe scene. It spawns members on a timer, brings in a newcomer through a move-in
 * coroutine, lines up backpackers from mail, and tracks who is speaking. initialize must run
 * first; Update returns until it has set peopleLayer. Each person is a People object paired with
 * an SLGpeople holder whose AI controller drives its behaviour; peopleInTribe is the shared list
 * read by spawning, spacing and the bee. Hiding and showing move every person, the newcomer and
 * the layer 50 units along z, and pause or resume move-ins.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SLGpeopleManager : MonoBehaviour {
	
	private const float peopleSpawnTime = 5.0f;
	private const float speechTime = 2.5f;
	private const float peopleWidth = .6f;
	private const float peopleThickness = .1f;

	private DatabaseManager dbManager;
	private TribalManager tribalManager;
	private PeopleManager peopleManager;
	private HouseManager houseManager;
	private WindowManager windowManager;
	
	public List<People> peopleInTribe = new List<People>();
	
	/// <summary>
	/// Seconds until the next spawn check: the first comes after 1 s, later ones every
	/// peopleSpawnTime.
	/// </summary>
	private float timer = 1.0f;
	private bool pauseSpawn;
	
	private bool showPeople = true;

	private Maiasaura maiasura;
	
	private float enterTime = 50.0f;
	private float enterTimeVariant = 10.0f;
	/// <summary>
	/// Countdown to the next move-in; the first comes after 15 s.
	/// </summary>
	private float enterTimer = 15.0f;
	private bool pauseMoveIn;
	public People newPeople;
	public bool showNewPeopleNotification;
	public CoroutineUtility.Trigger moveInPeopleDone = new CoroutineUtility.Trigger();
	
	private List<People> backpackers = new List<People>();
	private List<int> backpackerMailIDs = new List<int>();

	public SLGpeople lastSpeaker;
	
	private Transform peopleLayer;

	// Initialization
	public float ground	{ get ; private set; }
	public float layer	{ get ; private set; }
	private int _currentZlayer;		// private usage only
	/// <summary>
	/// Each read returns a z and advances the counter, cycling through 20 depths 0.1 apart. Reads
	/// 0, 1 and 2 give the layer z, z-0.1 and z-0.2, and the 21st read is back at the layer z.
	/// </summary>
	public float currentZlayer {
		get {
			float currentZlayer = peopleLayer.position.z - _currentZlayer * peopleThickness;
			_currentZlayer = (_currentZlayer + 1) % 20;
			return currentZlayer;
		}
	}

	public void initialize(TribalManager tribalManager) {
		dbManager = DatabaseManager.getRuntime();
		this.tribalManager = tribalManager;
		peopleManager = tribalManager.peopleManager;
		houseManager = tribalManager.houseManager;
		windowManager = WindowManager.getRuntime();
		peopleLayer = GameObject.Find ("PeopleLayer").transform;
		
		ground = tribalManager.ground;
		layer = peopleLayer.position.z;
		_currentZlayer = 0;
		
		maiasura = (Instantiate (
			Resources.Load<Transform>("Dino/Maiasaura"),
			Vector3.forward * 50.0f,
			Quaternion.identity
		) as Transform).GetComponent<Maiasaura> ();
		maiasura.initialize (tribalManager);
		resetMoveInPeopleParameters ();
		
		instantiateBackpackers ();
	}
	
	private void Update() {
		if (peopleLayer == null) {
			return;
		}
		
		if (!pauseSpawn) {
			timer -= Time.deltaTime;

			if (timer < 0) {
				if (peopleInTribe.Count < getMaxPeopleInTribe()) {
					spawnPeopleInTribe();
				}
				
				timer = peopleSpawnTime;
			}
		}

		if (!pauseMoveIn) {
			enterTimer -= Time.deltaTime;
			
			// Fires only on the frame the timer crosses zero. The timer then keeps going negative
			// until moveInPeople sets a new value, so the coroutine is not restarted meanwhile.
			if (enterTimer < 0 && enterTimer + Time.deltaTime > 0) {
				StartCoroutine(moveInPeople());
			}
		}
		
		// Forgets a speaker whose talker has stopped gossiping, so startGossiping does not clear a
		// finished bubble.
		if (lastSpeaker != null && !lastSpeaker.slgTalker.isGossiping()) {
			lastSpeaker = null;
		}
	}
	
	public void destroy() {
		// Stops moveInPeople before the people it may create or use are destroyed.
		StopAllCoroutines();
		
		foreach (People people in peopleInTribe) {
			people.slgPeople.destroy();
			Destroy (people.gameObject);
		}
		
		pauseMoveInPeople ();
		if (maiasura != null) {
			Destroy (maiasura.gameObject);
		}
		if (newPeople != null) {
			newPeople.slgPeople.destroy();
			Destroy (newPeople.gameObject);
		}

		Destroy (this);
	}
		
	private void spawnPeopleInTribe() {
		List<int> candidatesIDs = new List<int>();
		
		foreach (KeyValuePair<int, PeopleInfoObject> info in peopleManager.people) {
			int ID = info.Value.id;
			
			// Candidates are members that have no People instance in the scene yet.
			if (isNotInTribe(ID)) {
				candidatesIDs.Add (ID);
			}
		}
		
		if (candidatesIDs.Count <= 0) {
			return;
		}

		int selectedCandidate = candidatesIDs[UnityEngine.Random.Range (0, candidatesIDs.Count)];
		
		// The member appears at the x of its house's Door child.
		instantiateTribePeople (selectedCandidate, houseManager.getHouseByPeople (selectedCandidate).transform.Find ("Door").position.x);	
	}
	
	private bool isNotInTribe(int id)  {
		foreach (People people in peopleInTribe) {
			if (people.data.id == id) {
				return false;
			}
		}
		
		return true;
	}
	
	private int getMaxPeopleInTribe() {
		// The cap starts at 6 and grows by one per 8 members, but never exceeds the member count:
		// 20 members give 8, and 4 members give 4.
		int result = 6 + (peopleManager.people.Count / 8);
		
		if (result > peopleManager.people.Count) {
			return peopleManager.people.Count;
		}
		
		return result;
	}
	
	/*
	 * Instantiate a People for the tribe.
	 */
	public People instantiateTribePeople(int peopleID, float posX) {
		People people = instantiateSLGPeople (peopleID, posX);
		peopleInTribe.Add (people);
		
		AIcontroller aiController = people.slgPeople.aiCtrl;
		// Tribe members start in AIfadein, which the bee's scatter skips.
		aiController.setAI ("AIfadein");
		
		return people;
	}
	
	/*
	 * Instantiate people who has id.
	 */
	public People instantiateSLGPeople(int peopleID, float posX) {
		// The id must exist in peopleManager.people.
		return instantiateSLGPeople(peopleManager.people[peopleID], posX, tribalManager.tribe.country);
	}

	/*
	 * Instantiate combination of "People" and "SLGpeople".
	 */
	public People instantiateSLGPeople(PeopleInfoObject pio, float posX, int country) {
		// People prefab
		Vector3 pos = new Vector3(posX, ground, currentZlayer);
		People people = (Instantiate(Resources.Load<Transform>("People/People"), pos, Quaternion.identity) as Transform).GetComponent<People>();
		people.initialize(pio, country);
		
		// SLGpeople prefab
		Transform slgPeopleHolder = Instantiate (Resources.Load<Transform> ("People/SLGPeople"), people.transform.position, Quaternion.identity) as Transform;
		slgPeopleHolder.GetComponent<SLGpeople> ().initialize (people, tribalManager);

		return people;
	}
	
	public void pauseSpawnPeople() {
		pauseSpawn = true;
	}
	public void resumeSpawnPeople() {
		pauseSpawn = false;
	}
	
	/*
	 * Instantiate backpackers at the beginning of the game.
	 */
	private void instantiateBackpackers() {
		backpackers.Clear ();
		backpackerMailIDs.Clear ();
		
		foreach (KeyValuePair<int, Mail> m in dbManager.mailbox.mails) {			// get all backpacker mails
			// Mails of type 10 are the backpacker mails.
			if (m.Value.type == 10) {
				backpackerMailIDs.Add (m.Key);
			}
		}
		
		// Descending order means the truncation below keeps the highest mail ids.
		backpackerMailIDs.Sort (delegate(int x, int y) {
			return y.CompareTo (x);															// sort them in descending order
		} );
		
		const int maxAllowedBackpackerCount = 5;
		// At most 5 backpackers, and no more than the member count, because each backpacker reuses
		// an existing member's info.
		int count = peopleManager.people.Count < maxAllowedBackpackerCount ? peopleManager.people.Count : maxAllowedBackpackerCount;
		if (backpackerMailIDs.Count > count) {
			backpackerMailIDs.RemoveRange (count, backpackerMailIDs.Count - count);			// remove the overflow backpackers if there is
		}
		
		if (backpackerMailIDs.Count <= 0) {													// return if there is no backpacker coming
			return;			
		}
		
		List<int> ids = new List<int>();
		
		// Takes the first member ids in dictionary enumeration order.
		foreach (KeyValuePair<int, PeopleInfoObject> people in peopleManager.people) {		// copy people from DBresource's people
			if (ids.Count < backpackerMailIDs.Count) {
				ids.Add (people.Key);
			} else {
				break;
			}
		}
		
		Backdoor backdoor = GameObject.Find ("Backdoor(Clone)").GetComponent<Backdoor> ();
		
		for (int i = 0; i < backpackerMailIDs.Count; i++) {									// instantiate people with backpack
			// Backpacker i stands at backdoor anchor i, so the backdoor needs at least as many
			// anchors as there are backpackers.
			People people = instantiateSLGPeople (ids[i], backdoor.anchors[i].position.x);
			people.attachBackpack (-1);														// show backpack immediately

			Mail mail = dbManager.mailbox.mails[backpackerMailIDs[i]];
			people.slgPeople.aiCtrl.setAI ("AIbackpacker", -1.0f, backdoor, i, mail.senderName, Convert.ToInt32 (mail.message));

			backpackers.Add (people);
			// Backpackers also join peopleInTribe, so they count toward the spawn cap.
			peopleInTribe.Add (people);
		}
		
		// Both a tap and the end of a press trigger a welcome.
		backdoor.eventListener.OnTapDelegateList += welcomeBckpacker;
		backdoor.eventListener.OnPressEndDelegateList += welcomeBckpacker;				// Use push back + welcome
	}
	
	public void resetBackpackerPosition() {
		Backdoor backdoor = GameObject.Find ("Backdoor(Clone)").GetComponent<Backdoor> ();
		for (int i = 0; i < backpackers.Count; i++) {
			backpackers[i].transform.position = backdoor.anchors[i].position;
			backpackers[i].slgPeople.slgWalker.setTarget (backdoor.anchors[i].position.x);
		}
	}
	
	public void welcomeBckpacker(GameObject gameObject) {
		if (backpackers.Count == 0) {
			return;
		}
		
		// Returns while any queued backpacker is still animating, so only one is welcomed at a
		// time.
		foreach (People backpacker in backpackers) {
		    if ((backpacker.slgPeople.aiCtrl.getCurrentAI() as AIbackpacker).isAnimating()) {		// warmly welcome one at a time
				return;
			}
		}
		
		(backpackers[0].slgPeople.aiCtrl.getCurrentAI() as AIbackpacker).proceed();		// warmly welcome the first people
		// backpackers and backpackerMailIDs stay aligned by index, so each drops its first entry
		// in the same call.
		backpackers.RemoveAt(0);
		
		// The 50 friendly points and the mail deletion apply only if the mail is still in the
		// mailbox.
		if (dbManager.mailbox.mails.ContainsKey(backpackerMailIDs[0])) {
			dbManager.tribeInfo.friendlyPoint += 50;
			dbManager.mailbox.deleteMail (backpackerMailIDs[0]);
		}
		backpackerMailIDs.RemoveAt(0);
		
		// The remaining backpackers are also told to proceed, so the whole queue advances.
		for (int i = 0; i < backpackers.Count; i++) {
			(backpackers[i].slgPeople.aiCtrl.getCurrentAI() as AIbackpacker).proceed();
		}
	}
	
	public People getBackpacker() {
		if (backpackers.Count <= 0) {
			return null;
		}
		
		return backpackers[0];
	}
	
	public void removePeople(int peopleID) {
		// Removes the member from both the database tribe list and the local dictionary; the id
		// must exist.
		dbManager.tribeInfo.people.Remove (peopleManager.people[peopleID]);
		peopleManager.people.Remove (peopleID);
	}
	
	public void addPeople(PeopleInfoObject pio) {
		dbManager.tribeInfo.people.Add (pio);
		peopleManager.people.Add (pio.id, pio);
	}
	
	/*
	 * Move in people coroutine.
	 */
	private IEnumerator moveInPeople() {
		PeopleInfoObject pio = null;
		
		// Waits until the database delivers a candidate through the callback, then fills in gender
		// (1 or 2), names and avatar.
		yield return StartCoroutine(dbManager.readPeopleCandidate( delegate(PeopleInfoObject newPio) {			// read people candidate
			pio = newPio;
		} ));

		pio.gender = UnityEngine.Random.Range(1, 3);
		pio.firstName = dbManager.createFirstName(pio.gender);
		pio.lastName = dbManager.createLastName();
		pio.avatar = dbManager.GetComponent<PeopleAtlasManager>().createRandomAvatar (pio.gender);
		
		// The newcomer is created far off at x -500 in AIenterTribe, and the maiasaura animation
		// brings it in.
		newPeople = instantiateSLGPeople (pio, -500.0f, tribalManager.tribe.country);
		newPeople.slgPeople.aiCtrl.setAI ("AIenterTribe");
		
		// Resetting before the animation stops an earlier completion from ending the wait below.
		moveInPeopleDone.reset();
		maiasura.startMoveInPeopleAnim (newPeople);					
		yield return new WaitForSeconds(3.2f);
		
		showNewPeopleNotification = true;
		
		yield return StartCoroutine(moveInPeopleDone.wait());
		
		newPeople = null;											// reset newPeople
		showNewPeopleNotification = false;
		// The next move-in comes after enterTime ± variant seconds, which is 40 to 60 with the
		// defaults.
		enterTimer = UnityEngine.Random.Range (enterTime - enterTimeVariant, enterTime + enterTimeVariant);
	}
	
	public void pauseMoveInPeople() {
		// Repeated pauses skip stopping the maiasaura again.
		if (pauseMoveIn) {
			return;
		}
		
		maiasura.stopMoveInPeopleAnim ();
		pauseMoveIn = true;
	}
	
	public void resumeMoveInPeople() {
		pauseMoveIn = false;
	}
	
	public void setMoveInPeopleParameters(float enterTime, float variant, float enterTimer) {
		this.enterTime = enterTime;
		this.enterTimeVariant = variant;
		this.enterTimer = enterTimer;
	}
	
	public void resetMoveInPeopleParameters() {
		enterTime = 50.0f;
		enterTimeVariant = 10.0f;
		enterTimer = 15.0f;
	}
	
	public void expandSpace() {
		// Moves the maiasaura and newcomer 3.4 units left, and retargets the newcomer's walker to
		// its new x so it stays where it is.
		maiasura.transform.position += Vector3.left * 3.4f;
		
		if (newPeople != null) {
			newPeople.transform.position += Vector3.left * 3.4f;
			newPeople.slgPeople.GetComponent<SLGwalker>().setTarget (newPeople.transform.position.x);
		}
	}
	
	public void startGossiping(SLGpeople who, string content) {
		// No speech is shown while a window is showing.
		if (windowManager.isShowing()) {
			return;
		}
		
		// Only one speaker at a time: the previous speaker's bubble is cleared first.
		if (lastSpeaker != null && lastSpeaker != who) {
			lastSpeaker.slgTalker.clear ();
		}
		lastSpeaker = who;
		
		who.slgTalker.say ("say:" + content, speechTime);
	}
	
	public void clearGossiping() {
		if (lastSpeaker != null) {
			lastSpeaker.slgTalker.say (string.Empty, -1);
		}
	}
	
	public float getNearestAvailablePosition(float targetX, float originX) {
		// Steps one person width toward the origin until a free spot is found: with origin 0,
		// target 3 and a person at 3, the next try is 2.4.
		bool left = originX < targetX;
		
		while (!checkPeoplePosition (targetX)) {
			if (left) {
				targetX -= peopleWidth;
			} else {
				targetX += peopleWidth;
			}
		}
		
		return targetX;
	}
	private bool checkPeoplePosition(float targetX) {
		foreach (People p in peopleInTribe) {
			// Each person occupies the half-open span (x-0.3, x+0.3] around its x.
			if (p.transform.position.x - peopleWidth / 2 < targetX && targetX <= p.transform.position.x + peopleWidth / 2) {
				return false;
			}
		}
		
		return true;
	}
	
	public void showPeopleInTribe() {
		// The guard makes repeated calls do nothing, so the z shift is never applied twice.
		if (showPeople) {
			return;
		}
		showPeople = !showPeople;
		
		resumeMoveInPeople ();
		
		if (newPeople != null) {
			// Moving +50 in z undoes hidePeopleInTribe's -50.
			newPeople.transform.position += Vector3.forward * 50.0f;
		}
		
		foreach (People p in peopleInTribe) {
			p.transform.position += Vector3.forward * 50.0f;
		}
		
		peopleLayer.position += Vector3.forward * 50.0f;
	}
	
	public void hidePeopleInTribe() {
		if (!showPeople) {
			return;
		}
		showPeople = !showPeople;

		pauseMoveInPeople ();
		
		if (newPeople != null) {
			newPeople.transform.position += Vector3.back * 50.0f;
		}
		
		foreach (People p in peopleInTribe) {
			p.transform.position += Vector3.back * 50.0f;
		}
		
		peopleLayer.position += Vector3.back * 50.0f;
	}
}
