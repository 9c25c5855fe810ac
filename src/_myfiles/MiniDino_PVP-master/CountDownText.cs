/*
 * Counts countDownTime down to zero on a TextMesh and pulses the digit once per second. Each pulse
 * restarts at font size 1 and full opacity, then grows the font by 5 per frame and fades alpha by
 * elapsed time. startCountDown arms it, stopCountDown halts it, and it stops itself at 0.
 */
using UnityEngine;

public class CountDownText : MonoBehaviour
{

    TextMesh texts;
    /// <summary>
    /// Starts negative so the first armed frame goes straight to a pulse reset.
    /// </summary>
    float timer=-1;
    bool inCountDown;
    public Transform inCountDownText;
    public float countDownTime = 3;
    // Use this for initialization
    void Start()
    {
        // initialize is public so callers can set up the text before Start, and Start skips it
        // when that is already done; inCountDownText must be assigned first.
        if (texts==null) initialize();
    }

    // Update is called once per frame
    void Update()
    {
        if (!inCountDown|| countDownTime <= 0) return;
        if (timer < 0)
        {
            restCountDownText();
            return;
        }
        timer -= Time.deltaTime;
        countDownTime -= Time.deltaTime;
        if(countDownTime<0)
        {
            countDownTime = 0;
            inCountDown = false;
        }
        // FloorToInt means a 3 second count shows "2" right after the first frame (2.98 becomes
        // "2") and "0" on its last frame.
        setTextString(Mathf.FloorToInt(countDownTime).ToString());
        texts.fontSize += 5;
        Color color = texts.color;
        color.a -= Time.deltaTime;
        texts.color = color;  
    }

    public void initialize()
    {
        texts =inCountDownText.GetComponent<TextMesh>();
        texts.color = Color.red;
    }

    public void setTextString(string _text)
    {
        texts.text = _text;
    }
    public void setTextColor(Color _color)
    {
        texts.color = _color;
    }
    public void setTextEnabled(bool _enabled)
    {
        texts.GetComponent<Renderer>().enabled=_enabled;
    }
    public void startCountDown()
    {
        inCountDown = true;
        restCountDownText();
    }
    public void stopCountDown()
    {
        inCountDown=false;
    }

    void restCountDownText()
    {
        timer = 1;
        texts.fontSize = 1;
        Color color = inCountDownText.GetComponent<TextMesh>().color;
        color.a = 1;
        texts.color = color;
    }
}
