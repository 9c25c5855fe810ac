/*
 * Parses cutscene JSON into read-only objects. A Cutscene holds its id, the actor names and an
 * ordered screenplay, and each ScreenplayElement holds an optional spoken line plus animations
 * grouped by actor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class CutsceneLine {
	public CutsceneLine(string speaker, string text, string icon){
		this.speaker = speaker;
		this.text = text;
		this.icon = icon;
	}

	public string speaker { get; private set; }
	public string text { get; private set; }
	public string icon { get; private set; }
}

[System.Serializable]
public class ScreenplayElement {
	public ScreenplayElement(JsonData data){
		// Elements without a line key get a null line, so consumers must check it before reading.
		if(((IDictionary)data).Contains("line")){
			line = new CutsceneLine(
				JsonToValue.String(data["line"], "speaker", string.Empty),
				JsonToValue.String(data["line"], "text", string.Empty),
				JsonToValue.String(data["line"], "icon", string.Empty)
			);
		}else{
			this.line = null;
		}
		
		anim = new Dictionary<string, List<string>>();
		if(((IDictionary)data).Contains("anim")){
			string key;
			// Each anim entry is a one-key object mapping an actor to an action, and entries are
			// grouped by that key. For example, [{"A":"walk"},{"B":"jump"},{"A":"wave"}] gives
			// anim[A] = [walk, wave] and anim[B] = [jump].
			for(int i=0;i<data["anim"].Count;i++){
				key = getFirstKey(data["anim"][i]);
				if(!anim.ContainsKey(key)){
					anim.Add(key, new List<string>());
				}
				anim[key].Add(JsonToValue.String(data["anim"][i], key, string.Empty));
			}
		}
	}

	public CutsceneLine line { get; private set; }
	/// <summary>anim[角色] = 動作</summary>
	public Dictionary<string, List<string>> anim { get; private set; }

	/// <summary>
	/// Returns the first key in enumeration order; an empty object yields an empty string, which
	/// then becomes the grouping key.
	/// </summary>
	private string getFirstKey(JsonData data){
		foreach(string key in ((IDictionary)data).Keys){
			return key;
		}
		return string.Empty;
	}
}

[System.Serializable]
public class Cutscene {
	public Cutscene(JsonData data){
		id = JsonToValue.String(data, "id", string.Empty);
		actors = JsonToValue.StringArray(data, "Actors");

		// The array keeps the JSON order, so the screenplay plays in file order.
		screenplay = new ScreenplayElement[data["Screenplay"].Count];
		for(int i=0;i<data["Screenplay"].Count;i++)
		{
			screenplay[i] = new ScreenplayElement(data["Screenplay"][i]);
		}
	}

	public string id { get; private set; }
	public string[] actors { get; private set; }
	public ScreenplayElement[] screenplay { get; private set; }
}
