/*
 * Shows one rune crafting recipe on the craft page. setTargetItem binds the rune to make, and
 * updateInfo shows its ingredient and how many crafts the backpack allows. Dragging the recipe
 * moves a copy that follows the pointer until the mouse button is released. The start of a drag is
 * reported to CraftRunePage through startDragging and the release through releaseRecipe.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuneRecipeDisplay : UIIcon
{
	private DatabaseManager dbManager;
	
	private CraftRunePage craftRunePage;
	
	private TextMeshEx recipeNameLabel;
	private SpriteRenderer recipeIcon1;
	private SpriteRenderer recipeIcon2;
	private SpriteRenderer resultIcon;
	private UILabel amountLabel;
	
	private Transform recipeDrager;
	private SpriteRenderer recipeDragerIcon1;
	private SpriteRenderer recipeDragerIcon2;

	private List<ItemInfoObject> backpack;
	private ItemStaticInfoObject target;
	
	private bool isDragging = false;
	
	public void initialize(CraftRunePage craftRunePage)
	{
		dbManager = DatabaseManager.getRuntime();
		backpack = dbManager.tribeInfo.backpack;
		this.craftRunePage = craftRunePage;
		
		recipeNameLabel = transform.Find("Name").GetComponent<TextMeshEx>();
		recipeIcon1 = transform.Find("RecipeBtn/Icon1").GetComponent<SpriteRenderer>();
		recipeIcon2 = transform.Find("RecipeBtn/Icon2").GetComponent<SpriteRenderer>();
		resultIcon = transform.Find("ResultIcon").GetComponent<SpriteRenderer>();
		amountLabel = transform.Find("Amount").GetComponent<UILabel>();
		recipeDrager = transform.Find("RecipeDrager");
		recipeDragerIcon1 = transform.Find("RecipeDrager/Rune1").GetComponent<SpriteRenderer>();
		recipeDragerIcon2 = transform.Find("RecipeDrager/Rune2").GetComponent<SpriteRenderer>();
		
		GetComponent<UIEventListener>().OnDragStartDelegateList += startDragRecipe;
		
		hide();
	}
	
	void Update()
	{
		// Nothing moves until a target has been set.
		if(target == null)
			return;

		if(isDragging)
		{
			// The dragged copy follows the pointer at 0.4 units less z than this row.
			recipeDrager.position = CameraControl.convertMousePositionToWorld(Input.mousePosition, transform.position.z - 0.4f);

			// Releasing the mouse button ends the drag and notifies the page.
			if(Input.GetMouseButtonUp(0))
			{
				craftRunePage.releaseRecipe();
				isDragging = false;
			}
		}
		else
		{
			// When not dragging, the copy is held at a fixed local offset.
			recipeDrager.localPosition = new Vector3(1.63f, -0.50f, 30.0f);
		}
	}
	
	public void setTargetItem(ItemStaticInfoObject item)
	{
		target = item;
		updateInfo();
	}
	
	private void updateInfo()
	{
		if(target == null)
		{
			return;
		}
		
		// The ingredient is the settings entry at target.id - 1, and both recipe icons show it.
		ItemStaticInfoObject requirement = dbManager.itemSettings[target.id - 1];
		ItemInfoObject data = backpack.Find(x=>x.type == requirement.id);
		
		// When the backpack holds none of the ingredient, the row keeps its previous contents.
		if(data == null)
			return;
		
		string itemTypeId = ((DatabaseManager.ItemType)target.type).ToString();
		recipeNameLabel.setText(dbManager.localeString(new string[]{"items", itemTypeId, "name"}) + "LV" + target.level.ToString());
		recipeIcon1.sprite = dbManager.getItemIcon(requirement.id);
		recipeIcon2.sprite = recipeIcon1.sprite;
		
		resultIcon.sprite = dbManager.getItemIcon(target.id);
		// The count is half the ingredient amount rounded down, matching the two ingredient icons,
		// so 7 shows 3.
		amountLabel.text = Mathf.FloorToInt(data.amount / 2).ToString();
		
		recipeDragerIcon1.sprite = recipeIcon1.sprite;
		recipeDragerIcon2.sprite = recipeIcon1.sprite;
	}
	
	public override void show()
	{
		updateInfo();
		base.show();
	}
	
	public void startDragRecipe(GameObject go, Vector2 delta)
	{
		craftRunePage.startDragging(target);
		isDragging = true;
	}
}
