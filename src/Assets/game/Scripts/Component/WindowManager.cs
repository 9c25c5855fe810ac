using UnityEngine;
using System.Collections.Generic;

// The window system of a scene: opens a dialog group by name with its arguments, keeps the stack of the
// opened dialogs (the last one is the one on the screen; the groups' flows go forward with Add + openLastDialog
// and back with popLastDialog + openLastDialog), and holds the status bar, the navigation bars and the UI anchors.
public class WindowManager : MonoBehaviour
{
	public const string HOUSEDIALOGS = "houseDialogs";
	public const string PVEDIALOGS = "pveDialogs";

	public HouseDialogs houseDialogs;
	public DinoDialogs dinoDialogs;
	public PvEDialogs pveDialogs;
	public PvPDialogs pvpDialogs;
	public MenuDialogs menuDialogs;
	public StoreDialogs storeDialogs;

	public StatusBar statusBar;
	public NaviBars naviBars;

	// on: the next dialog pops up with its animation (set by open; a step inside a flow opens without it)
	public CoroutineUtility.Trigger animationTrigger = new CoroutineUtility.Trigger();

	private List<WindowParam> stack = new List<WindowParam>();

	private static WindowManager currentRuntime = null;

	public static WindowManager getRuntime()
	{
		if (currentRuntime == null)
		{
			GameObject go = GameObject.Find("WindowManager");
			if (go != null)
			{
				currentRuntime = go.GetComponent<WindowManager>();
			}
		}
		return currentRuntime;
	}

	// the UI anchors at the screen edges: the camera's, which CameraControl.initialize resizes to the screen
	public Transform top { get { return CameraControl.getRuntime().top; } }
	public Transform topLeft { get { return CameraControl.getRuntime().topLeft; } }
	public Transform topRight { get { return CameraControl.getRuntime().topRight; } }
	public Transform left { get { return CameraControl.getRuntime().left; } }
	public Transform right { get { return CameraControl.getRuntime().right; } }
	public Transform bottomLeft { get { return CameraControl.getRuntime().bottomLeft; } }
	public Transform bottomRight { get { return CameraControl.getRuntime().bottomRight; } }

	// after CameraControl.initialize and, in the village, after the tribe is created ("Managers")
	public void initialize()
	{
		clearStack();
		animationTrigger.reset();

		if (statusBar != null)
		{
			statusBar.transform.parent = top;
			statusBar.initialize();
			statusBar.show();
		}
		if (naviBars != null)
		{
			naviBars.initialize(this, GameObject.Find("Managers").GetComponent<TribalManager>());
		}
		foreach (IDialogEntries group in groups())
		{
			group.initialize();
		}
	}

	// opens a group's dialog afresh (with the pop-up animation) on top of the stack
	public void open(string group, params object[] args)
	{
		animationTrigger.turnOn();
		Add(group, args);
		openLastDialog();
	}

	// puts a dialog on top of the stack; the running flow shows it with openLastDialog when it ends
	public void Add(string group, params object[] args)
	{
		stack.Add(new WindowParam(find(group), args));
	}

	// an advertisement's portal: the menu dialog entry it leads to
	public void Add(int portal)
	{
		Add("menuDialogs", portal);
	}

	// puts a dialog under the one on the screen, so that going back (popLastDialog + openLastDialog) shows it
	public void insert(string group, params object[] args)
	{
		stack.Insert(stack.Count > 0 ? stack.Count - 1 : 0, new WindowParam(find(group), args));
	}

	public void openLastDialog()
	{
		if (stack.Count == 0)
		{
			return;
		}
		WindowParam last = stack[stack.Count - 1];
		IDialogEntries group = last.targetDialog as IDialogEntries;
		if (group != null)
		{
			group.open(last.param);
		}
	}

	public void popLastDialog()
	{
		if (stack.Count > 0)
		{
			stack.RemoveAt(stack.Count - 1);
		}
	}

	public void clearStack()
	{
		stack.Clear();
	}

	// whether a dialog group's flow has the screen
	public bool isShowing()
	{
		foreach (IDialogEntries group in groups())
		{
			if (group.collider2D != null && group.collider2D.enabled)
			{
				return true;
			}
		}
		return false;
	}

	private IDialogEntries find(string group)
	{
		switch (group)
		{
			case HOUSEDIALOGS: return houseDialogs;
			case "dinoDialogs": return dinoDialogs;
			case PVEDIALOGS: return pveDialogs;
			case "pvpDialogs": return pvpDialogs;
			case "menuDialogs": return menuDialogs;
			case "storeDialogs": return storeDialogs;
		}
		Debug.LogWarning("WindowManager: no dialog group '" + group + "'");
		return null;
	}

	// the groups that this scene has
	private IEnumerable<IDialogEntries> groups()
	{
		MonoBehaviour[] all = { houseDialogs, dinoDialogs, pveDialogs, pvpDialogs, menuDialogs, storeDialogs };
		foreach (MonoBehaviour group in all)
		{
			if (group != null)
			{
				yield return (IDialogEntries)group;
			}
		}
	}
}
