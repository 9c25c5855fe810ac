/*
 * Runs the title screen. Awake creates or reuses the persistent Database and SFXspeaker objects,
 * so dbm exists before anything else uses it. Start runs a coroutine that sets up the camera,
 * music and full-screen tap area, and repeats the server version check until it passes before
 * showing the tap prompt. A tap starts social login, and its finish event asks for a push token;
 * the token event runs checkEvreVioId, which either logs in at once or shows the country panel,
 * where a choice registers and then logs in. login() loads account data from DatabaseManager in a
 * fixed order, moving the progress bar, then loads the Loading scene.
 */
using UnityEngine;
using System.Collections;

public class TitlePage : MonoBehaviour {

	private DatabaseManager dbm;
	public Transform titleBG;
	public UIIcon startClick;
	public TapLabel tapLabel;
	public LoadingProgressBar loadingProgressBar;
	public UILabel versionLabel;
	public SelectCountryPanel countryPanel;

	//register
	private int selectCountry;
	/// <summary>
	/// Filled by the checkEvreVioId or getRecommandCountry callbacks and handed to the country
	/// panel together with recommand.
	/// </summary>
	private ItemInfoObject[] itemInfos;
	/// <summary>
	/// Country value from the server check: in checkEvreVioId, -1 means log in at once, 0 leaves
	/// the panel hidden, and any other value is shown as the recommendation.
	/// </summary>
	private int recommand;
	/// <summary>
	/// True only when the chosen country equals recommand; it is sent with the registration
	/// request.
	/// </summary>
	private bool hasGift;
	
	//FB
	private bool isGetFBFriendFinish;

	/// <summary>
	/// Awake runs before Start, which is why initDatabase here can supply dbm to the start
	/// coroutine and to every later handler.
	/// </summary>
	void Awake() {
		Application.targetFrameRate = 30;
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		
		Partytrack.start(0, "YOUR_PARTYTRACK_APP_KEY");
		initDatabase();
		initSFXspeaker();
		versionLabel.text = GlobalSettings.version + GlobalSettings.serverHint;
		loadingProgressBar.hide();
	}

	void Start() {
		StartCoroutine(start());
	}
	
	IEnumerator start(){
		// Camera, background scale, music and tap listeners are all ready before the panel, logo
		// and version check are set up.
		yield return StartCoroutine(initCamera());
		
		countryPanel.initialize();
		// The panel waits at y = 100 and moves to the origin only when a recommendation is shown.
		countryPanel.transform.localPosition = new Vector3(0,100,0);

		countryPanel.finishSelectEvent+= onSelectCountryFinish;
		
		// Looks up a title sprite for dbm.locale under Resources; if there is none for that
		// locale, LogoBG keeps the sprite it already has.
		Sprite LogoBG = Resources.Load<Sprite>("TitlePage/Textures/Language/" + dbm.locale + "/titlepage");
		if(LogoBG!=null){
			titleBG.Find ("LogoBG").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("TitlePage/Textures/Language/" + dbm.locale + "/titlepage");
		}
		
		// These subscriptions are removed again in OnDestroy, so the handlers stop once this page
		// is destroyed.
		EvreVioHandler.Instance.activateInstall();
		EvreVioHandler.Instance.loginFinishEvent += onLoginSocialFinish;
		EvreVioHandler.Instance.GetPushTokenFinishEvent += onGetPushTokenFinish;
		// Started without waiting, so start() ends here while the version check keeps running on
		// its own.
		StartCoroutine(versionCheck());
	}

	void OnDestroy() {
		countryPanel.finishSelectEvent-= onSelectCountryFinish;
		EvreVioHandler.Instance.loginFinishEvent -= onLoginSocialFinish;
		EvreVioHandler.Instance.GetPushTokenFinishEvent -= onGetPushTokenFinish;
	}
	
	IEnumerator quickLogin(){
		
		if ( dbm.id == -1){
			loadingProgressBar.text = "quick register ...";
			// The integer overload of Random.Range excludes its maximum, so gender is 1 or 2.
			int gender = Random.Range (1, 3);
			dbm.username = dbm.getName (gender, dbm.createFirstName (gender), dbm.createLastName ());
			yield return StartCoroutine(dbm.quickLogin(selectCountry, hasGift));
			countryPanel.fadeoutAnimation();
		}
		yield return StartCoroutine(login());
	}

	IEnumerator login(){

		loadingProgressBar.setProgress(0, 0.1f);
		loadingProgressBar.text = "login ...";

		//login
		yield return StartCoroutine(dbm.login());
		dbm.updateResetTime();
		
		yield return null;
		
		loadingProgressBar.setProgress(0.15f, 0.25f);
		loadingProgressBar.text = "checking update ...";
		
		//static data
		yield return StartCoroutine(dbm.readStaticData());
		
		yield return null;
		
		// Each read is awaited with yield return StartCoroutine, so each request finishes before
		// the next one begins.
		loadingProgressBar.setProgress(0.3f, 0.85f);
		loadingProgressBar.text = "download tribal data ...";

		//read tribal object
		yield return StartCoroutine(dbm.readTribal());
		yield return StartCoroutine(dbm.readDinoList());
		yield return StartCoroutine(dbm.readDinoBook());

		yield return StartCoroutine(dbm.readPvpLogList());
		yield return StartCoroutine(dbm.readFriendList());
		
		yield return StartCoroutine(dbm.mailbox.fetchMail());

		yield return StartCoroutine(dbm.readAdvertisement());
		
		yield return StartCoroutine(dbm.readStoreEventProgress());

		//FB
		yield return StartCoroutine(dbm.readFBShareInfo());

		yield return null;
		
		loadingProgressBar.setProgress(0.9f, 0.95f);
		// This waits only when dbm.updateFBFriend is set and the player uses Facebook; otherwise
		// it ends at once.
		yield return StartCoroutine(checkFBFriend());
		
		loadingProgressBar.text = string.Empty;
		loadingProgressBar.setProgress(1f, 1f);
		// Keeps the screen awake from here on, replacing the SystemSetting value set in Awake.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// loadName is a static field, so its value is still there after the scene change.
		LoadingScreen.loadName = "SLG"; Application.LoadLevel("Loading");
	}
	
	IEnumerator checkEvreVioId () {
		loadingProgressBar.text = "Check account...";
		yield return StartCoroutine(dbm.checkEvreVioId(EvreVioHandler.Instance.socialID, (int c)=>{recommand = c;}, (ItemInfoObject[] i)=>{itemInfos = i;}));
		
		// -1 means the social ID already has an account, so loading starts without the country
		// panel.
		if (recommand == -1){
			//turn on login
			yield return StartCoroutine(login());
		} else if (recommand != 0){
			// The panel gets the recommendation and item list and is moved into view; its finish
			// event then calls onSelectCountryFinish.
			countryPanel.setRecomand(recommand, itemInfos);
			countryPanel.transform.localPosition = Vector3.zero;
		}
	}
	
	IEnumerator checkCountryInfo () {
		loadingProgressBar.text = "Check country...";
		yield return StartCoroutine(dbm.getRecommandCountry((int c)=>{recommand = c;}, (ItemInfoObject[] i)=>{itemInfos = i;}));
		// This check has no -1 case: any nonzero value shows the panel.
		if (recommand != 0){
			countryPanel.setRecomand(recommand, itemInfos);
			countryPanel.transform.localPosition = Vector3.zero;
		}
	}
	
	IEnumerator evreVioRegister () {
		loadingProgressBar.text = "register...";
		// The social ID is stored on dbm before the registration request is sent.
		dbm.socialId = EvreVioHandler.Instance.socialID;
		yield return StartCoroutine(dbm.evreVioRegister(EvreVioHandler.Instance.socialID, selectCountry, hasGift));
		countryPanel.fadeoutAnimation();
		yield return StartCoroutine(login());
	}
	
	IEnumerator checkFBFriend() {

		//getFBfriend
		bool isFacebook = (EvreVioHandler.Instance.isFacebook || dbm.socialHub.userFBInfo != null);
		if(dbm.updateFBFriend && isFacebook) {
			
			isGetFBFriendFinish = false;
			// Starts a chain: getFBFriendFinish asks for the user profile, and getFBProfileFinish
			// sets isGetFBFriendFinish.
			EvreVioHandler.Instance.GetFBFriendEvent += getFBFriendFinish;
			EvreVioHandler.Instance.getFBFriendList(1);
			
			// Checks once per frame, so login() does not go on until the friend list and the
			// profile have both arrived.
			while( !isGetFBFriendFinish ) {yield return null;}
			
			// Cleared so that the next login skips the Facebook refresh.
			dbm.updateFBFriend = false;
			dbm.updateMemberData();
			
			yield return null;
		}
	}

	IEnumerator initCamera() {
		float clip = Camera.main.farClipPlane;
		// The original far clip value is put back after CameraControl is initialized, so for that
		// frame only objects within 0.3 units are drawn.
		Camera.main.farClipPlane = 0.3f;
		yield return null;
		CameraControl cameraCtrl = CameraControl.getRuntime();
		cameraCtrl.initialize();
		
		float h = Camera.main.orthographicSize;
		// Maps orthographic size 3.2 to 3.84 onto scale 0.86 to 1; for example, a size of 3.52
		// gives r = 0.5 and a scale of 0.93. Sizes outside that range give values beyond these
		// ends, because nothing clamps them.
		float r = (h - 3.2f) / (3.84f - 3.2f); //0~1
		float h2 = 0.86f + (1f - 0.86f) * r;
		titleBG.localScale = Vector3.one * h2;
		
		Camera.main.farClipPlane = clip;
		BGMspeaker bgm = cameraCtrl.GetComponent<BGMspeaker>();
		bgm.initialize();
		bgm.play(new string[]{"bg_main_v1.0"}, BGMspeaker.BGMplayMode.repeatOne);
		
		BoxCollider2D bc = startClick.GetComponent<BoxCollider2D >();
		UIEventListener uie = startClick.GetComponent<UIEventListener>();
		// The collider fills the screen, so a tap or the end of a press anywhere calls onStart.
		UIEventListener.setToFullScreen(bc);
		uie.OnTapDelegateList += this.onStart;
		uie.OnPressEndDelegateList += this.onStart;
	}
	
	IEnumerator versionCheck(){

		tapLabel.hide();
		startClick.hide();
		
		// The server address is set to the proxy before the version request.
		GlobalSettings.server = GlobalSettings.proxy;
		bool versionResult = false;
		string updateLink = string.Empty;
		// Loops until the server accepts the version; a rejection with no update link retries at
		// once.
		while(!versionResult) {
			SystemDialog.showConnectingSplash(0.1f);
			yield return StartCoroutine(dbm.versionCheck(GlobalSettings.version, (bool b) => {versionResult = b;}, (string c) => { updateLink = c;}));
			SystemDialog.hideConnectingSplash();
			
			if( !versionResult ) {
				if(updateLink != string.Empty)
				{
					// Waits for the player to confirm the dialog, then opens the update link and
					// checks again.
					yield return dbm.StartCoroutine(SystemDialog.confirmDialog(dbm.localeString("dialogs", "versioncheck"), string.Empty));
					Application.OpenURL(updateLink);
				}
			}
			else {
				tapLabel.show();
				startClick.show();
			}
		}
	}
	
	public void onStart(GameObject go){
		// If the player is already logged in, this skips straight to the handler the login event
		// would call.
		if ( !EvreVioHandler.Instance.isLogin () ){
			EvreVioHandler.Instance.login ();
		} else {
			onLoginSocialFinish ();
		}
	}
	
	public void onLoginSocialFinish(){
		Debug.Log("TitlePage.onLoginSocialFinish");
		tapLabel.hide ();
		startClick.hide ();
		loadingProgressBar.show ();
		// The push-token event that follows, onGetPushTokenFinish, continues the login flow.
		EvreVioHandler.Instance.setPushToken ();
	}

	public void onGetPushTokenFinish(string token){
		
		Debug.LogFormat("onGetPushTokenFinish:{0}",token);
		
		bool isOpenLogin = true; 
		if( isOpenLogin ){
			StartCoroutine (checkEvreVioId ());
		} else if (dbm.id == -1) {
			StartCoroutine (checkCountryInfo ());
		} else {
			StartCoroutine (login ());
		}
	}
	
	public void onSelectCountryFinish(int select){
		selectCountry = select;
		// The gift applies only when the player picks the recommended country.
		hasGift = (select == recommand) ? true : false;
		
		StartCoroutine (evreVioRegister ());
	}
	
	/// <summary>
	/// Each handler removes itself after it runs, so a later event does not call it again.
	/// </summary>
	public void getFBFriendFinish(System.Collections.Generic.List<FBInfoObject> fbInfoList) {
		dbm.socialHub.setFBFriend(fbInfoList);
		EvreVioHandler.Instance.GetFBFriendEvent -= getFBFriendFinish;
		
		EvreVioHandler.Instance.GetFBUserProfileEvent += getFBProfileFinish;
		EvreVioHandler.Instance.getFBUserProfile();
	}
	
	public void getFBProfileFinish(FBInfoObject fbInfo) {
		dbm.socialHub.setUserFBInfo(fbInfo);
		EvreVioHandler.Instance.GetFBUserProfileEvent -= getFBProfileFinish;
		
		// Both arguments are evaluated before cleanFBInfo runs on the next line.
		StartCoroutine(dbm.seandFBInfo(dbm.socialHub.userFBInfo, dbm.socialHub.fbInvitedFriendList));
		dbm.socialHub.cleanFBInfo();
		
		// Lets the waiting loop in checkFBFriend go on.
		isGetFBFriendFinish = true;
	}

	private void initDatabase(){
		// The Database object lives across scenes; its components are added only when it is first
		// created, but dbm.initialize runs on each visit to this page.
		GameObject database = GameObject.Find("Database");
		if(database == null){
			database = new GameObject();
			database.name = "Database";
			database.AddComponent<DatabaseManager>();
			database.AddComponent<PeopleAtlasManager>().initialize();
			database.AddComponent<NPCatlasManager>().initialize();
			database.AddComponent<SystemDialog>().initialize();
			DontDestroyOnLoad(database);
		}
		dbm = database.GetComponent<DatabaseManager>();
		dbm.initialize();
	}

	private void initSFXspeaker(){
		GameObject go = GameObject.Find("SFXspeaker");
		if (go == null) {
				go = new GameObject ();
				go.name = "SFXspeaker";
				go.AddComponent<SFXspeaker>();
				DontDestroyOnLoad (go);
		}
		// Initialized each time the title page loads, even when the object already exists.
		go.GetComponent<SFXspeaker> ().initialize ();
	}

}
