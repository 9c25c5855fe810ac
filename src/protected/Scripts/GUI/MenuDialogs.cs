/*
 * Drives the in-game menu dialogs as coroutine loops that each open one dialog, poll a set of
 * shared triggers once per frame, and close it when one fires. Callers enter through open, whose
 * first parameter picks the flow, and a flag blocks a second flow while one is running. Every flow
 * except account reset wraps its loop in startControlFlow and endControlFlow. These enable a
 * full-screen tap catcher, hide the navigation bars and dim the camera, then use the next and back
 * triggers to decide whether to open the dialog the flow queued with windowManager.Add, return to
 * the previous one, or clear the dialog stack. The triggers are public so code outside these loops
 * can set them; here only exit is set, from the tap catcher. The market and friend flows also run
 * server requests and update local tribe, friend and item data.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Each sub-dialog reference is a public field assigned on the component, and each is set up once
/// in initialize.
/// </summary>
public class MenuDialogs : MonoBehaviour, IDialogEntries {
	public MainMenuDialog                 mainMenuDialog;
	public OptionDialog                   optionDialog;
	public FriendDialog                   friendDialog;
	public MissionDialog                  missionDialog;
	public RankingDialog                  rankingDialog;
	public PeopleListDialog               peopleListDialog;
	public BackpackDialog                 backpackDialog;
	public DinoBookListDialog             dinoBookListDialog;
	public MarketDialog                   marketDialog;
	public DailyBonusDialog				  dailyBonusDialog;
	public AdvertisementDialog			  advertisementDialog;
	public ChatDialog					  chatDialog;
	public AccountResetDialog			  accountResetDialog;
	public SelectCountryDialog			  selectCountryDialog;

	/// <summary>
	/// Open casts the int passed as its first parameter to this enum, and each value maps to one
	/// flow there. The flows queue the same values with the "menuDialogs" key through
	/// windowManager.Add, so a later open can reach them.
	/// </summary>
	public enum MenuDialogEntry : int {
		main = 0,
		option,
		friend,
		mission,
		ranking,
		people,
		backpack,
		dinobooklist,
		market,
		dailyBonus,
		advertisement,
		chat,
	};

	private DatabaseManager				  dbManager;
	private WindowManager				  windowManager;
	private HouseManager				  houseManager;
	private CameraControl				  cameraCtrl;
	private AnimationManager			  animManager;

	/// <summary>
	/// startControlFlow sets this and endControlFlow clears it. While it is set, open returns at
	/// once, so only one of these flows runs at a time. accountResetDialogFlowControl does not
	/// touch it.
	/// </summary>
	private bool                          flowControlInAction;
	/// <summary>
	/// This full-screen collider turns taps outside the dialogs into exit. It is enabled only while
	/// a flow is running.
	/// </summary>
	public Collider2D                     collider2D { get; private set; }

	/// <summary>
	/// next, back and exit are shared by every flow and reset in startControlFlow. endControlFlow
	/// reads next and back to choose what opens afterwards.
	/// </summary>
	public CoroutineUtility.Trigger       next           = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       back           = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       exit           = new CoroutineUtility.Trigger();
	/// <summary>
	/// These are the main menu choices, reset at the start of menuDialogFlowControl. The market
	/// flow also resets and reuses shop to jump to the cash store.
	/// </summary>
	public CoroutineUtility.Trigger       backpack       = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       peopleList     = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       friend         = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       dinoList       = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       dailyBonus	 = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       options        = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       shop           = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       dinoBookList   = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       market         = new CoroutineUtility.Trigger();

	/// <summary>
	/// These are friend-page actions, reset when the friend flow starts.
	/// </summary>
	public CoroutineUtility.Trigger       practice       = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       delFriend      = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       addFriend      = new CoroutineUtility.Trigger();

	/// <summary>
	/// goToHouse and dinoInfo leave the people list and dino book flows for house dialogs.
	/// </summary>
	public CoroutineUtility.Trigger       goToHouse      = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       dinoInfo       = new CoroutineUtility.Trigger();
	
	/// <summary>
	/// This one leaves the advertisement flow for the portal that advertisementDialog names.
	/// </summary>
	public CoroutineUtility.Trigger       goToDesignatedDialog = new CoroutineUtility.Trigger();

	/// <summary>
	/// These are market actions that are handled without leaving the market loop.
	/// </summary>
	public CoroutineUtility.Trigger       exchangeDino         = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       refreshMarketItem    = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       buyMarketItem        = new CoroutineUtility.Trigger();

	/// <summary>
	/// Only accountResetDialogFlowControl uses these two.
	/// </summary>
	public CoroutineUtility.Trigger       selecCountry         = new CoroutineUtility.Trigger();
	public CoroutineUtility.Trigger       changeInfo           = new CoroutineUtility.Trigger();

	/// <summary>
	/// This must run before open, because the flows use the managers and collider fetched here. Two
	/// managers are found by GameObject name, so objects named "Managers" and "AnimationLayer" must
	/// exist in the scene.
	/// </summary>
	public void initialize() {
		dbManager        = DatabaseManager.getRuntime();
		windowManager    = WindowManager.getRuntime();
		houseManager     = GameObject.Find("Managers").GetComponent<HouseManager>();
		cameraCtrl       = CameraControl.getRuntime();
		animManager      = GameObject.Find("AnimationLayer").GetComponent<AnimationManager>();

		// The box collider is stretched to the screen and then disabled. The tap and press-end
		// handlers below set exit, which every loop checks, so touching outside a dialog closes
		// it.
		UIEventListener.setToFullScreen(GetComponent<BoxCollider2D>());
		collider2D = GetComponent<Collider2D>();
		collider2D.enabled = false;

		UIEventListener menuDialogsEventListener = GetComponent<UIEventListener>();
		menuDialogsEventListener.OnTapDelegateList += delegate { exit.turnOn(); };
		menuDialogsEventListener.OnPressEndDelegateList += delegate { exit.turnOn(); };

		// Each sub-dialog gets its own one-time setup. This includes the account reset and country
		// dialogs, which have no entry in open.
		mainMenuDialog.initialize();
		optionDialog.initialize();
		friendDialog.initialize();
		missionDialog.initialize();
		rankingDialog.initialize();
		peopleListDialog.initialize();
		backpackDialog.initialize();
		dinoBookListDialog.initialize();
		marketDialog.initialize();
		dailyBonusDialog.initialize();
		advertisementDialog.initialize();
		chatDialog.initialize();
		accountResetDialog.initialize();
		selectCountryDialog.initialize();
	}

	/// <summary>
	/// Nothing happens while a flow is running, or when param is null or empty. param[0] is unboxed
	/// to int and cast to MenuDialogEntry, and a value that matches no case starts nothing.
	/// </summary>
	public void open(params object[] param) {
		if (flowControlInAction) { return; }

		if (param != null && param.Length > 0) {
			switch ((MenuDialogEntry)((int)param[0])) {
				case MenuDialogEntry.main:          StartCoroutine(menuDialogFlowControl());          break;
				case MenuDialogEntry.option:        StartCoroutine(optionDialogFlowControl());        break;
				// If param[1] is present, it is a FriendDialog.FriendPages that picks the opening
				// page; without it, the list page is shown.
				case MenuDialogEntry.friend:
					FriendDialog.FriendPages defaultPage = FriendDialog.FriendPages.list;
					if (param.Length >= 2) { defaultPage = (FriendDialog.FriendPages)param[1]; }
					StartCoroutine(friendDialogFlowControl(defaultPage));                    
					break;
				case MenuDialogEntry.mission:       StartCoroutine(missionDialogFlowControl());       break;
				case MenuDialogEntry.ranking:       StartCoroutine(rankingDialogFlowControl());       break;
				case MenuDialogEntry.people:        StartCoroutine(peopleListDialogFlowControl());    break;
				case MenuDialogEntry.backpack:      StartCoroutine(backpackDialogFlowControl());      break;
				case MenuDialogEntry.dinobooklist:  StartCoroutine(dinoBookListDialogFlowContorl());  break;
				case MenuDialogEntry.market:        StartCoroutine(marketDialogFlowControl());        break;
				// dailyBonus needs a bool in param[1], which is passed on as getBonus. The main
				// menu queues this entry with false.
				case MenuDialogEntry.dailyBonus:    StartCoroutine(dailyBonusDialogFlowControl((bool)param[1]));    break;
				case MenuDialogEntry.advertisement: StartCoroutine(advertisementDialogFlowControl()); break;
				case MenuDialogEntry.chat:          StartCoroutine(chatDialogFlowControl());    	  break;
			}
		}
	}

	/// <summary>
	/// The triggers are reset before the flag and collider go up, so a press left over from an
	/// earlier flow cannot end this one on its first frame.
	/// </summary>
	private void startControlFlow() {
		next.reset();
		back.reset();
		exit.reset();
		
		flowControlInAction  = true;
		collider2D.enabled   = true;
		windowManager.naviBars.hide();
		// Each flow's dialog opens after this call, on top of the camera filter at -5. The account
		// reset flow uses -6 instead.
		cameraCtrl.showFilter(-5.0f);
	}

	/// <summary>
	/// This runs once, after a flow's dialog has closed. next is checked before back, so next wins
	/// if both are set.
	/// </summary>
	private void endControlFlow() {
		flowControlInAction  = false;
		collider2D.enabled   = false;
		cameraCtrl.hideFilter();
		windowManager.naviBars.show();
		if (next.isOn()) {
			// The flow queued its target with windowManager.Add just before it set next, and that
			// queued entry is what opens here.
			windowManager.openLastDialog();
		} else if (back.isOn()) {
			// back steps one entry down the dialog stack, while a plain exit falls through to
			// clearing the stack.
			windowManager.popLastDialog();
			windowManager.openLastDialog();
		} else {
			windowManager.clearStack();
		}
	}

	/// <summary>
	/// The checks run in a fixed order, so if two triggers are set in the same frame the earlier
	/// one wins, for example backpack over options. Every choice queues its target and sets next,
	/// so endControlFlow opens that target after the menu closes.
	/// </summary>
	IEnumerator menuDialogFlowControl() {
		backpack.reset();
		peopleList.reset();
		friend.reset();
		dinoList.reset();
		dailyBonus.reset();
		options.reset();
		shop.reset();
		dinoBookList.reset();

		startControlFlow();
		mainMenuDialog.open(windowManager.animationTrigger.isOn());
		
		while (true) {
			if (backpack.isOn()) {
				windowManager.Add("menuDialogs", MenuDialogEntry.backpack);
				next.turnOn();
				break;
			} else if (peopleList.isOn()) {
				windowManager.Add("menuDialogs", MenuDialogEntry.people);
				next.turnOn();
				break;
			} else if (friend.isOn()) {
				windowManager.Add("menuDialogs", MenuDialogEntry.friend);
				next.turnOn();
				break;
			} else if (dinoList.isOn()) {
				// The dino list belongs to another dialog group. It is queued in listing mode with
				// a new DinoFilter, an empty string and an empty id array.
				windowManager.Add("dinoDialogs", DinoDialogs.DinoDialogEntry.dinoList, DinoListDialog.DinoListDialogAction.listing, 
					                             new DinoFilter(), string.Empty, new int[] {});
				next.turnOn();
				break;
			} else if (dailyBonus.isOn()) {
				// When open later starts the daily bonus flow, this false becomes its getBonus.
				windowManager.Add("menuDialogs", MenuDialogEntry.dailyBonus, false);
				next.turnOn();
				break;
			} else if (options.isOn()) {
				windowManager.Add("menuDialogs", MenuDialogEntry.option);
				next.turnOn();
				break;
			} else if (shop.isOn()) {
				windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.shop);
				next.turnOn();
				break;
			} else if (dinoBookList.isOn()) {
				windowManager.Add("menuDialogs", MenuDialogEntry.dinobooklist);
				next.turnOn();
				break;
			} else if (market.isOn()) {
				windowManager.Add("menuDialogs", MenuDialogEntry.market);
				next.turnOn();
				break;
			} else if (back.isOn()) {
				// back is left set so that endControlFlow reads it. Every flow below repeats this
				// step.
				back.turnOn();
				break;
			} else if (exit.isOn()) {
				break;
			}
			yield return null;
		}
		
		mainMenuDialog.close();
		endControlFlow();
	}

	/// <summary>
	/// The option flow has the same shape as the mission, backpack and chat flows: only back or
	/// exit ends it.
	/// </summary>
	IEnumerator optionDialogFlowControl() {
		startControlFlow();
		optionDialog.open(windowManager.animationTrigger.isOn());
		
		while (true) {
			if (back.isOn()) {
				back.turnOn();
				break;
			} else if (exit.isOn()) {
				break;
			}
			yield return null;
		}
		optionDialog.close();
		endControlFlow();
	}

	/// <summary>
	/// Deleting and adding friends is handled inside the loop. Only a successful practice, back or
	/// exit leaves it.
	/// </summary>
	IEnumerator friendDialogFlowControl(FriendDialog.FriendPages defaultPage) {
		practice.reset();
		delFriend.reset();
		addFriend.reset();

		startControlFlow();
		friendDialog.open(windowManager.animationTrigger.isOn(), defaultPage);
		
		while (true) {
			if (practice.isOn()) {
				// The status value decides whether a practice match can start. Values 3 and 4 show
				// a notice and keep the loop running; any other value goes on to opponent
				// selection.
				int dinoCount = CombatModeSelectDialog.getDinoStatus(dbManager);
				if (dinoCount == 3) {
					// no dino to fight
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "noAvailableDino"), string.Empty));
				} else if (dinoCount == 4) {
					// can fight, but all to low healt to battle
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "pvp", "dinosAreLowHealth"), string.Empty));
				} else {
					SystemDialog.showConnectingSplash();
					// The selected friend's showId identifies the friendly PvP list to read. The
					// read is awaited while the connecting splash is shown.
					long pvpID = friendDialog.friendListPage.target.showId;
					yield return StartCoroutine(DBCreadFriendlyPvpListExt.readFriendlyPvpList(dbManager, pvpID));
					windowManager.pvpDialogs.lastOpponentCandidatesTime = -1;
					SystemDialog.hideConnectingSplash();
					windowManager.Add("pvpDialogs", PvPDialogs.PvPDialogEntry.selectOpponent, -1);
					next.turnOn();
					break;
				}
			} else if (delFriend.isOn()) {
				// A result of 1 from the yes/no dialog means confirm; any other answer leaves the
				// list unchanged.
				FriendInfoObject target = friendDialog.friendListPage.target;
				int result = -1;
				yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "friendList", "confirmDeleteFriend"), target.name),
					   delegate(int r) { result = r; }));
				if (result == 1) {
					// The delete request is started but not awaited. Mission progress, the local
					// friend list and the page are updated at once. gameFriendsNum is lowered only
					// for friends whose isFbFriend is false.
					StartCoroutine(DBCdeleteFriendExt.deleteFriend(dbManager, target.showId));
					dbManager.missionCenter.updateMissionProgress();
					dbManager.socialHub.myFriendList.Remove(target);
					if (!target.isFbFriend) {
						dbManager.socialHub.gameFriendsNum--;
					}
					friendDialog.friendListPage.updateInfo();
				}
			} else if (addFriend.isOn()) {
				// At or above gameFriendsUpperLimit, only a notice is shown. Otherwise the invite
				// request is started without being awaited, a confirmation is shown, and the
				// target is removed from both the recommendation list and the search results.
				if (dbManager.socialHub.gameFriendsNum >= dbManager.socialHub.gameFriendsUpperLimit) {
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "mail", "gotFriendLimit")));
				} else {
					FriendInfoObject target = friendDialog.friendRecommandPage.target;
					StartCoroutine(DBCaddFriendExt.addFriend(dbManager, target.showId));
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "friendList", "friendInvitationSend")));
					dbManager.socialHub.recommendList.Remove(target);
					dbManager.socialHub.searchResult.Remove(target);
				}
			} else if (back.isOn()) {
				back.turnOn();
				break;
			} else if (exit.isOn()) {
				break;
			}
			yield return null;
		}

		friendDialog.close();
		endControlFlow();
	}

	IEnumerator missionDialogFlowControl() {
		startControlFlow();
		missionDialog.open(windowManager.animationTrigger.isOn());
		
		while (true) {
			if (back.isOn()) {
				back.turnOn();
				break;
			} else if (exit.isOn()) {
				break;
			}
			yield return null;
		}
		
		missionDialog.close();
		endControlFlow();		
	}

	IEnumerator rankingDialogFlowControl() {
		// The ranking lists are fetched only when countryRankingList is empty, so later openings
		// reuse the data. The three reads run one after another under a single splash, before the
		// flow's own setup.
		if (dbManager.countryRankingList.Count == 0) {
			SystemDialog.showConnectingSplash();
			yield return StartCoroutine(DBCReadLeaderBoardExt.getRankingList(dbManager, 1));
			yield return StartCoroutine(DBCReadLeaderBoardExt.getRankingList(dbManager, 2));
			yield return StartCoroutine(DBCReadLeaderBoardExt.getRankingList(dbManager, 3));
			SystemDialog.hideConnectingSplash();
		}

		startControlFlow();
		rankingDialog.open(windowManager.animationTrigger.isOn());
		

		
		while (true) {
			if (back.isOn()) {
				back.turnOn();
				break;
			} else if (exit.isOn()) {
				break;
			}
			yield return null;
		}
		
		rankingDialog.close();
		endControlFlow();
	}

	IEnumerator peopleListDialogFlowControl() {
		goToHouse.reset();

		startControlFlow();
		peopleListDialog.open(windowManager.animationTrigger.isOn());

		while (true) {
			// activatedPeopleID is looked up in the house manager, and the returned House is
			// queued for the house dialogs.
			if (goToHouse.isOn()) {
				House targetHouse = houseManager.getHouseByPeople(peopleListDialog.activatedPeopleID);
				windowManager.Add("houseDialogs", targetHouse);
				next.turnOn();
				break;
			} else if (back.isOn()) {
				back.turnOn();
				break;
			} else if (exit.isOn()) {
				break;
			}
			yield return null;
		}

		peopleListDialog.close();
		endControlFlow();
	}

	IEnumerator backpackDialogFlowControl() {
		startControlFlow();
		backpackDialog.open(windowManager.animationTrigger.isOn());

		while (true) {
			if (back.isOn()) {
				back.turnOn();
				break;
			} else if (exit.isOn()) {
				break;
			}
			yield return null;
		}

		backpackDialog.close();
		endControlFlow();
	}

	/// <summary>
	/// dinoInfo queues the book's current dinoInfo for the house dialogs, then leaves with next.
	/// </summary>
	IEnumerator dinoBookListDialogFlowContorl() {
		dinoInfo.reset();

		startControlFlow();
		dinoBookListDialog.open(windowManager.animationTrigger.isOn());
		while (true) {
			if (dinoInfo.isOn()) {
				windowManager.Add("houseDialogs", dinoBookListDialog.dinoInfo);
				next.turnOn();
				break;
			} else if (back.isOn()) {
				back.turnOn();
				break;
			} else if (exit.isOn()) {
				break;
			}
			yield return null;
		}

		dinoBookListDialog.close();
		endControlFlow();
	}

	/// <summary>
	/// Only exit ends this flow, and the dialog is opened with getBonus rather than the animation
	/// flag. This loop never sets next or back, so endControlFlow clears the stack when both stay
	/// off.
	/// </summary>
	IEnumerator dailyBonusDialogFlowControl(bool getBonus) {
		startControlFlow();
		dailyBonusDialog.open(getBonus);
		while (true) {
			if (exit.isOn()) {
				break;
			}
			yield return null;
		}
		dailyBonusDialog.close();
		endControlFlow();		
	}

	/// <summary>
	/// advertisementPortal is passed straight to windowManager.Add as the target to open next.
	/// Unlike the other flows, exit is checked before back here.
	/// </summary>
	IEnumerator advertisementDialogFlowControl() {
		goToDesignatedDialog.reset();

		startControlFlow();
		advertisementDialog.open(windowManager.animationTrigger.isOn());
		while (true) {
			if (goToDesignatedDialog.isOn()) {
				windowManager.Add(advertisementDialog.advertisementPortal);
				next.turnOn();
				break;
			} else if (exit.isOn()) {
				break;
			} else if (back.isOn()) {
				back.turnOn();
				break;
			}
			yield return null;
		}
		advertisementDialog.close();
		endControlFlow();
	}

	/// <summary>
	/// This shows the announcement through EvreVioHandler's Instance.
	/// </summary>
	public void announcementShow(GameObject go) {
		EvreVioHandler.Instance.showAnnouncement();
	}

	/// <summary>
	/// The market triggers are reset, including shop, which the loop sets itself to send the player
	/// to the cash store. After shop.turnOn, the next frame reaches the shop branch, which queues
	/// cashStore and leaves with next.
	/// </summary>
	IEnumerator marketDialogFlowControl() {
		exchangeDino.reset();
		refreshMarketItem.reset();
		buyMarketItem.reset();
		shop.reset();

		startControlFlow();
		marketDialog.open(windowManager.animationTrigger.isOn());

		while (true) {
			// 1. convert piece to dino
			if (exchangeDino.isOn()) {
				TribalInfoObject tribalObject = dbManager.tribeInfo;
				int confirm = -1;
				// If the tribe is full and its limit has already reached dinoSpaceUpperLimit, only
				// a notice is shown. If it is full with enough soul gems, buying more space is
				// offered. If it is full without enough gems, going to the store is offered. The
				// conversion runs only when there is space left.
				if (tribalObject.dinos.Count >= tribalObject.dinoLimit && tribalObject.dinoLimit >= dbManager.dinoSpaceUpperLimit) {
					yield return
						StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "dinoSpaceFullWhenPurchaseGacha")));
				} else if(tribalObject.dinos.Count >= tribalObject.dinoLimit && tribalObject.soulGem >= dbManager.dinoSpaceCost) {
					yield return StartCoroutine(SystemDialog.yesNoDialog(
						string.Format(dbManager.localeString("dialogs", "confirmPurchaseDinoSpaceWhenPurchaseGacha"), dbManager.dinoSpaceCost, dbManager.dinoSpaceGrowthAmount),
							delegate (int x) { confirm = x; }));
					if (confirm == 1) {
						// After the awaited server call, the cost is subtracted and the limit
						// raised locally. For example, a cost of 50 and growth of 5 take a tribe
						// with 100 gems and limit 30 to 50 gems and limit 35. The piece is not
						// converted in this pass.
						SystemDialog.showConnectingSplash(0f);
						AnalyticsManager.gachaEvent("buyDinoSpace", "OK");
						yield return StartCoroutine(DBCaddDinoLimitExt.addDinoLimit(dbManager));
						SystemDialog.hideConnectingSplash();
						dbManager.tribeInfo.soulGem -= dbManager.dinoSpaceCost;
						dbManager.tribeInfo.dinoLimit += dbManager.dinoSpaceGrowthAmount;
						yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "shop", "buyDinoPackageSucceeded")));
						yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, dbManager.dinoSpaceCost));
					} else {
						AnalyticsManager.gachaEvent("buyDinoSpace", "NO");
					}
				} else if (tribalObject.dinos.Count >= tribalObject.dinoLimit) {
					int confirm2 = -1;
					yield return StartCoroutine(SystemDialog.yesNoDialog(dbManager.localeString("dialogs", "confirmGotoStoreWhenDinoSpaceFullWhilePurchaseGacha"), delegate(int x) { confirm2 = x; }));
					if (confirm2 == 1) {
						AnalyticsManager.gachaEvent("goShopWhenSpaceFull", "OK");
						shop.turnOn();
					} else {
						AnalyticsManager.gachaEvent("goShopWhenSpaceFull", "NO");
					}
				} else {
					SystemDialog.showConnectingSplash();
					// The piece's type minus 1000 is the dino index, so type 1007 converts to dino
					// 7. The piece amount is lowered by dinoPiecesToDinoRate before the awaited
					// create call, and a null result adds no dino.
					ItemInfoObject convertingPiece = marketDialog.dinoPieceReadyToExchange;
					int convertedDinoIndex = convertingPiece.type - 1000;
					convertingPiece.amount -= dbManager.dinoPiecesToDinoRate;
					DinoDynamicInfoObject newDino = null;
					yield return StartCoroutine(DBCconvertBlockDinoExt.createDinoByPieces(dbManager, convertedDinoIndex, delegate(DinoDynamicInfoObject x) { newDino = x; }));
					if (newDino != null) {
						tribalObject.dinos.Add(newDino);
					}

					// dinoBookList marks dinos that are already known. A repeat just refreshes the
					// market. A first-time dino plays the highlight reel, is marked as known, and
					// the market is shown again. A first-time dino with starLevel 5 or more also
					// posts a chat message.
					if (dbManager.dinoBookList[convertedDinoIndex]) {
						marketDialog.updateInfo();
						SystemDialog.hideConnectingSplash();
					} else {
						if (dbManager.dinoSettings[convertedDinoIndex].starLevel >= 5) { 
							dbManager.chatRoom.sendMessage(ChatTemplate.Type.IgotAdino, new string[] { convertedDinoIndex.ToString(), }); 
						}
						yield return StartCoroutine(animManager.gachaponAnim.dinoHighlightReel(convertedDinoIndex, cameraCtrl.transform.position));
						dbManager.dinoBookList[convertedDinoIndex] = true;
						marketDialog.show();
					}
				}
			// 2. refresh market items   
			} else if (refreshMarketItem.isOn()) {
				// A refresh costs one soul gem, and with none the player may go to the store via
				// shop. Otherwise the market is read again with true, one gem is taken locally,
				// and the store event is updated with a cost of 1.
				if (dbManager.tribeInfo.soulGem < 1) {
					int confirm = -1;
					yield return
						StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughSoulGem"), 1, dbManager.tribeInfo.soulGem),
                               delegate(int x) { confirm = x; }));
					if (confirm == 1) {
						shop.turnOn();
					}
				} else {
					yield return StartCoroutine(DBCreadBlackMarketExt.readMarketData(dbManager, true));
					dbManager.tribeInfo.soulGem--;
					marketDialog.marketPage.updateInfo();
					yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, 1));
				}
			// 3. buy items
			} else if (buyMarketItem.isOn()) {
				// resourceType picks which tribe value the price is compared against: 1 coin, 2
				// soul gems, 3 summon points, 4 friendly points. Each shortfall branch shows a
				// dialog and then continues, which returns to the top of the loop without buying.
				MarketItemInfoObject marketItemToPurchase = marketDialog.marketItemToPurchase;
				int resourceType = marketItemToPurchase.resourceType;
				int resourceAmount = marketItemToPurchase.resourceAmount;
				int confirm = -1;
				if (resourceType == 1 && resourceAmount > dbManager.tribeInfo.coin 
				    && dbManager.getSoulgemCost(resourceAmount) > dbManager.tribeInfo.soulGem) {
					 yield return
						StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughCoinNorSoulgem"),
						dbManager.getSoulgemCost(resourceAmount), dbManager.tribeInfo.soulGem), delegate(int x) { confirm = x; }));
					if (confirm == 1) {
						shop.turnOn();
					}
					continue;
				} else if (resourceType == 1 && resourceAmount > dbManager.tribeInfo.coin) {
					yield return StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "market", "confirmPurchaseWithSoulgem"),
						dbManager.getSoulgemCost(resourceAmount)), delegate(int x) { confirm = x; }));
					if (confirm == 1) {
						resourceType = 2;
						resourceAmount = dbManager.getSoulgemCost(resourceAmount);
					} else {
	 					continue;
					}
				} else if (resourceType == 2 && resourceAmount > dbManager.tribeInfo.soulGem) {
					yield return 
						StartCoroutine(SystemDialog.yesNoDialog(string.Format(dbManager.localeString("dialogs", "notEnoughSoulGem"), resourceAmount, dbManager.tribeInfo.soulGem),
                               delegate(int x) { confirm = x; }));
					if (confirm == 1) {
						shop.turnOn();
					}
					continue;
				} else if (resourceType == 3 && resourceAmount > dbManager.tribeInfo.summonPoint) {
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "notEnoughSP")));
					continue;
				} else if (resourceType == 4 && resourceAmount > dbManager.tribeInfo.friendlyPoint) {
					yield return StartCoroutine(SystemDialog.confirmDialog(dbManager.localeString("dialogs", "notEnoughFP")));
					continue;
				}

				// The purchase request is started without waiting for it. The item is added to the
				// tribe, an item of the payment type with the negated amount is added too, and the
				// entry is marked bought. Soul gem payments, including converted coin prices, also
				// update store events.
				StartCoroutine(DBCbuyBlackMarketItemExt.purchaseMarketItem(dbManager, marketItemToPurchase.item.type, resourceType));
				marketItemToPurchase.item.addToTribe(dbManager.tribeInfo);
				new ItemInfoObject(resourceType, resourceAmount * -1).addToTribe(dbManager.tribeInfo);
				marketItemToPurchase.bought = true;
				marketDialog.marketPage.updateInfo();
				dbManager.missionCenter.updateMissionProgress(MissionCenter.MissionGroup.dailyBuyItemAtBlackMarket, 1);

				if (resourceType == 2) {
					yield return StartCoroutine(dbManager.shop.updateStoreEventWithUI(false, resourceAmount));
				}
	
			} else if (shop.isOn()) {
				windowManager.Add("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
				next.turnOn();
				break;
			} else if (back.isOn()) {
				back.turnOn();
				break;
			} else if (exit.isOn()) {
				break;
			}
			yield return null;
		}

		marketDialog.close();
		endControlFlow();
	}

	/// <summary>
	/// This flow is public and is not reached through open, so it sets no flag, collider or
	/// navigation bars. It raises the camera filter to -6 for its own dialog and puts it back to -5
	/// on the way out. Picking a country waits until the country dialog finishes. changeInfo and
	/// exit both end the loop, and either way the name and country are saved, server first and then
	/// locally, whenever they differ from dbManager's values.
	/// </summary>
	public IEnumerator accountResetDialogFlowControl(string defaultText, string defaulCountryName) {
		selecCountry.reset();
		changeInfo.reset();		
		cameraCtrl.showFilter(-6.0f);
		accountResetDialog.open(defaultText, defaulCountryName, windowManager.animationTrigger.isOn());
		while (true) {
			if (selecCountry.isOn()) { 
				yield return StartCoroutine(selectCountryDialog.open()); 
			}
			else if (changeInfo.isOn()) { break; }
			else if (exit.isOn()) { break; }
			yield return null;
		}	
		if (accountResetDialog.content != dbManager.username || accountResetDialog.countryName != dbManager.countryName) {
			SystemDialog.showConnectingSplash();
			yield return StartCoroutine(DBCupdateNameExt.updateName(dbManager, accountResetDialog.content, accountResetDialog.countryName));
			SystemDialog.hideConnectingSplash();
			dbManager.username = accountResetDialog.content;
			dbManager.countryName = accountResetDialog.countryName;
			dbManager.updateMemberData();
		}
		accountResetDialog.close();
		cameraCtrl.showFilter(-5.0f);
	}

	IEnumerator chatDialogFlowControl() {
		startControlFlow();
		chatDialog.open(windowManager.animationTrigger.isOn());
		
		while (true) {
			if (back.isOn()) {
				back.turnOn();
				break;
			} else if (exit.isOn()) {
				break;
			}
			yield return null;
		}
		chatDialog.close();
		endControlFlow();
	}
}
