/*
 * Drives left and right arrows that page the random reward row of the explore mode dialog in steps
 * of 0.7 units. setInfo records where the first item and the last item of the first visible row
 * sit. Each frame, checkMovable compares the current item positions with those marks, shows or
 * hides each arrow, and pulls the content back when it has moved past either end.
 */
using UnityEngine;

public class RandomRewardNaviBar : UIIcon 
{	
	private SelectExploreModeDialog selectExploreModeDialog;
	private SelectExploreModeRandomRewardScrollAdder selectExploreModeRandomRewardScrollAdder;
	
	public UIIcon leftBtn;
	public UIIcon rightBtn;
	
	private Transform content;
	private Vector3 firstItemPosition = new Vector3();
	private Vector3 lastItemInRowPosition = new Vector3();
	
	public void initialize()
	{
		// The dialog and the scroll adder's content are both found through the parent, so this bar
		// must sit under the same parent.
		selectExploreModeDialog = transform.parent.GetComponent<SelectExploreModeDialog>();
		selectExploreModeRandomRewardScrollAdder = transform.parent.Find ("RandomRewardScrollAdder").GetComponent<SelectExploreModeRandomRewardScrollAdder>();
		content = transform.parent.Find ("RandomRewardScrollAdder/Content");
		
		UIEventListener leftListener = leftBtn.GetComponent<UIEventListener>();
		leftListener.OnTapDelegateList += moveLeft;
		leftListener.OnPressEndDelegateList += moveLeft;
		
		UIEventListener rightListener = rightBtn.GetComponent<UIEventListener>();
		rightListener.OnTapDelegateList += moveRight;
		rightListener.OnPressEndDelegateList += moveRight;
		
		hide();
	}
	
	private void Update()
	{
		if(selectExploreModeDialog == null || selectExploreModeDialog.isHiding())
			return;
		
		// When all items fit in one row there is nothing to page, so the arrows are left as they
		// are.
		if(selectExploreModeRandomRewardScrollAdder.itemInRow >= selectExploreModeRandomRewardScrollAdder.items.Count)
			return;
		
		checkMovable();
	}
	
	public void setInfo()
	{
		// When items overflow the row, the right mark is the last item that fits, at index
		// itemInRow - 1; otherwise it is the final item.
		if(selectExploreModeRandomRewardScrollAdder.itemInRow < selectExploreModeRandomRewardScrollAdder.items.Count)
		{
			firstItemPosition = selectExploreModeRandomRewardScrollAdder.items[0].position;
			lastItemInRowPosition = selectExploreModeRandomRewardScrollAdder.items[selectExploreModeRandomRewardScrollAdder.itemInRow - 1].position;
		}
		else
		{
			firstItemPosition = selectExploreModeRandomRewardScrollAdder.items[0].position;
			lastItemInRowPosition = selectExploreModeRandomRewardScrollAdder.items[selectExploreModeRandomRewardScrollAdder.items.Count - 1].position;
		}
	}
	
	public override void show()
	{
		setInfo();
		checkMovable();
	}
	
	public override void hide()
	{
		base.hide();
	}
	
	private void checkMovable()
	{
		Vector3 firstItemTransform = selectExploreModeRandomRewardScrollAdder.items[0].position;
		Vector3 lastItemTransform = selectExploreModeRandomRewardScrollAdder.items[selectExploreModeRandomRewardScrollAdder.items.Count - 1].position;
		
		// At or past the start the left arrow hides, and content moved beyond the start snaps back
		// to 0.
		if(firstItemTransform.x >= firstItemPosition.x)
		{
			leftBtn.hide();
			
			if(firstItemTransform.x > firstItemPosition.x)
				content.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		}
		else
			leftBtn.show();
		
		if(lastItemTransform.x <= lastItemInRowPosition.x)
		{
			rightBtn.hide();
			// Past the end the content is clamped to -0.7 per item beyond the row, so 6 items with
			// 4 per row give -1.4.
			if(lastItemTransform.x < lastItemInRowPosition.x)
				content.transform.localPosition = new Vector3(-0.7f * (selectExploreModeRandomRewardScrollAdder.items.Count - selectExploreModeRandomRewardScrollAdder.itemInRow), 0.0f, 0.0f);
		}
		else
			rightBtn.show();
    }
	
	public void moveLeft(GameObject go)
	{
		// Each press shifts the content one step of 0.7, and checkMovable clamps it on the next
		// frame.
		content.transform.localPosition += new Vector3(0.7f, 0, 0);
	}
	
	public void moveRight(GameObject go)
	{
		content.transform.localPosition -= new Vector3(0.7f, 0, 0);
	}
}
