/*
 * Shows the tribe's dinos in a sortable scroll list that works in three modes: pick one, pick up
 * to five, or a plain listing with an options panel. DinoFilter decides which dinos are eligible:
 * any id in tabuIDs is rejected, and every added filter must pass. Sorting reorders the list taken
 * from tribe.dinos at initialize, and updateInfo then asks the scroll adder and the options panel
 * to redraw. Picks are kept in selectedDino, which DinoListDisplay cells read directly. The OK,
 * back and cancel buttons set result and fire a DinoDialogs trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class DinoFilter {
	private List<DinoFilterType> filters = new List<DinoFilterType>();
	/// <summary>
	/// Instance ids that test rejects whatever the filters say.
	/// </summary>
	public List<int> tabuIDs = new List<int>();

	public DinoFilter(params DinoFilterType[] filters) {
		add(filters);
	}

	public void add(params DinoFilterType[] filters) {
		this.filters.AddRange(filters);
	}

	/// <summary>
	/// Returns false at the first failing filter. With no filters and an id outside tabuIDs it
	/// returns true, and filter types with no case below pass.
	/// </summary>
	public bool test(DinoDynamicInfoObject dio) {
		if (tabuIDs.FindIndex(x => x == dio.id) != -1) return false;

		bool result = true;
		foreach (DinoFilterType filter in filters) {
			switch (filter) {
				case DinoFilterType.inZoo:
				// inZoo needs a dinoZooID of 0 or more, and notInZoo needs a negative one.
				if (dio.dinoZooID < 0) result = false;
				break;
				
				case DinoFilterType.notInZoo:
				if (dio.dinoZooID >= 0) result = false;
				break;
				
				case DinoFilterType.fullHP:
				// fullHP rejects any dino whose Dino.getHP value is below 1.
				if (Dino.getHP(dio) < 1f) result = false;
				break;
				
				case DinoFilterType.notLocked:
				if (dio.isLocked) result = false;
				break;
			}
			if (!result) break;
		}
		return result;
	}
}

public class DinoListDialog : UIDialog {
	public enum DinoListDialogAction : int {
		select1, select5, listing
	}

	private DatabaseManager dbManager;
	private TribalManager tribalManager;

	public DinoDialogs dinoDialogs;
	private DinoListOptPanel dinoListOptPanel;
	private DinoListScrollAdder dinoListScrollAdder;

	public UIButton[] sortingOptionBtns;
	private UIButton okBtn;

	private UILabel selectedCount;

	public DinoListDialogAction action;
	// 0: cancel, 1: ok, 2: sliding back
	public int result = -1;

	public DinoFilter dinoFilter;

	/// <summary>
	/// Index of the active sort. It matches button i and btnNames[i] and is read by DinoListDisplay
	/// to choose the cell label.
	/// </summary>
	public int sortingOption;

	private List<DinoDynamicInfoObject> dinoList;
	public List<int> selectedDino = new List<int>();
	private int maxSelection;

	public DinoDynamicInfoObject dinoInfo;
	
	// 0: 종류 순 1: 레벨 순 2: 디노별 최대레벨(성급) 3: ID순 4: 체력 순 5: 공격력 순
	private string[] btnNames = new string[] { "No", "level", "startLevel", "getTime", "HP", "ATK" };
	
	public void initialize (TribalManager tribalManager) {
		dbManager = DatabaseManager.getRuntime();
		this.tribalManager = tribalManager;
		dinoDialogs = transform.parent.GetComponent<DinoDialogs>();

		dinoListOptPanel = transform.Find("DinoOptPanel").GetComponent<DinoListOptPanel>();
		dinoListOptPanel.initialize(this);
		dinoListScrollAdder = transform.Find("ScrollField").GetComponent<DinoListScrollAdder>();
		dinoListScrollAdder.initializingAdder(this, tribalManager);
		// The sorts below reorder whatever list tribe.dinos returned here.
		dinoList = tribalManager.tribe.dinos;

		okBtn = transform.Find("OKButton").GetComponent<UIButton>();
		selectedCount = okBtn.transform.Find("Count").GetComponent<UILabel>();

		transform.Find("Title").GetComponent<TextMeshEx>()
			.setText(dbManager.localeString("dialogs", "mainMenu", "dinoList"));
		okBtn.transform.Find("Label").GetComponent<TextMeshEx>()
			.setText(dbManager.localeString("dialogs", "confirm"));

		UIEventListener eventListener = transform.Find("ButtonCancel")
			.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += this.exit;
		eventListener.OnPressEndDelegateList += this.exit;

		eventListener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += this.back;
		eventListener.OnPressEndDelegateList += this.back;

		eventListener = okBtn.GetComponent<UIEventListener>();
		eventListener.OnTapDelegateList += this.ok;
		eventListener.OnPressEndDelegateList += this.ok;

		// Button i takes its label key from btnNames[i], so there may be at most six buttons, in
		// sort-option order.
		for (int i = 0; i < sortingOptionBtns.Length; i += 1) {
			sortingOptionBtns[i].transform.Find("Label").GetComponent<TextMeshEx>()
				.setText(dbManager.localeString("dialogs", "dinoList", btnNames[i]));

			eventListener = sortingOptionBtns[i].GetComponent<UIEventListener>();
			eventListener.OnTapDelegateList += this.sortingOptionBtnPressed;
			eventListener.OnPressEndDelegateList += this.sortingOptionBtnPressed;
		}

		// Applies sort option 0 once at startup, before the dialog is hidden.
		sortingOptionBtnPressed(sortingOptionBtns[0].gameObject);

		hide();
	}

	public void updateInfo() {
		dinoListScrollAdder.updateInfo();
		dinoListOptPanel.updateInfo();
	}

	/// <summary>
	/// Resets result to -1 and replaces the selection with the caller's ids. maxSelection is 1 for
	/// select1 and listing and 5 for select5, and show then re-applies the current sort.
	/// </summary>
	public void open(bool animated, DinoListDialogAction action, DinoFilter dinoFilter, string desc, int[] selectedDinoIDs) {
		this.action = action;
		this.dinoFilter = dinoFilter;
		result = -1;

		dinoInfo = null;
		selectedDino.Clear();
		selectedDino.AddRange(selectedDinoIDs);

		okBtn.transform.Find("Desc").GetComponent<TextMeshEx>().setText(desc);
		
		switch (action) {
			case DinoListDialogAction.select1:
			case DinoListDialogAction.listing:
			maxSelection = 1;
			break;

			case DinoListDialogAction.select5:
			maxSelection = 5;
			break;
		}
		
		show();

		if (animated) {
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}

	/// <summary>
	/// Runs every frame once initialize has set dbManager. In select1, OK stays disabled with a
	/// grey label until one dino is picked. In select5, OK stays enabled even with nothing picked.
	/// In listing mode this method changes nothing.
	/// </summary>
	private void Update() {
		if (dbManager == null) return;

		if (action == DinoListDialogAction.select1) {
			selectedCount.text = selectedDino.Count.ToString("0") + "/" + maxSelection.ToString();

			if (selectedDino.Count <= 0) {
				okBtn.enabled = false;
				okBtn.transform.Find("Label").GetComponent<TextMesh>().color
					= new Color(0.5f, 0.5f, 0.5f);
			}
			else {
				okBtn.enabled = true;
				okBtn.transform.Find("Label").GetComponent<TextMesh>().color
					= new Color(1f, 1f, 1f);
			}
		}
		else if (action == DinoListDialogAction.select5) {
			selectedCount.text = selectedDino.Count.ToString("0") + "/" + maxSelection.ToString();
			okBtn.enabled = true;
			okBtn.transform.Find("Label").GetComponent<TextMesh>().color
					= new Color(1f, 1f, 1f);
		}
	}

	public void close() {
		hide();
	}

	/// <summary>
	/// The OK button appears outside listing mode, and the options panel appears only in listing
	/// mode.
	/// </summary>
	public override void show() {
		if (action != DinoListDialogAction.listing) {
			okBtn.show();
		}
		sortingOptionBtnPressed(sortingOption);
		updateInfo();

		if (action == DinoListDialogAction.listing) {
			dinoListOptPanel.show();
		}
		else {
			dinoListOptPanel.hide();
		}
		base.show();
	}

	public override void hide() {
		okBtn.hide();
		dinoListOptPanel.hide();
		base.hide();
	}

	public void sortingOptionBtnPressed(GameObject go) {
		int id = go.GetComponent<UIButton>().id;
		sortingOptionBtnPressed(id);
	}

	/// <summary>
	/// The current option's button is disabled and tinted green to mark it, and the others are
	/// re-enabled. Options outside 0 to 5 leave the order unchanged.
	/// </summary>
	public void sortingOptionBtnPressed(int option) {
		sortingOption = option;

		for (int i = 0; i < sortingOptionBtns.Length; i += 1) {
			if (i == sortingOption) {
				disableLabeledButton(sortingOptionBtns[i]);
			}
			else {
				enableLabeledButton(sortingOptionBtns[i]);
			}
		}

		switch (sortingOption) {
			case 0: dinoList.Sort(sortByStaticID); break;
			case 1: dinoList.Sort(sortByLevel); break;
			case 2: dinoList.Sort(sortByStarLevel); break;
			case 3: dinoList.Sort(sortByID); break;
			case 4: dinoList.Sort(sortByMaxHP); break;
			case 5: dinoList.Sort(sortByAtk); break;
		}

		updateInfo();
	}

	private void disableLabeledButton(UIButton btn) {
		btn.enabled = false;
		btn.transform.Find("Label").GetComponent<TextMesh>().color
			= new Color(0.56f, 1f, 0.71f);
	}

	private void enableLabeledButton(UIButton btn) {
		btn.enabled = true;
		btn.transform.Find("Label").GetComponent<TextMesh>().color
			= new Color(1f, 1f, 1f);
	}

	public void showDinoInfo(DinoDynamicInfoObject dio) {
		dinoInfo = dio;
		dinoDialogs.dinoInfo.turnOn();
	}

	public void selectDino(DinoDynamicInfoObject dio) {
		// Tapping a picked dino removes it. Tapping a new one when full drops the oldest pick, so
		// in select5 [3,8,9,12,15] plus 20 gives [8,9,12,15,20], and in select1 a new tap replaces
		// the pick.
		if (selectedDino.FindIndex(x => x == dio.id) == -1) {
			if (selectedDino.Count < maxSelection) {
				selectedDino.Add(dio.id);
			}
			else {
				selectedDino.RemoveAt(0);
				selectedDino.Add(dio.id);
			}
		}
		else {
			selectedDino.RemoveAll(x => x == dio.id);
		}
		dinoListOptPanel.updateInfo();
	}

	/// <summary>
	/// result 0 marks cancel, as in the codes listed on that field.
	/// </summary>
	public void exit(GameObject go) {
		result = 0;
		dinoDialogs.exit.turnOn();
	}

	public void back(GameObject go) {
		result = 2;
		dinoDialogs.back.turnOn();
	}

	public void ok(GameObject go) {
		result = 1;
		dinoDialogs.dinoListConfirm.turnOn();
	}

	/// <summary>
	/// Ascending by static id; within one static id a smaller instance id gives a smaller key.
	/// Example: static 4 gives id 2 a key of 3.5 and id 10 a key of 3.9.
	/// </summary>
	public int sortByStaticID(DinoDynamicInfoObject x, DinoDynamicInfoObject y) {
		float xKey = (float)x.staticDataID - 1f/(float)x.id;
		float yKey = (float)y.staticDataID - 1f/(float)y.id;
		return xKey.CompareTo(yKey);
	}

	/// <summary>
	/// Descending by level, with staticDataID/10000 breaking ties. Level 5 static 12 gives 5.0012
	/// and comes before level 5 static 3 at 5.0003. The tiebreak holds only while static ids stay
	/// below 10000.
	/// </summary>
	public int sortByLevel(DinoDynamicInfoObject x, DinoDynamicInfoObject y) {
		float xKey = (float)x.level + (float)x.staticDataID / 10000f;
		float yKey = (float)y.level + (float)y.staticDataID / 10000f;
		return yKey.CompareTo(xKey);
	}

	/// <summary>
	/// Star-level, max-HP and attack sorts use the same descending key, with the same static-id
	/// tiebreak as sortByLevel.
	/// </summary>
	public int sortByStarLevel(DinoDynamicInfoObject x, DinoDynamicInfoObject y) {
		float xKey = (float)dbManager.dinoSettings[x.staticDataID].starLevel + (float)x.staticDataID / 10000f;
		float yKey = (float)dbManager.dinoSettings[y.staticDataID].starLevel + (float)y.staticDataID / 10000f;
		return yKey.CompareTo(xKey);
	}

	public int sortByID(DinoDynamicInfoObject x, DinoDynamicInfoObject y) {
		int xKey = x.id;
		int yKey = y.id;
		return xKey.CompareTo(yKey);
	}

	public int sortByMaxHP(DinoDynamicInfoObject x, DinoDynamicInfoObject y) {
		float xKey = (float)Dino.getMaxHP(x, dbManager.dinoSettings[x.staticDataID], dbManager)
			+ (float)x.staticDataID / 10000f;
		float yKey = (float)Dino.getMaxHP(y, dbManager.dinoSettings[y.staticDataID], dbManager)
			+ (float)y.staticDataID / 10000f;
		return yKey.CompareTo(xKey);
	}

	public int sortByAtk(DinoDynamicInfoObject x, DinoDynamicInfoObject y) {
		float xKey = (float)Dino.getAtk(x, dbManager.dinoSettings[x.staticDataID], dbManager, tribalManager.tribe)
			+ (float)x.staticDataID / 10000f;
		float yKey = (float)Dino.getAtk(y, dbManager.dinoSettings[y.staticDataID], dbManager, tribalManager.tribe)
			+ (float)y.staticDataID / 10000f;
		return yKey.CompareTo(xKey);
	}
}
