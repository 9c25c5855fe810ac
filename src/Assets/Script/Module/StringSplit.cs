using UnityEngine;
using System;

/// <summary>
/// 字串分割模組
/// </summary>
public class StringSplit{

	/// <summary>
	/// 傳入字串分割後取出第一個字串
	/// </summary>
	/// <returns>The split first wored.</returns>
	/// <param name="targetString">Target string.</param>
	/// <param name="delimit">Delimit.</param>
	public static String StringSplitFirstWored(String targetString, char[] delimit = null)
	{
		// A null delimiter defaults to a single space.
		if (delimit == null)
		{
			delimit = new char[] {' '};
		}
		
		String returnString;
		
		// Split keeps empty entries and never returns an empty array, so [0] always exists. For
		// example, " a b" gives "". A null targetString throws.
		String[] targetStringArray = targetString.Split(delimit);
		returnString = targetStringArray[0];
		return returnString;
	}

	/// <summary>
	/// 傳入字串分割後，是否存在特定的字串
	/// </summary>
	/// <returns><c>true</c>, if split have check string was stringed, <c>false</c> otherwise.</returns>
	/// <param name="targetString">Target string.</param>
	/// <param name="checkString">Check string.</param>
	/// <param name="delimit">Delimit.</param>
	public static bool StringSplitHaveCheckString(String targetString, String checkString, char[] delimit = null) {

		if (delimit == null)
		{
			delimit = new char[] {' '};
		}
		
		bool isHaveString = false;
		
		String[] targetStringArray = targetString.Split(delimit);
		
		foreach (string targetStringItem in targetStringArray)
		{
			
			// An exact, case-sensitive match. An empty checkString matches when the target has
			// leading, trailing or doubled delimiters, as in "a  b".
			if (checkString == targetStringItem)
			{
				isHaveString = true;
				break;
			}
		}
		
		
		return isHaveString;
	}
}
