using UnityEngine;

// A group of dialogs that WindowManager opens by name: HouseDialogs, DinoDialogs, PvEDialogs, PvPDialogs, MenuDialogs, StoreDialogs.
public interface IDialogEntries
{
	void initialize();

	// starts the flow named by param[0] (the group's own *DialogEntry, or what the group reads from its first argument)
	void open(params object[] param);

	// the group's full-screen collider: enabled from startControlFlow to endControlFlow
	Collider2D collider2D { get; }
}
