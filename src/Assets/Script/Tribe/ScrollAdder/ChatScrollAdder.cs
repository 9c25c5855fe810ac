/*
 * Renders the chat log as one text block and sizes the scroll content to fit it. The content
 * height is the larger of the text height and the field height, and y is offset by the excess, so
 * 5 units of text in a 3-unit field give y 2. Unchanged text skips all of this.
 */
using UnityEngine;

public class ChatScrollAdder : UIScrollFieldAdder 
{
    private TextMeshEx text;

    public override void initializingAdder()
    {
        base.initializingAdder();
        text = content.transform.Find("Text").GetComponent<TextMeshEx>();
    }

    public void setText(string t) {
        if (text.text == t) {
            return;
        }

        text.setText(t);
        float y = text.renderer.bounds.size.y;
        content.width = scrollField.width;
        if (y > scrollField.height) {
            content.height = y;
        }
        else {
            content.height = scrollField.height;
        }
        
        content.transform.localPosition = new Vector3 (0, content.height - scrollField.height, -0.1f);
    }
}
