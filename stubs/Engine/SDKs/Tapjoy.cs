// Stands in for the Tapjoy Unity SDK 11 (TapjoyUnity.Tapjoy, TJPlacement): connected at once; a placement's content
// is ready once requested and, when shown, plays to its end (OnContentShow, then OnContentDismiss). Calls are recorded.
using System.Collections.Generic;

namespace TapjoyUnity {
	public static class Tapjoy {
		// what the game asked of the SDK, in order, for tests to read
		public static readonly List<string> calls = new List<string>();

		// the stand-in SDK has nothing to connect to, so it is connected from the start
		public static bool IsConnected { get { return true; } }
	}

	public class TJPlacement {
		public delegate void OnContentShowHandler(TJPlacement placement);
		public delegate void OnContentDismissHandler(TJPlacement placement);

		public static event OnContentShowHandler OnContentShow;
		public static event OnContentDismissHandler OnContentDismiss;

		string name;
		bool contentReady;

		TJPlacement(string name) {
			this.name = name;
		}

		public static TJPlacement CreatePlacement(string name) {
			Tapjoy.calls.Add("CreatePlacement(" + name + ")");
			return new TJPlacement(name);
		}

		public void RequestContent() {
			Tapjoy.calls.Add("RequestContent(" + name + ")");
			contentReady = true;
		}

		public bool IsContentReady() {
			return contentReady;
		}

		public void ShowContent() {
			Tapjoy.calls.Add("ShowContent(" + name + ")");
			if (!contentReady) return;
			contentReady = false;
			if (OnContentShow != null) OnContentShow(this);
			if (OnContentDismiss != null) OnContentDismiss(this);
		}
	}
}
