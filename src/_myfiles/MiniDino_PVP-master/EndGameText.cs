/*
 * Hides the VictoryText and LoseText child labels in Start; victoryShow or loseShow then turns one
 * on, and both need Start to have run first.
 */
using UnityEngine;

public class EndGameText : MonoBehaviour {

    Transform victoryText, loseText;
    // Use this for initialization
    void Start ()
    {
        victoryText = transform.FindChild("VictoryText");
        loseText = transform.FindChild("LoseText");
        victoryText.GetComponent<Renderer>().enabled = false;
        loseText.GetComponent<Renderer>().enabled = false;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    public void victoryShow()
    {
        victoryText.GetComponent<Renderer>().enabled = true;
    }
    public void loseShow()
    {
        loseText.GetComponent<Renderer>().enabled = true;
    }
}
