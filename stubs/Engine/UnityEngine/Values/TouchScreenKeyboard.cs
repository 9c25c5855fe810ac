// Stands in for UnityEngine.TouchScreenKeyboard: no keyboard shows; it is done at once with its text.
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		public static bool hideInput { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			return new TouchScreenKeyboard { text = text };
		}

		public string text { get; set; }
		public bool active { get { return !done; } }
		public bool done { get { return true; } }
		public bool wasCanceled { get { return false; } }
	}
}
