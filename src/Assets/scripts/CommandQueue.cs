/*
 * Holds commands so that the waiting one with the lowest priority value, and the oldest among
 * equals, is found next.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommandQueue
{
	private List<DBCommandBase> queue = new List<DBCommandBase>();
	
	public void push(DBCommandBase cmd)
	{
		// Inserting before the first item of equal or lower value keeps the list descending.
		// Pushing A(100), B(10), C(100) gives C, A, B, and FindLast picks B.
		int index = queue.FindIndex(x => x.priority <= cmd.priority);
		if(index == -1)
			queue.Add(cmd);
		else
			queue.Insert(index, cmd);
	}
	
	public void clear()
	{
		queue.Clear();
	}
	
	public DBCommandBase firstWaitingCommand ()
	{
		if(queue.Count == 0) return null;
		return queue.FindLast (x => x.executing == DBCommandBase.Status.waiting);
	}
	
	public void clearCompletedCommand()
	{
		if(queue.Count == 0) return ;
		queue.RemoveAll (x => x.executing == DBCommandBase.Status.completed);
	}
	
	public int countExecutingCommand ()
	{
		if(queue.Count == 0) return 0;
		return queue.FindAll (x => x.executing == DBCommandBase.Status.executing).Count;
	}
}
