using System;

/// <summary>
/// Chat messages written by the game, not typed: sent as their type and arguments, and rendered by each
/// receiver in its own language (dialogs_chat_<type>). On the wire: "\u0001type arg1 arg2\u0001" (CTCP framing).
/// </summary>
public class ChatTemplate
{
	public enum Type {
		IgotAdino,		// args: dino static id (a dino of 5 stars or more from the gacha or the black market)
	}

	private const char mark = '\u0001';

	public static string encode(Type type, string[] args)
	{
		return mark + type.ToString() + " " + string.Join(" ", args) + mark;
	}

	public static bool isTemplate(string text)
	{
		return text.Length > 2 && text[0] == mark && text[text.Length - 1] == mark;
	}

	/// <summary> The text of a template from sender (already formatted), or null when it cannot be read. </summary>
	public static string render(DatabaseManager dbm, string sender, string text)
	{
		string[] args = text.Trim(mark).Split(' ');
		if (!Enum.IsDefined(typeof(Type), args[0])) {
			return null;
		}

		int dinoId;
		switch ((Type)Enum.Parse(typeof(Type), args[0])) {
		case Type.IgotAdino:
			if (args.Length < 2 || !int.TryParse(args[1], out dinoId)) {
				return null;
			}
			return string.Format(dbm.localeString("dialogs", "chat", "IgotAdino"), sender, dbm.localeString("dinos", dinoId, "name"));
		}
		return null;
	}
}
