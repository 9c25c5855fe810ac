/*
 * Lays out a row of up to six stars: filled stars for the level, followed by potential stars. Both
 * lists are filled in the inspector, and Start logs an error unless each holds exactly maxStars
 * entries. show positions and toggles the pair at each index, and hide and setCutoff pass through
 * to every star.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarDisplay : UIIcon {
	
	public const int maxStars = 6;
	public const float starWidth = .3f;	
	
	public int arrangeMode = 0;
	
	public List<UIIcon> stars = new List<UIIcon>();
	public List<UIIcon> potentialStars = new List<UIIcon>();
	
	void Start() {
		
		if (stars.Count != maxStars || potentialStars.Count != maxStars) {
			Debug.LogError("StarDisplay: Not enough stars");
		}
		
	}
	
	public void show(int level, int potentialLevels) {
		
		// Only level is clamped, to 1–6. A potentialLevels that pushes the total past six is cut
		// off at six by the loop.
		if (level < 1) level = 1; else if (level > maxStars) level = maxStars;

		
		Vector3 startPos;
		// With n = level + potentialLevels visible stars: mode 1 starts at the origin, and mode 2
		// ends the last star half a width left of the origin. The default centres the row; for n =
		// 4 it gives -0.45, -0.15, 0.15 and 0.45.
		switch (arrangeMode) {
			case 1: startPos = Vector3.zero; break;
			case 2: startPos = Vector3.left * (level + potentialLevels - .5f) * starWidth; break;
		default:startPos = Vector3.left * ((level + potentialLevels)*.5f - .5f) * starWidth; break;
		}
		
		Vector3 targetPos;
		// Index i uses stars[i] or potentialStars[i], so a potential star takes the place a filled
		// star would have had.
		for (int i = 0; i < maxStars; i++) {
			targetPos = startPos + Vector3.right * i * starWidth;
			if (i < level) {
				stars[i].transform.localPosition = targetPos;
				stars[i].show();
				potentialStars[i].hide();
			}
			else if (i < level + potentialLevels) {
				stars[i].hide();
				potentialStars[i].transform.localPosition = targetPos;
				potentialStars[i].show();
			}
			else {
				stars[i].hide();
				potentialStars[i].hide();
			}
		}
	}
	
	public override void hide() {
		foreach (UIIcon s in stars) s.hide();
		foreach (UIIcon ps in potentialStars) ps.hide();
	}
	
	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
		
		foreach (UIIcon s in stars) s.setCutoff(_cutoff, _cutoffArea);
		foreach (UIIcon ps in potentialStars) ps.setCutoff(_cutoff, _cutoffArea);
		
		base.setCutoff(_cutoff, _cutoffArea);
	}
	
}
