/*
 * Shows the summon points building up in its parent SLGTotem, working like the coin bubble except
 * that the limit comes from slgTotem.getProfitLimit and always fills evenly over one day. Taps and
 * press-ends call slgTotem.harvest.
 */
using UnityEngine;

public class HarvestSummonPointBubble : MonoBehaviour {
	
	private SLGTotem slgTotem;
	private TextMesh timeLeftLabel;
    private UILabel profitLabel;
    private UIIcon spIcon;
	private HealthBar progressBar;
	
	public void initialize(float currentProfit) {
		slgTotem = transform.parent.GetComponent<SLGTotem>();
		timeLeftLabel = transform.FindChild("TimeLeft").GetComponent<TextMesh>();
		profitLabel = transform.FindChild("Profit").GetComponent<UILabel>();
        spIcon = transform.FindChild("CallPoint_Small").GetComponent<UIIcon>();
		progressBar = GetComponent<HealthBar>();

		progressBar.initialize(currentProfit / slgTotem.getProfitLimit());
		
		updateProfit(currentProfit);
        UIEventListener listener = GetComponent<UIEventListener>();
        listener.OnTapDelegateList += slgTotem.harvest;
        listener.OnPressEndDelegateList += slgTotem.harvest;
	}
	
	public void updateProfit(float currectProfit) {
		float profitLimit = slgTotem.getProfitLimit();
		// Rate per millisecond: a day is 86,400,000 ms, so a full refill always takes 24 hours,
		// e.g. a half-full totem shows "12:00:00".
		float profitBasis = profitLimit / (24 * 60 * 60 * 1000);
		
		float fulfullTime = (profitLimit - currectProfit)/ profitBasis;
		// fulfullTime is already in milliseconds, so only the factor 10000 to ticks is applied.
		long ticks = Mathf.FloorToInt(fulfullTime) * 10000L;
		System.TimeSpan ts = new System.TimeSpan(ticks);
		string time = System.String.Format("{0:0}:{1:00}:{2:00}", Mathf.FloorToInt((float) ts.TotalHours), ts.Minutes, ts.Seconds);

		progressBar.HP = currectProfit / profitLimit;
		timeLeftLabel.text = time;
		profitLabel.text = Mathf.FloorToInt(currectProfit).ToString()+"/"+Mathf.FloorToInt(profitLimit);
        UILabel.centerWithIcon(spIcon, profitLabel, new Vector3(timeLeftLabel.transform.position.x, profitLabel.transform.position.y, profitLabel.transform.position.z), 0.08f);
	}

    void OnMouseUp () {
        // Every release adds a new BouncyEffect component and plays the coin collect sound.
        gameObject.AddComponent<BouncyEffect>().begin(0.6f, 3.5f, 3.5f, 0.08f, -0.1f);
        SFXspeaker.play(gameObject, "coin_collect");
    }
}
