/*
 * Draws an integer as a row of digit sprites, with an optional +/- sign and percent sign, reusing
 * ImageText's layout. init maps sprite sheet entries to keys: 0–9 are digits, 10 is plus, 11 is
 * minus, 12 is percent. setTextInt rebuilds the sprites only when the shown value changes.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * @class ImageFloatText - 上下移動顯示的浮動文字
 * 使用方法 : 
 * 於GameObject新增一Object而後新增component ImageFloatText
 * 使用 setTextInt 來改變文字
 * textContain 表示顯示用區域, 若沒有設置則預設為GameObject自己
 */
public class ImageFloatText : ImageText
{
	// 顯示用數字
	private int showText;
	// 是否顯示符號
	private bool addSymbols;
	// 是否顯示%
	private bool addPercent;

	/// <summary>
	/// Keys are the order in which init added the sprites, so they must match the digit and symbol
	/// keys used in setTextInt.
	/// </summary>
	private Dictionary<int,Sprite> sprites = new Dictionary<int, Sprite>();
	
	public override void init(int group, string res)
	{
		spriteSheet = new SpriteSheet(res);
		
		List<Sprite> list = new List<Sprite>();
		// 10 - 19 0Group
		list.Add(spriteSheet.get("number_" + (10 * group + 9)));
		for (int i = 1; i < 10; i++)
			list.Add(spriteSheet.get("number_" + (10 * group + i - 1)));
		
		// type
		if (group == 0 || group == 3 || group == 5 || group == 6)
		{
			list.Add(spriteSheet.get("Type_" + group + "_+"));
			list.Add(spriteSheet.get("Type_" + group + "_-"));
			list.Add(spriteSheet.get("Type_" + group + "_Percent"));
		}
		
		setSpriteList( list );
	}
	
	private void setSpriteList(List<Sprite> spritesList)
	{
		int index = 0;
		sprites.Clear();
		foreach(Sprite s in spritesList)
		{
			sprites.Add(index, s);
			index++;
		}
	}
	
	/**
	 * 設置文字
	 * intNumber - 要顯示的int文字
	 * addPlus - 顯示+-號
	 * addPercentSign - 顯示%號
	 */
	public virtual void setTextInt(int intNumber, bool addPlus, bool addPercentSign = false)
	{
		addSymbols = addPlus;
		addPercent = addPercentSign;
		setTextInt(intNumber);
	}
	
	public virtual void setTextInt(int intNumber)
	{
		// Without symbols a negative number is shown and compared by its magnitude.
		if (!addSymbols)
			intNumber = Mathf.Abs(intNumber);
		if (showText == intNumber)
			return;
		removeAllText();
		
		if (addSymbols)
		{
			if (intNumber > 0)
				createText(10);
			else if (intNumber < 0)
				createText(11);
		}
		showText = intNumber;
		intNumber = Mathf.Abs(intNumber);
		
		int numberCount = 0;
		int number = intNumber;
		// Counts the digits: 305 gives 3.
		while (number != 0)
		{
			number = number / 10;
			numberCount++;
		}
		
		if (intNumber == 0)
			createText(0);
		else
		{
			for (int i = 1; i <= numberCount; i++)
			{
				// Takes the i-th digit from the left. For 305: i=1 gives 3-0=3, i=2 gives 30-30=0,
				// and i=3 gives 305-300=5.
				int value_01_X = intNumber / (int)((System.Math.Pow(10, (numberCount - i))));
				int value_10_X = (i == 1 ? 0 : (intNumber / (int)(System.Math.Pow(10, (numberCount - i + 1)))) * 10);
				int getImageIndex = value_01_X - value_10_X;
				createText(getImageIndex);
			}
		}
		
		if (addPercent)
			createText(12);

		rearrangement();
	}
	
	protected override void createText(int number)
	{
		GameObject text = new GameObject();
		text.name = "ImageText";
		// Each digit copies this object's scale, unlike the base class, which uses (1,1,0).
		text.transform.localScale = transform.localScale;
		text.transform.parent = textContain != null ? textContain : transform;
		text.transform.localPosition = Vector3.zero;
		text.AddComponent<SpriteRenderer>().sprite = sprites[number];
		textImages.Add(text.transform);
	}
}
