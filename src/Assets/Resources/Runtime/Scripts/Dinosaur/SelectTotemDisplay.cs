/*
 * One entry in a totem skin picker. initialize finds the child components by name, picks a
 * background by list position, wires the button to report this entry's dino ID to the parent page,
 * and leaves the entry hidden. setDino stores the ID, and updateInfo then redraws the name, the
 * totem sprite and the selected or unselected styling by comparing that ID with the tribe's
 * photoID_Totem. initialize must run before setDino, because updateInfo uses dbManager and the
 * cached children.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectTotemDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private ChangeTotemSkinPage changeTotemSkinPage;
	
	public List<Sprite> backgrounds = new List<Sprite>();
	private UIIcon selectBoardMask;
	private TextMeshEx nameLabel;
	public Color nameColorA;
	public Color nameColorB;
	private SpriteRenderer totemIcon;
	private UIButton selectBtn;
	private TextMeshEx selectedLabel;
	
	private int staticDinoID;
	
	
	public void initialize(ChangeTotemSkinPage parent, int pos)
	{
		dbManager = DatabaseManager.getRuntime();
		changeTotemSkinPage = parent;
		selectBoardMask = this.transform.Find("SelectBoardMask").GetComponent<UIIcon>();
		nameLabel = this.transform.Find("NameLabel").GetComponent<TextMeshEx>();
		totemIcon = this.transform.Find("TotemIcon").GetComponent<SpriteRenderer>();
		selectBtn = this.transform.Find("Button").GetComponent<UIButton>();
		selectedLabel = this.transform.Find("SelectedLabel").GetComponent<TextMeshEx>();
		
		// The position wraps around the sprite list: with 3 backgrounds, pos 4 gets
		// backgrounds[1]. The count check keeps an empty list from causing a modulo by zero.
		if(backgrounds.Count > 0)
		{
			(this.renderer as SpriteRenderer).sprite = backgrounds[pos % backgrounds.Count];
		}
		
		UIEventListener tmp;
		tmp = selectBtn.GetComponent<UIEventListener>();
		// Both tap and press-end call the same handler. The handler only forwards the stored ID,
		// so a repeated call sends the same value.
		tmp.OnTapDelegateList += changeTotemSkin;
		tmp.OnPressEndDelegateList += changeTotemSkin;
		
		hide();
	}
	
	
	public void setDino(int id)
	{
		staticDinoID = id;
		updateInfo();
	}
	
	public void updateInfo()
	{
		nameLabel.setText(dbManager.localeString("dinos", staticDinoID.ToString(), "name"));
		// The ID is padded to three digits, so ID 7 loads "Totem/Textures/TotemTop_007".
		totemIcon.sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + staticDinoID.ToString("000"));		
		// The entry that is already the tribe's totem shows the mask and uses the second name
		// color. Its button is disabled so it cannot be chosen again, and its label turns grey.
		if(dbManager.tribeInfo.photoID_Totem == staticDinoID)
		{
			selectBoardMask.show();
			nameLabel.textMesh.color = nameColorB;
			selectBtn.enabled = false;
			selectedLabel.setText(dbManager.localeString("dialogs", "totem", "title", "selectTotem", "selected"));
			selectedLabel.textMesh.color = new Color(0.5f, 0.5f, 0.5f);
		}
		else
		{
			selectBoardMask.hide();
			nameLabel.textMesh.color = nameColorA;
			selectBtn.enabled = true;
			selectedLabel.setText(dbManager.localeString("dialogs", "totem", "title", "selectTotem", "change"));
			selectedLabel.textMesh.color = new Color(1.0f, 1.0f, 1.0f);
		}
	}
	
	
	public void changeTotemSkin(GameObject go)
	{
		changeTotemSkinPage.setSelected(staticDinoID);
	}
	
	public override void hide()
	{
		// The mask is hidden explicitly along with the entry itself.
		selectBoardMask.hide();
		base.hide();
	}
	
	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
	{
		// The cutoff is forwarded to the mask so that it is clipped with the entry.
		selectBoardMask.setCutoff (_cutoff, _cutoffArea);
		base.setCutoff (_cutoff, _cutoffArea);
	}
}
