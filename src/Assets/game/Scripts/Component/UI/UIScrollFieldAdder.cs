/*
 * Base for helpers that lay out a scroll field's elements and choose snap points; UIScrollField
 * reaches these hooks through SendMessage and snapTo.
 */
using UnityEngine;

[RequireComponent(typeof(UIScrollField))]
public class UIScrollFieldAdder: MonoBehaviour 
{

	protected UIScrollField scrollField;
	protected UIContent content;

	public Vector4 margin;
	public Vector4 padding;
	
	public virtual void initializingAdder()  
	{
		scrollField = GetComponent<UIScrollField>();
		content = scrollField.scrollContent;
		content.transform.localPosition = Vector3.zero;
	}
	
	public virtual void updateScrollFieldElements() {}

	public virtual void updateInfo () {}

	/// <summary>
	/// NaN on an axis tells UIScrollField not to snap on that axis.
	/// </summary>
	public virtual Vector2 snapTo (Vector2 currentPos)
	{
		return new Vector2(float.NaN, float.NaN);
	}


	/// <summary>
	/// Hides or shows an item only by moving it to z 50 or z -0.1; x and y are kept.
	/// </summary>
	protected void hideAnItem(Transform i)
	{
		var tmpPos = i.localPosition;
		
		tmpPos.z = 50f;
		i.localPosition = tmpPos;
	}
	
	protected void showAnItem(Transform i)
	{
		var tmpPos = i.localPosition;
		
		tmpPos.z = -0.1f;
		i.localPosition = tmpPos;
	}

	protected virtual void createNewElement(int i){}
}
