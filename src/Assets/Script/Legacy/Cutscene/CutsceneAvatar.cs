/*
 * Cutscene actor that initializes its People component from the avatar data, which may be null,
 * and the country, then advances sAnim every frame.
 */
using UnityEngine;

public class CutsceneAvatar : CutsceneNPC {
	private People people;
	public int country;
	
	public PeopleInfoObject avatar;	// can be null
	
	public override void initialize(CutscenePlayer cutscenePlayer) {
		base.initialize(cutscenePlayer);
		
		people = GetComponent<People>();
		people.initialize(avatar, country);
	}
	
	void Update() {
		sAnim.Update(Time.deltaTime);
	}
}
