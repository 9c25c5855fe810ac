// Stands in for UnityEngine.TouchScreenKeyboard: no keyboard shows; it is done at once with its text, or with the text
// that the start or a test typed before (stand-in only: TouchScreenKeyboard.feedText, used by the next keyboard opened).
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		static string typed;

		public static bool hideInput { get; set; }

		// stand-in only: what the user types into the next keyboard
		public static void feedText(string text)
		{
			typed = text;
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			TouchScreenKeyboard keyboard = new TouchScreenKeyboard { text = typed ?? text };
			typed = null;
			return keyboard;
		}

		public string text { get; set; }
		public bool active { get { return !done; } }
		public bool done { get { return true; } }
		public bool wasCanceled { get { return false; } }
	}
}
