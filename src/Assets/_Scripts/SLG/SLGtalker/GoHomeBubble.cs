/*
 * Writes the given text into the TextMesh on the child named Label.
 */
using UnityEngine;

public class GoHomeBubble : MonoBehaviour {
    public void initialize(string x)
    {
        transform.Find("Label").GetComponent<TextMesh>().text = x;
    }
}
