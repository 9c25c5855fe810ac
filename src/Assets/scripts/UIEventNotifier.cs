// The names of the UI events that Raycaster records as its last event (Raycaster.getLastEvent).
public static class UIEventNotifier
{
	public const string EVENT_TAP = "OnTap";
	public const string EVENT_PRESS_END = "OnPressEnd";
}
