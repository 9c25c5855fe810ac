/*
 * Trigger is a one-shot flag: turnOn sets it, and isOn reads it and clears it in the same call.
 * wait() yields each frame until it sees the flag, which consumes it. The turnOn overloads ignore
 * their arguments so that they fit several callback signatures.
 */
using UnityEngine;
using System.Collections;

namespace CoroutineUtility{
	public class Trigger{

		private bool b = false;
		public bool isOn(){
			if(b) { b = false; return true;}
			return false;
		}
		public void reset(){
			b = false;
		}
		public void turnOn(){
			b = true;
		}
		public void turnOn(GameObject go){
			turnOn();
		}
		public void turnOn(GameObject go, float delta){
			turnOn();
		}
		public void turnOn(GameObject go, Vector2 delta){
			turnOn();
		}
		public IEnumerator wait(){
			while(!isOn()){ yield return null; }
		}
	}
	
	public static class MonoBehaviourEX{
	    public static void StartCoroutineEx(this MonoBehaviour obj)
	    {
	    }
	}
}
