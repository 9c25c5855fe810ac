/*
 * Edits text through the platform touch keyboard: a tap or press end starts input, OnGUI opens the
 * keyboard and copies its text into content on every GUI pass, and Update draws content with a
 * blinking cursor after it. Done keeps the typed text, while a cancel or an inactive keyboard
 * restores the text saved when input began.
 */
using System;
using System.Text;
using UnityEngine;

public class UIInputBox : UIComponent
{
	const float cursorBlinkPeriod = 1.4f;

	/// <summary>
	/// Byte budget enforced with trimToByte; zero or less leaves the length unlimited.
	/// </summary>
	public int maxLength = -1;
	public string content = string.Empty;

	string defaultText = string.Empty;

	TextMeshEx display;
	TouchScreenKeyboard touchKeyboard;
	bool inputing;

	Transform cursor;
	float cursorTimer = 0f;

	public TouchScreenKeyboardType keyBoardType
	{
		get;
		set;
	}

	protected override void Awake()
	{
		display = transform.Find("Content").GetComponent<TextMeshEx>();
		cursor = transform.Find("Cursor").transform;

		UIEventListener uiEvent = GetComponent<UIEventListener>();
		uiEvent.OnTapDelegateList += startInput;
		uiEvent.OnPressEndDelegateList += startInput;

		base.Awake();
	}

	void Update()
	{
		if(isHiding())return;

		display.setText(content);

		// Adds 0.1 per trailing space past the right edge of the rendered text, plus a 0.05 gap,
		// and places the cursor 0.1 in front on z.
		int trimmed = content.Length - content.TrimEnd(new char[]{' '}).Length;

		cursor.position = new Vector3(display.renderer.bounds.max.x + 0.1f * trimmed + 0.05f, transform.position.y, transform.position.z - 0.1f);

		if (inputing) {
			cursorTimer += Time.deltaTime;
			// Wraps the timer into one period, so the cursor shows for the first half and hides
			// for the second; 1.5 s of input becomes 0.1, which is visible.
			if(cursorTimer > cursorBlinkPeriod)
			{
				cursorTimer -= cursorBlinkPeriod;
			}

			if(cursorTimer < cursorBlinkPeriod / 2)
			{
				cursor.GetComponent<Renderer>().enabled = true;
			}
			else
			{
				cursor.GetComponent<Renderer>().enabled = false;
			}
		}
		else
		{
			cursor.GetComponent<Renderer>().enabled = false;
		}

	}

	void OnGUI()
	{
		//recheck because touch keyboard may canceled
		if(inputing)
		{
			if(touchKeyboard == null)
			{
				TouchScreenKeyboard.hideInput = true;
				touchKeyboard = TouchScreenKeyboard.Open(content, keyBoardType);
			} 
			else 
			{
				if(maxLength > 0) 
				{
					content = trimToByte(touchKeyboard.text, maxLength);
				}
				else
				{
					content = touchKeyboard.text;
				}


				if(touchKeyboard.done)
				{
					inputing = false;
					touchKeyboard = null;
				} 
				else if(touchKeyboard.wasCanceled) 
				{
					content = defaultText;
					inputing = false;
					touchKeyboard = null;
				} 
				else if(!touchKeyboard.active)
				{	
					content = defaultText;
					inputing = false;
					touchKeyboard = null;
				}
			}
		}
	}

	/// <summary>
	/// Counts a char whose UTF-8 form is one byte as 1 and any other char as 2, so "a中" gives 3.
	/// </summary>
	public static int getByteLength(string input)
	{
		if ( string.IsNullOrEmpty(input) )
		{
			return 0;
		}
		int length = 0;
		for ( int i = 0; i < input.Length; i++ )
		{
			if( Encoding.UTF8.GetBytes(input[i].ToString()).Length != 1 )
			{
				length += 2;
			} else
			{
				length ++;
			}
		}
		return length;
	}

	/// <summary>
	/// Keeps the longest prefix that fits the budget and stops at the first char that would exceed
	/// it; "ab中" with a budget of 3 gives "ab".
	/// </summary>
	public static string trimToByte(string input, int length)
	{
		if ( string.IsNullOrEmpty(input) ||  length == 0)
		{
			return string.Empty;
		}
		if(length < 0)
		{
			return input;
		}
		string result = string.Empty;
		for ( int i = 0; i < input.Length; i++ )
		{
			if(getByteLength(result + input[i]) <= length)
			{
				result += input[i];
			} else
			{
				break;
			}
		}
		return result;
	}

	public void startInput(GameObject go)
	{
		inputing = true;
		cursorTimer = 0f;
		defaultText = content;
	}

	public override void show ()
	{
		display.setText(content);
		base.show();
	}

	public override void hide ()
	{
		cursor.GetComponent<Renderer>().enabled = false;
		base.hide();
	}

}
