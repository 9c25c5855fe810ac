/*
 * Shows a read-only row of five rune icons, each with a description bubble that opens on touch.
 * initialize must run before anything else: it finds the children Rune0–Rune4 and
 * RuneInfo0–RuneInfo4, wires each icon's touch-start handler and starts hidden. show fills the
 * slots from a list of rune IDs. While the row is visible and a bubble is open, Update closes all
 * bubbles on the next mouse-button release.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuneDisplay : MonoBehaviour {	
	
	private DatabaseManager dbManager;
	
	private bool isHiding = false;
	private bool isShowingBubble = false;
	
	private SpriteRenderer[]	runeIcons = new SpriteRenderer[5];
	private UIIcon[]			bubbles = new UIIcon[5];
	private TextMeshEx[]		infos = new TextMeshEx[5];
	
	void Update () {
		if (!isHiding && isShowingBubble && Input.GetMouseButtonUp(0)) hideAllInfoBubbles();
	}
	
	public void initialize() {
		dbManager = DatabaseManager.getRuntime();
		
		for (int i = 0; i < 5; i++) {
			runeIcons[i] = transform.Find("Rune" + i.ToString("0")).GetComponent<SpriteRenderer>();
			bubbles[i] = transform.Find("RuneInfo" + i.ToString("0")).GetComponent<UIIcon>();
			infos[i] = bubbles[i].transform.Find("Desc").GetComponent<TextMeshEx>();
		}
		
		runeIcons[0].GetComponent<UIEventListener>().OnTouchStartDelegateList += showRuneInfo0;
		runeIcons[1].GetComponent<UIEventListener>().OnTouchStartDelegateList += showRuneInfo1;
		runeIcons[2].GetComponent<UIEventListener>().OnTouchStartDelegateList += showRuneInfo2;
		runeIcons[3].GetComponent<UIEventListener>().OnTouchStartDelegateList += showRuneInfo3;
		runeIcons[4].GetComponent<UIEventListener>().OnTouchStartDelegateList += showRuneInfo4;
		
		hide();
	}
	
	public void show(List<int> runeIDs) {
		List<int> validIDs = new List<int>();
		// Non-positive IDs are dropped and the remaining runes are packed to the left. For
		// example, {-1, 7, 0, 9} puts 7 in slot 0 and 9 in slot 1 and leaves three slots empty.
		// Valid IDs past the fifth are not shown.
		foreach (int r in runeIDs) if (r > 0) validIDs.Add(r);
		
		for (int i = 0; i < 5; i++) {
			if (i < validIDs.Count) {
				runeIcons[i].sprite = dbManager.getItemIcon(validIDs[i]);
				infos[i].setText(dbManager.getItemDesc(validIDs[i]));
			}
			else runeIcons[i].sprite = null;
			
			// Every icon is enabled with its collider on, empty ones included. The showRuneInfo
			// handlers still refuse empty slots because their sprite is null.
			runeIcons[i].enabled = true;
			runeIcons[i].GetComponent<BoxCollider2D>().enabled = true;
		}
		
		isHiding = false;
	}
	
	public void hideAllInfoBubbles() {
		for (int i = 0; i < 5; i++) {
			bubbles[i].hide();
		}
		isShowingBubble = false;
	}
	
	public void hide() {
		hideAllInfoBubbles();
		
		for (int i = 0; i < 5; i++) {
			runeIcons[i].enabled = false;
			runeIcons[i].GetComponent<BoxCollider2D>().enabled = false;
		}
		
		isHiding = true;
	}
	
	/// <summary>
	/// Each showRuneInfo handler is bound to one slot index. It opens that slot's bubble only when
	/// the slot shows an icon.
	/// </summary>
	public void showRuneInfo0(GameObject go) {
		if (runeIcons[0].sprite!=null) {
			bubbles[0].show();
			isShowingBubble = true;
		}
	}
	
	public void showRuneInfo1(GameObject go) {
		if (runeIcons[1].sprite!=null) {
			bubbles[1].show();
			isShowingBubble = true;
		}
	}
	
	public void showRuneInfo2(GameObject go) {
		if (runeIcons[2].sprite!=null) {
			bubbles[2].show();
			isShowingBubble = true;
		}
	}
	
	public void showRuneInfo3(GameObject go) {
		if (runeIcons[3].sprite!=null) {
			bubbles[3].show();
			isShowingBubble = true;
		}
	}
	
	public void showRuneInfo4(GameObject go) {
		if (runeIcons[4].sprite!=null) {
			bubbles[4].show();
			isShowingBubble = true;
		}
	}
}
