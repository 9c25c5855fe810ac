/*
 * Bundles a dialog target with arguments, keeping them only when the target is an IDialogEntries;
 * the copy constructor shares the same array.
 */
using UnityEngine;

public class WindowParam 
{
	public object targetDialog;
	
	public object[] param = new object[]{};

	public WindowParam(object targetDialog, params object[] param)
	{
		if(targetDialog is IDialogEntries)
		{
			this.targetDialog = targetDialog;
			this.param = param;
		}
	}

	public WindowParam(WindowParam other)
	{
		this.targetDialog = other.targetDialog;
		this.param = other.param;
	}

}
