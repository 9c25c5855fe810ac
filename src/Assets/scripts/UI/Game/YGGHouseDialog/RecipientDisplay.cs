/*
 * One selectable friend row in the recipient list. setItem binds a friend and fills the name,
 * country mark, level and picture. Tapping the checkbox flips selected and raises selectChange
 * with +1 or -1, so the owner can keep a running count. The selected flag is kept when the row is
 * bound to another friend.
 */
using UnityEngine;

public class RecipientDisplay : UIIcon
{	
	private DatabaseManager dbManager;
	
	private SpriteRenderer friendIcon;
	private TextMeshEx friendName;
	private SpriteRenderer countryMark;
	private UILabel levelLabel;
	private UIIcon checkbox;
	public	UIIcon checkIcon;
	private UIIcon fbFriendHint;
	
	public FriendInfoObject data = null;
	
	public bool selected = false;

	public delegate void selectedNum(int i);
	public event selectedNum selectChange;
	
	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		
		friendIcon = transform.Find("FriendIcon").GetComponent<SpriteRenderer>();
		friendName = transform.Find("FriendName").GetComponent<TextMeshEx>();
		countryMark = transform.Find("CountryMark").GetComponent<SpriteRenderer>();
		levelLabel = transform.Find("Level").GetComponent<UILabel>();
		checkbox = transform.Find("Checkbox").GetComponent<UIIcon>();
		checkIcon = transform.Find("Checkbox/Confrim").GetComponent<UIIcon>();
		fbFriendHint = transform.Find("FBFriendHint").GetComponent<UIIcon>();
		
		UIEventListener buttonListener = checkbox.GetComponent<UIEventListener>();
		buttonListener.OnTapDelegateList += toggleCheck;
		buttonListener.OnPressEndDelegateList += toggleCheck;
	}
	
	public void setItem(FriendInfoObject friendData)
	{
		// Binding the same friend again, matched by showId, is skipped, so no reload or picture
		// download is repeated.
		if(data != null && data.showId == friendData.showId)
			return;
		
		data = friendData;
		updateInfo();
	}

	private void updateInfo()
	{
		if(data == null)
		{
			return;
		}
		
		// Clearing the sprite first keeps the previous friend's picture from showing while a
		// download runs.
		friendIcon.sprite = null;
		
		friendName.setText(data.name);
		countryMark.sprite = Resources.Load<Sprite>("Totem/Textures/CountryMark_" + data.country.ToString());
		levelLabel.text = "LV:" + data.tribalLevel;
		
		// A picture URL leads to a downloaded image scaled to 0.35. Otherwise the totem top sprite
		// is loaded, with totemId padded to three digits, so 7 becomes 007.
		if(data.fbImageURL.Contains("https://") == true)
		{
			friendIcon.transform.localScale = new Vector3(0.35f, 0.35f, 1);
			
			StartCoroutine(dbManager.socialHub.getFBimage(data.fbImageURL, (x)=>{ friendIcon.sprite = x; }));
		}
		else
		{
			friendIcon.transform.localScale = new Vector3(1, 1, 1);
			friendIcon.sprite = Resources.Load<Sprite>("Totem/Textures/TotemTop_" + data.totemId.ToString("000"));
		}
		fbFriendHint.hide();
		
		if(selected == true)
			checkIcon.show();
		else
			checkIcon.hide();
	}

	/// <summary>
	/// Each toggle raises selectChange exactly once: +1 when selecting and -1 when clearing.
	/// </summary>
	public void toggleCheck(GameObject go)
	{
		if(selected == true)
		{
			checkIcon.hide();
			selected = false;
			selectChange(-1);
		}
		else
		{
			checkIcon.show();
			selected = true;
			selectChange(+1);
		}
	}
	
	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
	{
		checkIcon.setCutoff(_cutoff, _cutoffArea);
		fbFriendHint.setCutoff(_cutoff, _cutoffArea);
		base.setCutoff(_cutoff, _cutoffArea);
	}

	public override void show()
	{
		updateInfo();
		base.show ();
	}
	
	public override void hide()
	{
		checkIcon.hide();
		fbFriendHint.hide();
		base.hide();
		// The picture is cleared here, and the next show draws it again through updateInfo.
		friendIcon.sprite = null;
	}
}
