/*
 * Shows a yes/no prompt for a soulgem cost and passes the answer to a caller that runs open as a
 * coroutine. open fills in the text and cost, resets result, shows the dialog and checks result
 * once per frame. The yes and no handlers end that wait by setting result to 1 or 0, after which
 * the callback receives the value and the dialog hides. While visible, Update keeps the dialog
 * just in front of the main camera.
 */
using UnityEngine;
using System.Collections;

public class ConfirmSpendSoulgemDialog : UIDialog
{
    private TextMeshEx label;
    private UILabel cost;
    private UIIcon soulgemIcon;

    private UIButton yesBtn;
    private UIButton noBtn;

    public int result = -1; // -1: none, 0: no, 1: yes

    public override void initialize()
    {
        label = transform.Find ("Label").GetComponent<TextMeshEx> ();
        cost = transform.Find ("YesButton/CostLabel").GetComponent<UILabel> ();
        soulgemIcon = transform.Find ("YesButton/Gold_Small").GetComponent<UIIcon> ();

        yesBtn = transform.Find ("YesButton").GetComponent<UIButton>();
        yesBtn.GetComponent<UIEventListener> ().OnTapDelegateList += yes;
        yesBtn.GetComponent<UIEventListener> ().OnPressEndDelegateList += yes;

        noBtn = transform.Find ("NoButton").GetComponent<UIButton>();
        noBtn.GetComponent<UIEventListener> ().OnTapDelegateList += no;
        noBtn.GetComponent<UIEventListener> ().OnPressEndDelegateList += no;

        hide();
    }

    void Update() {

        if (!isHiding()) {
            trackCamera();
        }
    }

    void trackCamera() {

        Vector3 pos = Camera.main.transform.position;
        pos.z += 1;
        transform.position = pos;
    }

    public IEnumerator open(string text, int soulgemCost, System.Action<int> res) {
        trackCamera();

        // text is used as a format string with the cost as argument {0}, so "Spend {0}?" with 30
        // becomes "Spend 30?".
        label.setText (string.Format (text, soulgemCost));
        cost.text = soulgemCost.ToString ();
        UILabel.centerWithIcon (soulgemIcon, cost, yesBtn.transform.position + Vector3.back * 0.1f, 0.08f);

        // result still holds the last answer, so without this reset a second open would return at
        // once with the old value.
        result = -1;

        show ();

        while(true) {
            if (result != -1) {
                break;
            }
            yield return null;
        }

        res (result);
        hide();
    }

    public void yes(GameObject go) {
        result = 1;
    }

    public void no(GameObject go) {
        result = 0;
    }
}
