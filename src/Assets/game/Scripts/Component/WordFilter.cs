/*
 * Sanitises text: apply turns angle brackets full-width and replaces each surrogate char with a
 * placeholder, which gives two placeholders per surrogate pair. It then masks matches of a
 * case-insensitive pattern loaded lazily from a text resource; isValid tests only that pattern.
 */
using UnityEngine;
using System.Text.RegularExpressions;


public class WordFilter
{
	private static Regex _regex = null;
	private static Regex emoji = new Regex(@"\p{Cs}");

	private static Regex regex{
		get
		{
			if(_regex == null)
			{
				initialize();
			}
			return _regex;
		}
	}

	public static void initialize()
	{
		_regex = new Regex(Resources.Load<TextAsset>("Locale/CensoredWords").text,RegexOptions.IgnoreCase);
	}
	
	public static bool isValid(string raw)
	{
		return !regex.Match(raw).Success;
	}

	public static string apply(string raw)
	{
		raw = raw.Replace("<","＜");
		raw = raw.Replace(">","＞");

		raw = emoji.Replace(raw,"＜emoji＞");

		raw = regex.Replace(raw,"***");

		return raw;
	}
}
