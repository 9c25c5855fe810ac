/*
 * Shows the coin profit building up in its parent SLGHouse: a bar filled to profit/limit, the time
 * left until full and a "current/limit" label centred with a coin icon. initialize must run first;
 * a house whose profitLimit is zero or less gets the bubble hidden, and otherwise taps and
 * press-ends call slgHouse.harvest.
 */
using UnityEngine;

public class HarvestCoinBubble : MonoBehaviour {

    private SLGHouse slgHouse;
    private TextMesh timeLeftLabel;
    private UILabel profitLabel;
    private UIIcon coinIcon;
    private HealthBar progressBar;

    public void initialize(float currentProfit) {
        slgHouse = transform.parent.GetComponent<SLGHouse>();
        timeLeftLabel = transform.FindChild("TimeLeft").GetComponent<TextMesh>();
        profitLabel = transform.FindChild("Profit").GetComponent<UILabel>();
        coinIcon = transform.FindChild("Gold_Small").GetComponent<UIIcon>();
        progressBar = GetComponent<HealthBar>();

        if (slgHouse.house.profitLimit <= 0)
        {
            hide();
        }
        else
        {
            float hp = currentProfit / slgHouse.house.profitLimit;
            progressBar.initialize(hp);
            updateProfit(currentProfit);
            GetComponent<UIEventListener>().OnTapDelegateList += slgHouse.harvest;
            GetComponent<UIEventListener>().OnPressEndDelegateList += slgHouse.harvest;
        }
    }

    public void updateProfit(float currectProfit) {
        if (slgHouse.house.profitLimit <= 0)
        {
            hide();
            return;
        }
        float peopleNum = slgHouse.house.peopleInHouse.Count;
        float profitLimit = slgHouse.house.profitLimit;
        float profitBasis = slgHouse.house.profitBasis;

        // Without housed people nothing accrues, so the time shows dashes and the division below
        // is skipped.
        string time = "-:--:--";

        if (peopleNum > 0)
        {
            // Remaining profit divided by profitBasis and head count gives minutes; e.g. limit
            // 100, profit 40, basis 2 and 3 people give 60/2/3 = 10 minutes, which shows
            // "0:10:00".
            float fulfullTime = (profitLimit - currectProfit) / profitBasis / peopleNum;
            // Minutes times 60*1000 give milliseconds, and times 10000 give TimeSpan ticks.
            long ticks = Mathf.FloorToInt(fulfullTime * 60 * 1000) * 10000L;
            System.TimeSpan ts = new System.TimeSpan(ticks);
            // Hours come from TotalHours, so waits beyond a day show e.g. "25:00:00".
            time = System.String.Format("{0:0}:{1:00}:{2:00}", Mathf.FloorToInt((float) ts.TotalHours), ts.Minutes, ts.Seconds);
        }
        progressBar.HP = currectProfit / profitLimit;
        timeLeftLabel.text = time;
        profitLabel.text = Mathf.FloorToInt(currectProfit).ToString() + "/" + profitLimit;
        UILabel.centerWithIcon(coinIcon, profitLabel, new Vector3(timeLeftLabel.transform.position.x, profitLabel.transform.position.y, profitLabel.transform.position.z), 0.08f);
    }

    void OnMouseUp () {
        // Every release adds a new BouncyEffect component and plays the collect sound.
        gameObject.AddComponent<BouncyEffect>().begin(0.6f, 3.5f, 3.5f, 0.08f, -0.1f);
        SFXspeaker.play(gameObject, "coin_collect");
    }


    public void show () {
        progressBar.show();
        GetComponent<Collider2D>().enabled = true;
        timeLeftLabel.GetComponent<Renderer>().enabled = true;
        profitLabel.show();
        coinIcon.show();
    }

    public void hide () {
        progressBar.hide();
        GetComponent<Collider2D>().enabled = false;
        timeLeftLabel.GetComponent<Renderer>().enabled = false;
        profitLabel.hide();
        coinIcon.hide();
    }
}
