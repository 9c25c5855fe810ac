/*
 * Base class for cutscene participants. perform starts the anim coroutine by name, subclasses
 * override anim and getActionPriority, and setToEnd stops that coroutine to skip ahead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CutsceneActor : MonoBehaviour {
	protected CutscenePlayer cutscenePlayer { get; private set; }
	public float ete { get; protected set; }	//estimate time of end

	public virtual void initialize(CutscenePlayer cutscenePlayer){
		this.cutscenePlayer = cutscenePlayer;
	}

	/// <summary>
	/// 角色做動作
	/// 如果有不同的動作要做，選prior最高的做，未定義的opt最低
	/// </summary>
	public virtual void perform(List<string> actions){
		// Started by name because StopCoroutine with a string stops only coroutines that were
		// started with the same string.
		StartCoroutine("anim");
	}
	
	protected virtual int getActionPriority(string action)
	{
		Debug.LogWarning ("CutsceneActor: Get undefined cutscene action for " + transform.name + " (" + action + ")");
		// Callers keep the lowest number, so int.MaxValue ranks undefined actions last.
		return int.MaxValue;
	}
	
	protected virtual IEnumerator anim()
	{
		yield return null;
	}

	public virtual void setToEnd() {
		StopCoroutine("anim");
	}
}
