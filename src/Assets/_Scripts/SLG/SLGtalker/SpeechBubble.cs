/*
 * Shows the given text through the TextMeshEx on the SpeechBubble/Info grandchild.
 */
using UnityEngine;

public class SpeechBubble : MonoBehaviour {
    public void initialize(string content)
    {
        transform.Find("SpeechBubble").Find("Info").GetComponent<TextMeshEx>().setText(content);
    }       
}
