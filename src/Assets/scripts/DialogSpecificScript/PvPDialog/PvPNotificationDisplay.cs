/*
 * Shows one entry of a PvP log list: the other player's level, name, country marks, how long ago
 * the attack was, and the summon points and coins lost. Call `initialize` first; it finds the
 * child widgets by name, wires the revenge button and hides the row. `setItem` stores the record
 * that `updateInfo`, `rollAnim`, `endRollAnim` and the revenge handler all read, so it must run
 * before any of them. Only `updateInfo` checks for a missing record. A revenge tap hands that
 * stored record to the owning `PvPNotificationDialog`.
 */
using UnityEngine;
using System.Collections;

public class PvPNotificationDisplay : UIIcon {
	private DatabaseManager dbManager;
	private PvPNotificationDialog pvpNotificationDialog;

	private UILabel attackerLevelLabel;
	private TextMeshEx attackNameLabel;
	private SpriteRenderer countryMark;
	private SpriteRenderer realCountryMark;
	private UILabel timeLabel;
	private UILabel summonPointAmount;
	private UILabel coinAmount;
	private UIButton revengeBtn;

	private PvPlogSummaryInfoObject data;

	public void initialize(PvPNotificationDialog pvpNotificationDialog)	{
		dbManager = DatabaseManager.getRuntime ();

		this.pvpNotificationDialog = pvpNotificationDialog;

		attackerLevelLabel = transform.Find ("AttackerLevel").GetComponent<UILabel> ();
		attackNameLabel = transform.Find ("AttackerName").GetComponent<TextMeshEx>();
		countryMark = transform.Find ("CountryMark").GetComponent<SpriteRenderer> ();
		realCountryMark = transform.Find ("RealCountryMark").GetComponent<SpriteRenderer> ();
		timeLabel = transform.Find ("Time").GetComponent<UILabel> ();
		summonPointAmount = transform.Find ("SPAmount").GetComponent<UILabel> ();
		coinAmount = transform.Find ("GoldAmount").GetComponent<UILabel> ();
		revengeBtn = transform.Find ("Revenge").GetComponent<UIButton> ();

		// The button caption is set once here from the locale table, not on each refresh.
		revengeBtn.transform.Find ("Label").GetComponent<TextMeshEx> ().setText (dbManager.localeString("dialogs", "revenge"));

		UIEventListener revengeBtnListener = revengeBtn.GetComponent<UIEventListener>();
		revengeBtnListener.OnTapDelegateList += startRevenge;
		revengeBtnListener.OnPressEndDelegateList += startRevenge;
		
		hide();
	}

	public void setItem(PvPlogSummaryInfoObject data)	{
		this.data = data;
	}

	/// <summary>
	/// Counts both loss labels up from zero over 0.9 seconds, yielding once per frame. Each rate is
	/// the total divided by 0.9, so defLoseSP 90 gives 100 per second, and a 0.1 s frame adds 10.
	/// </summary>
	public IEnumerator rollAnim()	{
		const float lastTime = 0.9f;
		float t = lastTime;

		float sp = 0f;
		float spRate = data.defLoseSP / lastTime;
		float coin = 0f;
		float coinRate = data.defLoseCoin / lastTime;

		summonPointAmount.text = "0";
		coinAmount.text = "0";

		// The last frame can stop short of or pass the totals, so the exact values are written
		// after the loop.
		while(t > 0)	{
			sp += spRate * Time.deltaTime;
			coin += coinRate * Time.deltaTime;

			summonPointAmount.text = Mathf.FloorToInt(sp).ToString();
			coinAmount.text = Mathf.FloorToInt(coin).ToString();
			
			t -= Time.deltaTime;
			yield return null;
		}

		summonPointAmount.text = data.defLoseSP.ToString();
		coinAmount.text = data.defLoseCoin.ToString();
	}

	public void updateInfo()	{
		if (data == null)
			return;
		
		attackerLevelLabel.text = data.attackerLv.ToString();
		attackNameLabel.setText (data.attackerName);


		// Format "0" writes the country number with no decimals.
		countryMark.sprite = Resources.Load<Sprite> ("Totem/Textures/CountryMark_" + data.attackerCountry.ToString("0"));

		
        Sprite countrySprite = Resources.Load<Sprite> ("UI/MenuDialog/Textures/Country/" + data.attackerCountryName);

        // A country name with no matching texture falls back to the "Secret" sprite.
        if (countrySprite == null)
            realCountryMark.sprite = Resources.Load<Sprite>("UI/MenuDialog/Textures/Country/Secret");
        else
            realCountryMark.sprite = countrySprite;

		// Multiplying by 10000 turns the millisecond difference into TimeSpan ticks of 100 ns.
		System.TimeSpan span = new System.TimeSpan(((long)DatabaseManager.now - data.startTime) * 10000L);

		string timeString = string.Empty;
		
		// Over one day shows only whole days, so 50 hours gives "2D". Otherwise hours appear only
		// past one hour, and minutes are always added: 90 minutes gives "1H30M".
		if(span.TotalDays > 1 )	{
			timeString += Mathf.FloorToInt(((float)span.TotalDays)).ToString() + "<color=#808080ff>D</color>";
		}else	{
			if(span.TotalHours > 1)	{
				timeString += span.Hours.ToString() + "<color=#808080ff>H</color>";
			}
			timeString += span.Minutes.ToString() + "<color=#808080ff>M</color>";
		}

		timeLabel.text = timeString + " AGO";
		
		// A record already avenged disables the button component and greys its label. Any other
		// record re-enables it and makes the label white, since rows are reused.
		if(data.revenged)	{
			revengeBtn.enabled = false;
			revengeBtn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1);
		}else	{
			revengeBtn.enabled = true;
			revengeBtn.transform.Find("Label").GetComponent<TextMesh>().color = new Color(1,1,1,1);
		}
	}

	/// <summary>
	/// Writes the final totals at once; used for rows that skip the count-up.
	/// </summary>
	public void endRollAnim()	{
		summonPointAmount.text = data.defLoseSP.ToString();
		coinAmount.text = data.defLoseCoin.ToString();
	}

	private void startRevenge(GameObject go)	{
		pvpNotificationDialog.startRevenge(data);
	}
}
