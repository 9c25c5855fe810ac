/*
 * Runs the tribe scene's ambient gameplay: wandering NPCs, timed random tribal events issued on
 * behalf of a friend, and the ghost fires, dirt and burning houses left by defence reports. After
 * initialize, Update drives three independent clocks: one harvests ghost fires once they have sat
 * for long enough, one respawns missing NPCs, and one starts a new event whenever none is running.
 * Events are handed to static AI classes through startEvent, and those report back through
 * completeEvent or giveUpEvent, which clear currentEvent so the event clock runs again. Every
 * spawned object is tracked in fields or lists so destroy can remove it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SLGtribalManager : MonoBehaviour
{
    /// <summary>
    /// Base NPC respawn interval in seconds; Update scales it by 0.8 to 1.2, so each wait is 16 to
    /// 24 seconds.
    /// </summary>
    const float spawnTime = 20.0f;
    /// <summary>
    /// Event waits are drawn from eventTime ± eventTimeVariant, that is 90 to 150 seconds.
    /// </summary>
    const float eventTime = 120.0f;
    const float eventTimeVariant = 30.0f;
    /// <summary>
    /// Seconds that ghost fires stay on the ground before Update harvests them.
    /// </summary>
    const float ghostfireExpire = 30f;


    enum NPC
    {
        /// <summary>
        /// Values index nothing outside spawnNPCbyRandom's candidate list and switch.
        /// </summary>
        dog = 0,
        cat,
        stone,
        sandwichman,
    }

    DatabaseManager dbManager;
    TribalManager tribalManager;
    SLGpeopleManager slgPeopleManager;

    /// <summary>
    /// The first spawn fires 5 seconds after start, and later waits come from spawnTime.
    /// </summary>
    float spawnTimer = 5f; // for the first spawn
    bool isNPCshowing = true;
    bool pauseSpawn;
    Transform dogPrefab, catPrefab1, catPrefab2, stonePrefab, sandwichmanPrefab;
    Dog dog;
    Cat cat;
    SLGpeople stone;
    Sandwichman sandwichman;

    /// <summary>
    /// The first event is due 70 seconds after start, and later waits come from resetEventTimer.
    /// </summary>
    float eventTimer = 70f;
    bool pauseEvent;
    /// <summary>
    /// Non-null while an event is running, and it blocks the event clock in Update until
    /// completeEvent or giveUpEvent clears it.
    /// </summary>
    TribalEvent currentEvent;
    public SLGpeople eventIssuer;

    /// <summary>
    /// The small ghost fires are the only ones counted toward the experience and summon points on
    /// harvest.
    /// </summary>
    List<SLGghostfire> ghostfires = new List<SLGghostfire>();
    List<SLGBigGhostFire> bigGhostFires = new List<SLGBigGhostFire>();
    /// <summary>
    /// Holds both the ground dirt pieces and the village fires on houses, so they are harvested and
    /// destroyed together.
    /// </summary>
    List<SLGfireAndDirt> dirtsAndFires = new List<SLGfireAndDirt>();
    /// <summary>
    /// Accumulates only while small ghost fires exist and the countdown is neither paused nor
    /// already harvesting.
    /// </summary>
    float ghostfireTimer;
    bool harvestingGhostfire;
    bool pauseHarvestCountdown;


	/// <summary>
	/// Fetches the database and sibling people manager first, because createGhostFire and the spawn
	/// methods read them. Prefabs are loaded before the initial sandwichman is spawned.
	/// </summary>
	public void initialize(TribalManager tribalManager)
    {
        dbManager = DatabaseManager.getRuntime();
        this.tribalManager = tribalManager;
        slgPeopleManager = tribalManager.GetComponent<SLGpeopleManager>();

        loadNPCs();

        createGhostFire();

        spawnSandwichman();
	}

    void Update()
    {
        // harvest ghostfire
        if (!pauseHarvestCountdown && !harvestingGhostfire && ghostfires.Count > 0) {
            // Example: with the countdown never paused, the harvest starts about 30 seconds after
            // ghost fires appear, and it spreads out from the camera's current x.
            ghostfireTimer += Time.deltaTime;
            if (ghostfireTimer > ghostfireExpire) {
                harvestAllGhostfire(Camera.main.transform.position.x);
            }
        }

        // random spawn NPC
        if (!pauseSpawn) {
            // Hiding NPCs sets pauseSpawn, so no respawn happens while they are moved out of view.
            spawnTimer -= Time.deltaTime;
            if (spawnTimer < 0) {
                spawnNPCbyRandom();
                // Example: a roll of 0.9 gives the next spawn in 18 seconds.
                spawnTimer = spawnTime * UnityEngine.Random.Range(0.8f, 1.2f);
            }
        }

        // tribal event
        if (!pauseEvent && currentEvent == null) {
            // The clock is frozen while an event is active, so the next wait only counts from when
            // the current one ends.
            eventTimer -= Time.deltaTime;
            if (eventTimer < 0f) {
                issueTribalRandomEvent();
            }
        }
    }

    public void destroy()
    {
        // Halts the harvest animation and any image downloads before their targets are destroyed
        // underneath them.
        StopAllCoroutines();

        if (dog != null) Destroy(dog.gameObject);
		if (cat != null) Destroy(cat.gameObject);
        if (sandwichman != null) Destroy(sandwichman.gameObject);
		// The stone reference is the SLGpeople component on a child of the spawned prefab, so the
		// parent is destroyed to remove the whole NPC.
		if (stone != null) Destroy(stone.transform.parent.gameObject);
        if (eventIssuer != null) {
            eventIssuer.destroy();
            // The issuer is torn down through its own destroy first, then its People object is
            // removed.
            Destroy(eventIssuer.people.gameObject);
        }

        StopCoroutine("harvestAllGhostfireAnim");
        foreach (SLGBigGhostFire g in bigGhostFires) Destroy(g.gameObject);
        foreach (SLGghostfire g in ghostfires) Destroy(g.gameObject);
        foreach (SLGfireAndDirt g in dirtsAndFires) Destroy(g.gameObject);

		// Removes only this component; the game object it sits on is left alone.
		Destroy(this);
    }

    void loadNPCs()
    {
		// Prefabs must exist under these Resources paths, or the matching spawn method has nothing
		// to instantiate.
		dogPrefab = Resources.Load<Transform>("Tribe/Dog");
		catPrefab1 = Resources.Load<Transform>("Tribe/Cat_01");
		catPrefab2 = Resources.Load<Transform>("Tribe/Cat_02");
		stonePrefab = Resources.Load<Transform>("Tribe/NPC_Stone");
		sandwichmanPrefab = Resources.Load<Transform>("Tribe/Sandwichman");
	}

    void spawnNPCbyRandom()
    {
        // Only NPCs that are not currently alive become candidates, so an NPC is never spawned
        // twice. When both are present nothing happens until the next tick.
        List<NPC> npcCandidates = new List<NPC>();
        if (stone == null) npcCandidates.Add(NPC.stone);
        if (sandwichman == null) npcCandidates.Add(NPC.sandwichman);

        if (npcCandidates.Count == 0) return;

        // Each candidate has equal odds, because the integer Range excludes its upper bound.
        int randomIndex = UnityEngine.Random.Range(0, npcCandidates.Count);
        switch (npcCandidates[randomIndex]) {
            case NPC.dog:
                spawnDog();
				break;
            case NPC.cat:
                spawnCat();
                break;
            case NPC.stone:
                spawnStone();
				break;
            case NPC.sandwichman:
                spawnSandwichman();
                break;
        }
    }

    /// <summary>
    /// Returns the existing dog if one is alive, so callers such as events can share a single
    /// instance.
    /// </summary>
    public Dog spawnDog()
    {
        if (dog == null) {
            // Picks an x between ten units inside the left tribal boundary and the origin, on the
            // ground line and the people manager's current depth layer.
            Vector3 originalPosition = new Vector3(UnityEngine.Random.Range(tribalManager.tribalBoundary.xMin + 10f, 0), tribalManager.ground, slgPeopleManager.currentZlayer);
            // The spot is then moved to the nearest off-screen position, so the dog does not
            // appear in front of the camera.
            originalPosition = CameraControl.nearestOffscreenPosition(originalPosition, 1f);
            dog = (Instantiate(dogPrefab, originalPosition, Quaternion.identity) as Transform).GetComponent<Dog>();
            dog.initialize();
        }
        return dog;
    }

    public Cat spawnCat()
    {
        if (cat == null) {
            Vector3 originalPosition = new Vector3(UnityEngine.Random.Range(tribalManager.tribalBoundary.xMin + 10f, 0), tribalManager.ground, slgPeopleManager.currentZlayer);
            originalPosition = CameraControl.nearestOffscreenPosition(originalPosition, 1f);
            // Each of the two cat prefabs is picked with even odds.
            cat = (Instantiate(
                UnityEngine.Random.Range(0, 2) == 0 ? catPrefab1 : catPrefab2,
                originalPosition,
                Quaternion.identity) as Transform).GetComponent<Cat>();
            cat.initialize();
        }
        return cat;
    }

    public SLGpeople spawnStone()
    {
        if (stone == null) {
            // The stone is placed within 3.5 units of the totem. It depends on a scene object
            // named Totem(Clone) existing when this runs.
            Vector3 originalPosition = new Vector3(
                UnityEngine.Random.Range(-3.5f, 3.5f) + GameObject.Find("Totem(Clone)").transform.position.x,
                tribalManager.ground, slgPeopleManager.currentZlayer
            );

            // The SLGpeople component lives on a child named SLGPeople, and its parent carries the
            // People component passed into initialize.
            stone = (Instantiate(stonePrefab, originalPosition, Quaternion.identity) as Transform)
                .Find("SLGPeople").GetComponent<SLGpeople>();
            stone.initialize(stone.transform.parent.GetComponent<People>(), tribalManager);
            // setAI replaces the queue, and the two addAI calls append to it, so the stone fades
            // in, runs its stone behaviour, then fades out.
            stone.aiCtrl.setAI("AIfadein", -1);
            stone.aiCtrl.addAI("AInpcStone", -1);
            stone.aiCtrl.addAI("AIfadeout", -1);
        }
        return stone;
    }

    public Sandwichman spawnSandwichman()
    {
        if (sandwichman == null) {
            // The integer Range gives a whole-number x from -4 to 3 before the off-screen
            // adjustment.
            Vector3 originalPosition = new Vector3(UnityEngine.Random.Range(-4, 4), tribalManager.ground, slgPeopleManager.currentZlayer);
            originalPosition = CameraControl.nearestOffscreenPosition(originalPosition, 1.6f);
            sandwichman = (Instantiate(sandwichmanPrefab, originalPosition, Quaternion.identity) as Transform).GetComponent<Sandwichman>();
            sandwichman.initialize();
        }
        return sandwichman;
    }

    public void showNPCs()
    {
        // The flag guard keeps each show paired with a single hide, so repeated calls never push
        // NPCs further along z.
        if (isNPCshowing) return;

        isNPCshowing = !isNPCshowing;
        pauseSpawn = false;
        // NPCs are shown and hidden by moving them 50 units along z rather than disabling them, so
        // their state and AI keep running.
        if (cat != null) cat.transform.position += Vector3.forward * 50f;
        if (dog != null) dog.transform.position += Vector3.forward * 50f;
		if (stone != null) stone.people.transform.position += Vector3.forward * 50f;
        if (sandwichman != null) sandwichman.transform.position += Vector3.forward * 50f;
    }

    public void hideNPCs()
    {
        if (!isNPCshowing) return;

        isNPCshowing = !isNPCshowing;
        pauseSpawn = true;
        // Moving everything 50 units back along z takes the NPCs out of view; showNPCs reverses
        // exactly this offset.
        if (cat != null) cat.transform.position += Vector3.back * 50f;
        if (dog != null) dog.transform.position += Vector3.back * 50f;
        if (stone != null) stone.people.transform.position += Vector3.back * 50f;
        if (sandwichman != null) sandwichman.transform.position += Vector3.back * 50f;
    }

    void issueTribalRandomEvent()
    {
        // The timer is reset before the friend check, so a player with no friends just waits
        // another 90 to 150 seconds and is tried again.
        resetEventTimer();
        if (dbManager.socialHub.myFriendList.Count <= 0) return;

        int randomEventType = selectEventType();
        // Event settings are indexed by event type value, so the chosen type also selects its
        // settings.
        currentEvent = dbManager.tribalEventSettings[randomEventType];

		// create event issuer
		FriendInfoObject friend = dbManager.socialHub.myFriendList[UnityEngine.Random.Range(0, dbManager.socialHub.myFriendList.Count)];
		PeopleInfoObject people = new PeopleInfoObject();
		people.gender = UnityEngine.Random.Range(1, 3);
		people.firstName = dbManager.createFirstName(people.gender);
		people.lastName = dbManager.createLastName();
		people.avatar = dbManager.GetComponent<PeopleAtlasManager>().createRandomAvatar(people.gender);

		// create random SLGpeople
		eventIssuer = slgPeopleManager.instantiateSLGPeople(people, -500f, friend.country).slgPeople;

		startEvent(randomEventType, eventIssuer, friend);
	}

    int selectEventType()
    {
        // The array positions follow the event type values offset by one: position 0 holds
        // beeAttack's weight, and the +1 on return turns the chosen position back into a type
        // value. The zero entries keep the positions aligned for types that are not drawn at
        // random.
        int[] weights = new int[13] {
            dbManager.tribalEventSettings[(int)DatabaseManager.TribalEventType.beeAttack].weight,
            dbManager.tribalEventSettings[(int)DatabaseManager.TribalEventType.lostDog].weight,
            dbManager.tribalEventSettings[(int)DatabaseManager.TribalEventType.lostCat].weight,
            dbManager.tribalEventSettings[(int)DatabaseManager.TribalEventType.stopThief].weight,
            0,  // no weight for october ...
            0,  // no weight for the 'fatGorillaAsh' quest
            0,  // no weight for the 'bigHandGrandma' quest
            0,  // no weight for the 'mommyWantCandy' quest
            dbManager.tribalEventSettings[(int)DatabaseManager.TribalEventType.askForWater].weight,
            0,  // no weight for the 'bigHandElephentCannotFly' quest
            0,  // no weight for the 'bigHandAvocado' quest
            dbManager.tribalEventSettings[(int)DatabaseManager.TribalEventType.wolfAttack].weight,
            dbManager.tribalEventSettings[(int)DatabaseManager.TribalEventType.hogAttack].weight,
        };
        return AIcontroller.selectFromWeights(weights) + 1;
    }

    void resetEventTimer()
    {
        // Example: a draw of 105 means the next event comes 105 seconds later.
        eventTimer = UnityEngine.Random.Range(eventTime - eventTimeVariant, eventTime + eventTimeVariant);
    }

    void startEvent(int eventType, SLGpeople target, FriendInfoObject friend)
    {
        // A type with no case starts nothing while currentEvent stays set, so the event clock
        // remains stopped until something calls completeEvent or giveUpEvent.
        switch ((DatabaseManager.TribalEventType)eventType) {
			case DatabaseManager.TribalEventType.beeAttack:
                AIbeeAttack.startEvent(this, target, friend);
                break;
            case DatabaseManager.TribalEventType.lostDog:
                AIlostDog.startEvent(this, target, friend);
                break;
            case DatabaseManager.TribalEventType.lostCat:
                AIlostCat.startEvent(this, target, friend);
                break;
            case DatabaseManager.TribalEventType.stopThief:
                AIstopThief.startEvent(this, target, friend);
                break;
            case DatabaseManager.TribalEventType.askForWater:
                AIaskForWater.startEvent(this, target, friend);
                break;
            case DatabaseManager.TribalEventType.wolfAttack:
                AIwolfAttack.startEvent(this, target, friend);
                break;
            case DatabaseManager.TribalEventType.hogAttack:
                AIhogAttack.startEvent(this, target, friend);
                break;
        }
    }

    /// <summary>
    /// Requires an active event, because it reads the current event's type and reward. The server
    /// call runs as a coroutine while the reward and mission progress are applied locally at once.
    /// </summary>
    public void completeEvent(int friendID)
    {
        StartCoroutine(dbManager.endTribalEvent(currentEvent.type, friendID));
        currentEvent.reward.addToTribe(tribalManager.tribe);
        dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyOrderExecutedHelpEvent, 1);
        currentEvent = null;
        // Clearing these restarts the event clock in Update; the issuer object itself is not
        // destroyed here.
        eventIssuer = null;

        resetEventTimer();
        SFXspeaker.play(gameObject, "randomevent_done", 0.5f);
    }

    /// <summary>
    /// Drops the event with no reward and schedules the next one.
    /// </summary>
    public void giveUpEvent()
    {
        currentEvent = null;
		eventIssuer = null;

        resetEventTimer();
    }

    public void pauseTribalEvent()
    {
        pauseEvent = true;
    }

    public void resumeTribalEvent()
    {
        pauseEvent = false;
    }

    void createGhostFire()
    {
        // Only runs when the mailbox holds defence reports. Each report's message is parsed as a
        // number and used to look up a PvP log.
        if (dbManager.mailbox.defenceReports.Count <= 0) return;

        Transform ghostfirePrefab = Resources.Load<Transform>("Tribe/Ghostfire");
        Transform bigGhostFirePrefab = Resources.Load<Transform>("Tribe/BigGhostfire");
        Transform[] dirts = new Transform[] {
            Resources.Load<Transform>("Tribe/Dirt01"),
            Resources.Load<Transform>("Tribe/Dirt02"),
            Resources.Load<Transform>("Tribe/Dirt03"),
            Resources.Load<Transform>("Tribe/Dirt04"),
            Resources.Load<Transform>("Tribe/Shit")
        };
        Transform[] vfires = new Transform[] {
            Resources.Load<Transform>("Tribe/VillageFire01"),
            Resources.Load<Transform>("Tribe/VillageFire02"),
            Resources.Load<Transform>("Tribe/VillageFire03")
        };
        
        // get info -> create VillageFireObject
        int i, j;
        float posX;
        for (i = 0; i < dbManager.mailbox.defenceReports.Count; i++) {
            // Convert.ToInt32 throws if a message is not numeric text.
            int pvpID = Convert.ToInt32(dbManager.mailbox.defenceReports[i].message);
            PvPlogSummaryInfoObject ps = dbManager.pvpLogs.Find(x => x.pvpID == pvpID);
            // Logs that are missing, or whose ghost fires were already consumed, are skipped.
            if (ps == null || ps.ghostfires.Count <= 0) continue;

            // first fire
            posX = ps.ghostfires[0];
            Transform tmpGf = (Instantiate(bigGhostFirePrefab, new Vector3(posX, tribalManager.ground, -3), Quaternion.identity) as Transform);
            SLGBigGhostFire bigGf = tmpGf.GetComponent<SLGBigGhostFire>();
            // The first position of each log gets a big ghost fire, styled as friend when the log
            // result is 1 and as enemy otherwise.
            bigGf.initialize(ps.result == 1 ? SLGBigGhostFire.GhostFireType.friend : SLGBigGhostFire.GhostFireType.enemy);
            if (ps.attackerImage.Contains("https://")) {
                bigGf.setImageSizeHaveFBImage(true);
                StartCoroutine(setBigGhostFireFriendFBImage(ps.attackerImage, bigGf));
            } else {
                bigGf.setImageSizeHaveFBImage(false);
                bigGf.setFBImage(Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + ps.dinoStaticID.ToString("000")));
            }
            bigGhostFires.Add(bigGf);

            // other fires
            for (j = 1; j < ps.ghostfires.Count; j++) {
                posX = ps.ghostfires[j];
                if (j == 0) continue;
                tmpGf = (Instantiate(ghostfirePrefab, new Vector3(posX, tribalManager.ground, -3), Quaternion.identity) as Transform);
                SLGghostfire gf = tmpGf.GetComponent<SLGghostfire>();
                gf.initialize();
                ghostfires.Add(gf);
            }

            // remove read pvplog
            ps.ghostfires.Clear();
        }
        // Small fires are only added after a big one, so getting past this line guarantees
        // bigGhostFires[0] exists below.
        if (ghostfires.Count + bigGhostFires.Count <= 0) return;
        ghostfires.Sort((x, y) => {
            return x.transform.position.x.CompareTo(y.transform.position.x);
        });

        // fix overlap problem for ghostfires
        float previousX = bigGhostFires[0].transform.position.x;
        int count = 0;
        for (i = 1; i < bigGhostFires.Count; i++) {
            SLGBigGhostFire gf = bigGhostFires[i];
            Transform t = gf.transform;
            if (Mathf.Abs(previousX - t.position.x) > 0.1f) {
                previousX = t.position.x;
                count = 0;
            } else {
                count++;
                t.position = new Vector3(previousX - count * 0.2f, t.position.y, t.position.z);
            }
            // Each big fire also moves a little further toward the camera (by 0.02 times its
            // index) so that overlapping sprites draw in a fixed order.
            t.position += new Vector3(0, 0, -0.02f * i);
        }

        // fork: create grounds
        float margin = HouseManager.getPositionX(dbManager.tribeInfo.houses.Count - 1.75f);
        // Takes the rightmost big fire as the far end of the strip of dirt.
        float lastGfPosX = bigGhostFires[0].transform.position.x;
        foreach (SLGBigGhostFire g in bigGhostFires)
            if (lastGfPosX < g.transform.position.x) lastGfPosX = g.transform.position.x;
        // Example: with margin -10 and a rightmost fire at -2, dirt is placed at -10, -6.6 and
        // -3.2, because the step is 3.4.
        for (posX = margin; posX < lastGfPosX; posX += 3.4f) {
            dirtsAndFires.Add((Instantiate(
                dirts[UnityEngine.Random.Range(0, dirts.Length)],
                new Vector3(posX, tribalManager.ground - 0.04f, -2.95f),
                Quaternion.identity
            ) as Transform).GetComponent<SLGfireAndDirt>());
        }

        // fork: create village fires
        for (i = 1; HouseManager.getPositionX(i) > lastGfPosX; i++) ; // find the first house behind the last gf
        for (; i < dbManager.tribeInfo.houses.Count - 1; i++) {
            House h = tribalManager.houseManager.getHouseByPositionID(i);
            // Empty house slots are skipped.
            if (h == null) continue;

            // get house message position range
            Bounds b;
            // These four house types keep their renderer on a building/pivot child, while the
            // others have it on the avatar itself.
            if (h.type == House.HQHouse || h.type == House.CoconutHouse || h.type == House.DomeHouse || h.type == House.NightHouse) {
                b = h.avatar.Find("building/pivot").GetComponent<Renderer>().bounds;
            } else {
                b = h.avatar.GetComponent<Renderer>().bounds;
            }

            // create village fire
            int l = UnityEngine.Random.Range(3, 6);
            Vector3 originalPosition;
            for (j = l; j > 0; j--) {
                originalPosition = new Vector3(
                    UnityEngine.Random.Range(b.min.x + 0.1f, b.max.x - 0.1f) + 1f,  // shift to middle
                    UnityEngine.Random.Range(b.min.y, b.max.y * 0.8f),
                    tribalManager.houseManager.houseLayer.position.z - 0.2f
                );
                dirtsAndFires.Add((Instantiate(
                    vfires[UnityEngine.Random.Range(0, vfires.Length)],
                    originalPosition,
                    Quaternion.identity
                ) as Transform).GetComponent<SLGfireAndDirt>());
            }
        }

        // Only reached when at least one fire was created, so the sky is reset just when there is
        // something to harvest.
        tribalManager.background.GetComponent<DayNight>().resetBloodySkyAnim();
    }

    IEnumerator setBigGhostFireFriendFBImage(string fbImgeURL, SLGBigGhostFire gf)
    {
        // Waits for the social hub download, whose callback assigns the fetched sprite straight to
        // the fire's image renderer.
        yield return StartCoroutine(dbManager.socialHub.getFBimage(fbImgeURL, (x) => gf.imageRenderer.sprite = x));
    }

    public void harvestAllGhostfire(float startPosX)
    {
        // The flag guard means a second call, whether from Update or another caller, starts
        // nothing.
        if (!harvestingGhostfire) {
            harvestingGhostfire = true;

            // sort all ghostfires by distance
            bigGhostFires.Sort((SLGBigGhostFire x, SLGBigGhostFire y) => {
                Vector3 v = x.transform.position;
                float xx = Mathf.Abs(v.x - startPosX);
                return xx.CompareTo(Mathf.Abs(y.transform.position.x - startPosX));
            });
            ghostfires.Sort((SLGghostfire x, SLGghostfire y) => {
                Vector3 v = x.transform.position;
                float xx = Mathf.Abs(v.x - startPosX);
                return xx.CompareTo(Mathf.Abs(y.transform.position.x - startPosX));
            });
            dirtsAndFires.Sort((SLGfireAndDirt x, SLGfireAndDirt y) => {
                Vector3 v = x.transform.position;
                float xx = Mathf.Abs(v.x - startPosX);
                return xx.CompareTo(Mathf.Abs(y.transform.position.x - startPosX));
            });

            // harvest
            StartCoroutine("harvestAllGhostfireAnim");
            // Example: 25 small ghost fires give 250 experience and 2 summon points, because 25 /
            // 10 is integer division before flooring.
            dbManager.tribeInfo.tribalExp += ghostfires.Count * 10;
            dbManager.tribeInfo.summonPoint += Mathf.FloorToInt((float)(ghostfires.Count / 10));
            StartCoroutine(dbManager.receiveGhostFires());
        }
    }

    IEnumerator harvestAllGhostfireAnim()
    {
        // Step i harvests the i-th item of each list at once, with 0.1 seconds between steps.
        // Example: counts of 2, 25 and 8 take 25 steps, about 2.5 seconds.
        tribalManager.background.GetComponent<DayNight>().startBloodySkyAnim();

        int max = bigGhostFires.Count;
        max = max > ghostfires.Count ? max : ghostfires.Count;
        max = max > dirtsAndFires.Count ? max : dirtsAndFires.Count;
        for (int i = 0; i < max; i++) {
            if (bigGhostFires.Count > i) bigGhostFires[i].harvest(gameObject);
            if (ghostfires.Count > i) ghostfires[i].harvest(gameObject);
            if (dirtsAndFires.Count > i) dirtsAndFires[i].harvest(gameObject);

            yield return new WaitForSeconds(0.1f);
        }

        // The lists are emptied only after every harvest call, so destroy does not touch these
        // objects afterwards.
        bigGhostFires.Clear();
        ghostfires.Clear();
        dirtsAndFires.Clear();
    }

    public void pauseHarvestGhostfireCountdown()
    {
        pauseHarvestCountdown = true;
    }

    public void resumeHarvestGhostfireCountdown()
    {
        pauseHarvestCountdown = false;
    }
}
