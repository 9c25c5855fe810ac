/*
 * Wraps a TextMesh's text and colour, and offers static helpers that format millisecond durations
 * and lay out an icon beside a label.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class UILabel : UIComponent 
{
	
	public string text
	{
		get{
			return GetComponent<TextMesh>().text;
		}
		set
		{
			GetComponent<TextMesh>().text = value;
		}
	}
	public Color color
	{
		get{
			return GetComponent<TextMesh>().color;
		}
		set
		{
			GetComponent<TextMesh>().color = value;
		}
	}
	
	/// <summary>
	/// Emits each unit named in format whose whole count is at least 1, and subtracts hours and
	/// minutes before the next unit. 3,725,000 ms with "HMS" gives 1H2M5S with grey unit letters,
	/// two hours with "MS" gives 120M, and under one second gives "".
	/// </summary>
	public static string getTimeCostString(long ms, string format)
	{
		System.TimeSpan time = new System.TimeSpan(ms * System.TimeSpan.TicksPerMillisecond);
		int quantity;
		string text = string.Empty;
		if(format.Contains("H") && time.TotalHours >= 1)
		{
			quantity = Mathf.FloorToInt((float)time.TotalHours);
			text += quantity.ToString() + "<color=#808080ff>H</color>";
			time = time.Subtract(new System.TimeSpan(quantity, 0, 0));
		}
		if(format.Contains("M") && time.TotalMinutes >= 1)
		{
			quantity = Mathf.FloorToInt((float)time.TotalMinutes);
			text += quantity.ToString() + "<color=#808080ff>M</color>";
			time = time.Subtract(new System.TimeSpan(0, quantity, 0));
		}
		if(format.Contains("S") && time.TotalSeconds >= 1)
		{
			quantity = Mathf.FloorToInt((float)time.TotalSeconds);
			text += quantity.ToString() + "<color=#808080ff>S</color>";
		}
		return text;
	}
	
	public static string getTimeLeftString(long ms)
	{
		if(ms <= 0)
		{
			return "-:--:--";
		}
		System.TimeSpan time = new System.TimeSpan(ms * System.TimeSpan.TicksPerMillisecond);
		// Hours are total hours, so 90,061,000 ms gives 25:01:01.
		return string.Format("{0:0}:{1:00}:{2:00}", Mathf.FloorToInt((float)time.TotalHours), time.Minutes, time.Seconds);
	}

	public static void centerWithIcon(UIIcon icon, UILabel label, Vector3 center, float gap = 0.08f)
	{
		float labelSize = label.renderer.bounds.size.x;
		float iconSize = icon.renderer.bounds.size.x;
		
		float allwidth = labelSize + gap + iconSize;
		
		// Centres the pair as one strip: a label 1 wide, an icon 0.5 wide and a gap of 0.08 make
		// it 1.58 wide, so the icon sits 0.54 left of center and the label 0.29 right of it.
		icon.transform.position = center + Vector3.right * (-allwidth / 2 + iconSize / 2);
		
		label.transform.position = icon.transform.position + Vector3.right * (iconSize/2 + gap + labelSize / 2);
	}
}
