// Stands in for UnityEngine's plain enums and constants that the game names (Unity's numeric values).
namespace UnityEngine
{
	/// <summary>
	/// Each member keeps Unity's number, so int casts agree with the engine.
	/// </summary>
	public enum KeyCode
	{
		Escape = 27,
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		MiddleLeft = 3,
		MiddleCenter = 4,
		LowerLeft = 6,
		LowerCenter = 7,
	}

	public enum TextureFormat
	{
		RGB24 = 3,
	}

	public enum FilterMode
	{
		Point = 0,
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
		NumbersAndPunctuation = 2,
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
