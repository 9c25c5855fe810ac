/*
 * Shows sprites side by side as children of textContain, or of this object when textContain is
 * unset, and lines them up by anchor. init loads a sprite sheet for the current locale and shows
 * one sprite named name_NNN. Subclasses override createText to add several sprites. Each rebuild
 * clears the old children, creates new ones, then calls rearrangement.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * @class ImageText - 顯示圖片用的Text
 * 使用方法 : 
 * 於GameObject新增一Object而後新增component ImageText
 * 使用 init 來初始化 以及 使用 setImageText 來改變文字
 * textContain 表示顯示用區域, 若沒有設置則預設為GameObject自己
 */
public class ImageText : MonoBehaviour
{
	public Transform textContain;
	protected SpriteSheet spriteSheet;
	
	protected string imageName;
	protected List<Transform> textImages = new List<Transform>();
	
	public AnchorType anchor = AnchorType.Center;
	/// <summary>
	/// r, g, b and a read the first sprite's colour and return 0 when nothing is shown.
	/// </summary>
	public float r {
		get {
			return textImages.Count == 0 ? 0 : textImages[0].GetComponent<SpriteRenderer>().color.r;
		}
	}
	public float g {
		get {
			return textImages.Count == 0 ? 0 : textImages[0].GetComponent<SpriteRenderer>().color.g;
		}
	}
	public float b {
		get {
			return textImages.Count == 0 ? 0 : textImages[0].GetComponent<SpriteRenderer>().color.b;
		}
	}
	public float a {
		get {
			return textImages.Count == 0 ? 0 : textImages[0].GetComponent<SpriteRenderer>().color.a;
		}
	}
	
	public virtual void init(int id, string name)
	{
		DatabaseManager dm = DatabaseManager.getRuntime();
		imageName = name;
		spriteSheet = new SpriteSheet("PVP/Textures/Language/" + dm.locale + "/" + imageName);
		setImageText(id);
	}
	
	public void setImageText(int id)
	{
		removeAllText();
		createText(id);
		rearrangement();
	}
	
	public void setTextColor(float r, float g, float b, float a)
	{
		for (int i = 0; i < textImages.Count; i++)
		{
			SpriteRenderer sr = textImages[i].GetComponent<SpriteRenderer>();
			sr.color = new Color(r, g, b, a);
		}
	}
	
	protected virtual void createText(int number)
	{
		// The ID is zero-padded to three digits: 7 becomes "007".
		string stringId = number.ToString("000");
		Sprite sprite = spriteSheet.get(imageName + "_" + stringId);
		// A missing sprite adds nothing, which leaves the text empty.
		if (sprite == null)
			return;
		GameObject text = new GameObject();
		text.name = "ImageText";
		text.transform.localScale = new Vector3(1, 1, 0);
		text.transform.parent = textContain != null ? textContain : transform;
		text.transform.localPosition = Vector3.zero;
		text.AddComponent<SpriteRenderer>().sprite = sprite;
		textImages.Add( text.transform );
	}
	
	protected void removeAllText()
	{
		foreach ( Transform t in textImages )
			Destroy(t.gameObject);
		textImages.Clear();
	}
	
	protected void rearrangement()
	{
		float fullSize = 0.0f;
		float calStart = 0.0f;
		for ( int i = 0 ; i < textImages.Count ; i++ )
		{
			Transform t = textImages[i];
			Bounds b = t.GetComponent<SpriteRenderer>().bounds;
			// World bounds width divided by this object's x scale gives local units: width 1 at
			// scale 2 counts as 0.5.
			fullSize += (b.max.x - b.min.x) / transform.localScale.x;
		}

		switch (anchor) {
		case AnchorType.Center:
			// Centre anchor example: a total width of 3 starts at -1.5, so widths 1 and 2 are
			// centred at -1.0 and 0.5.
			calStart = - ( fullSize / 2 );
		break;
		case AnchorType.Left:
			calStart = 0f;
		break;
		case AnchorType.Right:
			calStart = - ( fullSize );
		break;
		}

		for ( int i = 0 ; i < textImages.Count ; i++ )
		{
			Transform t = textImages[i];
			Bounds b = t.GetComponent<SpriteRenderer>().bounds;
			t.localPosition = new Vector3( ( calStart + ( b.max.x - b.min.x ) / transform.localScale.x / 2 ), t.localPosition.y, t.localPosition.z );
			calStart += ( b.max.x - b.min.x ) / transform.localScale.x;
		}
	}
	
	public void setTextLocalScale(Vector3 scaleSize)
	{
		for (int i = 0; i < textImages.Count; i++)
		{
			Transform t = textImages[i];
			// z is forced to 1; the row is then relaid out because widths change with scale.
			t.localScale = new Vector3(scaleSize.x, scaleSize.y, 1);
		}
		
		rearrangement();
	}
	
	public enum AnchorType
	{
		Left,
		Center,
		Right}
	;
}
