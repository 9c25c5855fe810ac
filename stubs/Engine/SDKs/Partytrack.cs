// Stands in for the Partytrack (Adways) Unity plugin: the start and the payments are recorded, not sent.
using System.Collections.Generic;
using System.Globalization;

public static class Partytrack {
	// what the game reported, in order, for tests to read
	public static readonly List<string> calls = new List<string>();

	public static void start(int appId, string appKey) {
		calls.Add("start(" + appId + ", " + appKey + ")");
	}

	public static void sendPayment(string itemName, int itemNum, string itemPriceCurrency, double itemPrice) {
		calls.Add("sendPayment(" + itemName + ", " + itemNum + ", " + itemPriceCurrency + ", " + itemPrice.ToString(CultureInfo.InvariantCulture) + ")");
	}
}
