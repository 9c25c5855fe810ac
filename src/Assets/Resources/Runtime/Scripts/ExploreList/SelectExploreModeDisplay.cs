/*
 * Item display whose parameterless initialize calls initialize(true).
 */
using UnityEngine;

public class SelectExploreModeDisplay : ItemDisplay 
{
	public void initialize()
	{	initialize(true);	}
	
	public override void hide()
	{
		base.hide();
	}
}
