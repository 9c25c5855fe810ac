// StoreEventStaticInfoObject.type (storeEvent.dat): the store events (Shop.checkStoreEvent)
public static class UTCEventType
{
	public const int ACCUMULATED_REFILL = 1;	// soul gems bought in total reach each condiction
	public const int DAILY_REFILL = 2;			// one purchase of exactly condictions[0]
	public const int WEEKLY_REFILL = 3;			// one purchase of at least condictions[0]
	public const int ACCUMULATED_SPEND = 4;		// soul gems spent in total reach each condiction
}
