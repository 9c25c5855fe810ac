/*
 * Drives a three-way country picker. initialize lays out three overlapping backgrounds and their
 * logos using the screen and sprite widths, builds reusable iTween parameter tables, and wires
 * taps and press-ends on the backgrounds and confirm buttons. A tap sets currentSelect and slides
 * the backgrounds and logos so the chosen one is exposed. When the slide tweens finish, moveBGEnd
 * shows that country's confirm button. Confirming hides the overlay widgets and plays the finish
 * tweens, whose logo callback raises finishSelectEvent with the chosen number. fadeoutAnimation
 * and the Spine event hook then play the glow, the fade-out clip and a camera fade to white.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectCountryPanel : MonoBehaviour {
    /// <summary>
    /// Looked up by object name in initialize before initInfo reads localized strings from it, so
    /// initialize must run before anything that needs text.
    /// </summary>
    private DatabaseManager dbManager;
    
    public UIIcon country1;
    public UIIcon country2;
    public UIIcon country3;

    public UIIcon countryLogo1;
    public UIIcon countryLogo2;
    public UIIcon countryLogo3;

    public UIIcon recomand1;
    public UIIcon recomand2;
    public UIIcon recomand3;
    
    public UILabel recomandLabel1;
    public UILabel recomandLabel2;
    public UILabel recomandLabel3;

    public UIIcon title1;
    public UIIcon title2;
    public UIIcon title3;
    
    public UILabel titleLabel1;
    public UILabel titleLabel2;
    public UILabel titleLabel3;

	public PvEGiftDisplay giftDisplay1;
	public PvEGiftDisplay giftDisplay2;
	public PvEGiftDisplay giftDisplay3;

    public UIButton comfirm1;
    public UIButton comfirm2;
    public UIButton comfirm3;

    public TextMeshEx comfirmLabel1;
    public TextMeshEx comfirmLabel2;
    public TextMeshEx comfirmLabel3;

    public SpriteRenderer glow1;
    public SpriteRenderer glow2;
    public SpriteRenderer glow3;

    public SkeletonAnimation fadeOut1;
    public SkeletonAnimation fadeOut2;
    public SkeletonAnimation fadeOut3;

    /// <summary>
    /// World widths set in initialize; every slide, stack and off-screen target below is derived
    /// from them.
    /// </summary>
    private float screenWidth;
    private float bgWidth;

    /// <summary>
    /// Slide targets for backgrounds 2 and 3 only, because country1 is never tweened during
    /// selection.
    /// </summary>
    private Vector3 leftBGPosition2;
    private Vector3 leftBGPosition3;

    private Vector3 rightBGPosition2;
    private Vector3 rightBGPosition3;

    /// <summary>
    /// Off-screen targets used after confirming, for the countries numbered above the chosen one.
    /// </summary>
    private Vector3 outsidePosition2;
    private Vector3 outsidePosition3;

    /// <summary>
    /// iTween parameter tables built once in initialize and reused for every tween; the left and
    /// right ones call moveBGEnd on completion, the out ones do not.
    /// </summary>
    private Hashtable leftAniHash2;
    private Hashtable leftAniHash3;
    private Hashtable rightAniHash2;
    private Hashtable rightAniHash3;
    private Hashtable outAniHash2;
    private Hashtable outAniHash3;

    /// <summary>
    /// Logo x targets when a logo is at or left of the chosen one: -gapWidth, 0 and gapWidth.
    /// </summary>
    private float logoX1;
    private float logoX2;
    private float logoX3;

    private Hashtable logoLeftAniHash1;
    private Hashtable logoLeftAniHash2;
    private Hashtable logoLeftAniHash3;
    private Hashtable logoRightAniHash2;
    private Hashtable logoRightAniHash3;
    
    
    /// <summary>
    /// Both move to the origin; only the callback variant calls finishEnd, and it is given to the
    /// chosen logo alone so the event fires once per confirm.
    /// </summary>
    private Hashtable finishHash;
    private Hashtable finishHashWithCallback;

    private CameraControl cameraCtrl;
    
    /// <summary>
    /// -1 means nothing chosen; otherwise 1 to 3, matching the Country_N object names.
    /// </summary>
    private int currentSelect = -1;

    public int recomandCountry = -1;
    /// <summary>
    /// Each logo's z is one less than its background's, and the values fall from country1 to
    /// country3, which keeps the layers in a fixed order while x is tweened.
    /// </summary>
    private float zorder1 = 6;
    private float zorder2 = 4;
    private float zorder3 = 2;

    private float zorderLogo1 = 5;
    private float zorderLogo2 = 3;
    private float zorderLogo3 = 1;

    /// <summary>
    /// Shared by every slide and finish tween built in initialize.
    /// </summary>
    private float aniTime = 0.7f;
    private float aniDelayTime = 0.1f; 

    /// <summary>
    /// Width of the strip each background keeps visible when backgrounds stack at an edge.
    /// </summary>
    private float gapWidth = 1.5f;

    /// <summary>
    /// Raised by finishEnd with the chosen country number once the confirm tween completes.
    /// </summary>
    public delegate void finishSelectDelegate(int select);
    public event finishSelectDelegate finishSelectEvent;

    public void initialize()
    {
        dbManager = GameObject.Find("Database").GetComponent<DatabaseManager>();

        Rect screenRect = CameraControl.screenBoundary;
        screenWidth = screenRect.width;

        cameraCtrl = CameraControl.getRuntime();

        //背景初始化
        Vector3 bgSize = country1.GetComponent<SpriteRenderer>().sprite.bounds.size;
        // country1's sprite width times its scale is used for all three backgrounds.
        Vector3 bgScale = country1.transform.localScale;
        bgWidth = bgSize.x * bgScale.x;

        //背景位移坐标

        rightBGPosition2 = new Vector3((float)(bgWidth / 2f + (screenWidth / 2f - gapWidth * 2)), 0f, zorder2);
        // Example with screenWidth 10, bgWidth 12, gapWidth 1.5: right targets are 8 for country2
        // and 9.5 for country3, left targets are 2.5 and 4, and the start positions below are 1,
        // about 4.34 and about 7.66, so stacked backgrounds sit one gap apart next to country1 at
        // 1.
        rightBGPosition3 = new Vector3((float)(bgWidth / 2f + (screenWidth / 2f - gapWidth)), 0f, zorder3);

        leftBGPosition2 = new Vector3((float)(bgWidth / 2f - (screenWidth / 2f - gapWidth)), 0, zorder2);
        leftBGPosition3 = new Vector3((float)(bgWidth / 2f - (screenWidth / 2f - gapWidth * 2)),0, zorder3);

        // Start layout spreads the backgrounds about a sixth of a screen either side of bgWidth/2;
        // country1 is placed where it stays.
        country1.transform.localPosition = new Vector3(bgWidth / 2 - screenWidth / 2, 0, zorder1);
        country2.transform.localPosition = new Vector3((float)(bgWidth / 2 - screenWidth * 0.166), 0, zorder2);
        country3.transform.localPosition = new Vector3((float)(bgWidth / 2 + screenWidth * 0.166), 0, zorder3);
        
        // Only x and y are given, so each background keeps the z set at layout while it moves.
        leftAniHash2 = iTween.Hash("x",leftBGPosition2.x,"y",leftBGPosition2.y,
								  "easeType","easeOutExpo","loopType","none","delay",aniDelayTime,
								  "time",aniTime,"oncomplete","moveBGEnd","oncompletetarget",gameObject);
		
		leftAniHash3 = iTween.Hash("x",leftBGPosition3.x,"y",leftBGPosition3.y,
								  "easeType","easeOutExpo","loopType","none","delay",aniDelayTime,
								  "time",aniTime,"oncomplete","moveBGEnd","oncompletetarget",gameObject);
		
		rightAniHash2 = iTween.Hash("x",rightBGPosition2.x,"y",rightBGPosition2.y,
									"easeType","easeOutExpo","loopType","none","delay",aniDelayTime,
									"time",aniTime,"oncomplete","moveBGEnd","oncompletetarget",gameObject);
		
		rightAniHash3 = iTween.Hash("x",rightBGPosition3.x,"y",rightBGPosition3.y,
									"easeType","easeOutExpo","loopType","none","delay",aniDelayTime,
									"time",aniTime,"oncomplete","moveBGEnd","oncompletetarget",gameObject);
		
		// Both land at bgWidth/2 + screenWidth/2, 11 in the example, beyond the right-most stacked
		// position.
		outsidePosition2 = new Vector3((float)(bgWidth/2f + screenWidth/2f),0f,zorder2);
		outsidePosition3 = new Vector3((float)(bgWidth/2f + screenWidth/2f),0f,zorder3);

		outAniHash2 = iTween.Hash("x",outsidePosition2.x,"y",outsidePosition2.y,
								  "easeType","easeOutExpo","loopType","none","delay",aniDelayTime,
								  "time",aniTime);
		
		outAniHash3 = iTween.Hash("x",outsidePosition3.x,"y",outsidePosition3.y,
								  "easeType","easeOutExpo","loopType","none","delay",aniDelayTime,
								  "time",aniTime);

        //logo初始化

        logoX1 = -gapWidth;
        logoX2 = 0;
        logoX3 = gapWidth;

        // Logos start a third of a screen apart around the centre.
        countryLogo1.transform.localPosition = new Vector3((float)(-screenWidth * 0.333), 0, zorderLogo1);
        countryLogo2.transform.localPosition = new Vector3(0,0, zorderLogo2);
        countryLogo3.transform.localPosition = new Vector3((float)(screenWidth * 0.333),0,zorderLogo3);

        //选中动画
        finishHash = iTween.Hash("x",0f,"y",0f,
                                 "easeType","easeOutExpo","loopType","none","delay",aniDelayTime,
                                 "time",aniTime);

        finishHashWithCallback = iTween.Hash("x", 0f, "y", 0f,
                                              "easeType", "easeOutExpo", "loopType", "none", "delay", aniDelayTime,
                                              "time", aniTime,"oncomplete","finishEnd","oncompletetarget",gameObject);
        //logo动画
        logoLeftAniHash1 = iTween.Hash("x", logoX1,
                                 "easeType", "easeOutExpo", "loopType", "none", "delay", aniDelayTime,
                                 "time", aniTime);
        logoLeftAniHash2 = iTween.Hash("x", logoX2,
                                "easeType", "easeOutExpo", "loopType", "none", "delay", aniDelayTime,
                                "time", aniTime);
        logoLeftAniHash3 = iTween.Hash("x", logoX3,
                                "easeType", "easeOutExpo", "loopType", "none", "delay", aniDelayTime,
                                "time", aniTime);

        // Logos right of the chosen one follow their background's right target x rather than a gap
        // offset.
        logoRightAniHash2 = iTween.Hash("x", rightBGPosition2.x,
                                 "easeType", "easeOutExpo", "loopType", "none", "delay", aniDelayTime,
                                 "time", aniTime);

        logoRightAniHash3 = iTween.Hash("x", rightBGPosition3.x,
                                "easeType", "easeOutExpo", "loopType", "none", "delay", aniDelayTime,
                                "time", aniTime);


        // initInfo uses dbManager, so it must follow the lookup above; it also hides the recommend
        // badges, so setRecomand has to be called after initialize.
        initInfo();

        // Tap and press-end both route to the same handler; onClick ignores a repeat of the
        // current choice.
        UIEventListener eventListener = country1.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += onClick;
        eventListener.OnPressEndDelegateList += onClick;

        eventListener = country2.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += onClick;
        eventListener.OnPressEndDelegateList += onClick;

        eventListener = country3.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += onClick;
        eventListener.OnPressEndDelegateList += onClick;

        eventListener = comfirm1.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += onComfirm;
        eventListener.OnPressEndDelegateList += onComfirm;

        eventListener = comfirm2.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += onComfirm;
        eventListener.OnPressEndDelegateList += onComfirm;

        eventListener = comfirm3.GetComponent<UIEventListener>();
        eventListener.OnTapDelegateList += onComfirm;
        eventListener.OnPressEndDelegateList += onComfirm;


        // Events raised by the three fade-out Spine animations drive the camera fade in
        // onSpineEvent.
        fadeOut1.state.Event += onSpineEvent;
        fadeOut2.state.Event += onSpineEvent;
        fadeOut3.state.Event += onSpineEvent;


    }

    /// <summary>
    /// Hides all three gift displays, then for country 1, 2 or 3 only shows that badge and the
    /// first item of items, or null when items is null or empty. Any other number leaves everything
    /// hidden. The badge is parented to the logo so it moves with it.
    /// </summary>
    public void setRecomand(int recomandCountry,ItemInfoObject[] items)
    {
		giftDisplay1.initialize();
		giftDisplay1.hide();
		
		giftDisplay2.initialize();
		giftDisplay2.hide();
		
		giftDisplay3.initialize();
		giftDisplay3.hide();
		
		this.recomandCountry = recomandCountry;
		ItemInfoObject recommendGift = null;
		if(items != null && items.Length>0)
		{
			recommendGift = items[0];
		}
        if (recomandCountry == 1)
        {
            countryLogo1.addChild(recomand1);
            recomand1.show();
			giftDisplay1.setGift(recommendGift);
			giftDisplay1.show();
        }
        else if (recomandCountry == 2)
        {
            countryLogo2.addChild(recomand2);
            recomand2.show();
			giftDisplay2.setGift(recommendGift);
			giftDisplay2.show();
        }
        else if (recomandCountry == 3)
        {
            countryLogo3.addChild(recomand3);
            recomand3.show();
			giftDisplay3.setGift(recommendGift);
			giftDisplay3.show();
        }
    }

    /// <summary>
    /// Puts the glows, fade-out animations, confirm buttons and recommend badges back into their
    /// hidden state and fills the localized recommend, confirm and title texts. Calling it after
    /// setRecomand hides the badge again.
    /// </summary>
    public void initInfo()
    {
        glow1.enabled = false;
        glow2.enabled = false;
        glow3.enabled = false;

        fadeOut1.enabled = false;
        fadeOut2.enabled = false;
        fadeOut3.enabled = false;

        recomandLabel1.text = string.Format(dbManager.localeString("dialogs", "recommend"));
        recomandLabel2.text = string.Format(dbManager.localeString("dialogs", "recommend"));
        recomandLabel3.text = string.Format(dbManager.localeString("dialogs", "recommend"));

        comfirmLabel1.setText(dbManager.localeString("dialogs", "confirm"));
        comfirmLabel2.setText(dbManager.localeString("dialogs", "confirm"));
        comfirmLabel3.setText(dbManager.localeString("dialogs", "confirm"));

        titleLabel1.text = string.Format(dbManager.localeString("dialogs", "country1"));
        titleLabel2.text = string.Format(dbManager.localeString("dialogs", "country2"));
        titleLabel3.text = string.Format(dbManager.localeString("dialogs", "country3"));

        comfirm1.hide();
        comfirm2.hide();
        comfirm3.hide();

        recomand1.hide();
        recomand2.hide();
        recomand3.hide();
    }

    /// <summary>
    /// Maps the tapped object's name to 1 to 3. An unmatched name yields -1, which clears the
    /// selection and makes selectAnimation do nothing.
    /// </summary>
    private void onClick(GameObject go)
    {
        string name = go.name;

        int aim = -1;
        if (name.Equals("Country_1"))
        {
            aim = 1;
        }
        else if (name.Equals("Country_2"))
        {
            aim = 2;
        }
        else if (name.Equals("Country_3"))
        {
            aim = 3;
        }

        // Re-tapping the chosen country returns early, so its tweens don't restart and its confirm
        // button stays shown.
        if (currentSelect == aim)
        {
            return;
        }

        currentSelect = aim;

        selectAnimation(currentSelect);
    }

    /// <summary>
    /// Hides every overlay widget before the finish tweens. It reads currentSelect, so with no
    /// selection nothing moves and finishSelectEvent never fires.
    /// </summary>
    private void onComfirm(GameObject go)
    {
        country1.collider2D.isTrigger = false;
        country2.collider2D.isTrigger = false;
        country3.collider2D.isTrigger = false;

        recomand1.hide();
        recomand2.hide();
        recomand3.hide();

        title1.hide();
        title2.hide();
        title3.hide();

        giftDisplay1.hide();
        giftDisplay2.hide();
        giftDisplay3.hide();

        comfirm1.hide();
        comfirm2.hide();
        comfirm3.hide();
        finishAnimation(currentSelect);
    }

   IEnumerator Wait() {
        yield return new WaitForSeconds(2);
    }

    /// <summary>
    /// Country1 never moves. Countries numbered at or below the choice slide to left targets and
    /// those above slide right, and the logos do the same. Confirm buttons are hidden here and
    /// reappear through moveBGEnd.
    /// </summary>
    private void selectAnimation(int selectCountry)
    {
        if (selectCountry == 1)
        {
            iTween.MoveTo(country2.transform.gameObject, rightAniHash2);
            iTween.MoveTo(country3.transform.gameObject, rightAniHash3);

            iTween.MoveTo(countryLogo1.transform.gameObject, logoLeftAniHash1);
            iTween.MoveTo(countryLogo2.transform.gameObject, logoRightAniHash2);
            iTween.MoveTo(countryLogo3.transform.gameObject, logoRightAniHash3);

            comfirm1.hide();
            comfirm2.hide();
            comfirm3.hide();
        }
        else if (selectCountry == 2)
        {
            iTween.MoveTo(country2.transform.gameObject, leftAniHash2);
            iTween.MoveTo(country3.transform.gameObject, rightAniHash3);

            iTween.MoveTo(countryLogo1.transform.gameObject, logoLeftAniHash1);
            iTween.MoveTo(countryLogo2.transform.gameObject, logoLeftAniHash2);
            iTween.MoveTo(countryLogo3.transform.gameObject, logoRightAniHash3);

            comfirm1.hide();
            comfirm2.hide();
            comfirm3.hide();
        }
        else if (selectCountry == 3)
        {
            iTween.MoveTo(country2.transform.gameObject, leftAniHash2);
            iTween.MoveTo(country3.transform.gameObject, leftAniHash3);

            iTween.MoveTo(countryLogo1.transform.gameObject, logoLeftAniHash1);
            iTween.MoveTo(countryLogo2.transform.gameObject, logoLeftAniHash2);
            iTween.MoveTo(countryLogo3.transform.gameObject, logoLeftAniHash3);

            comfirm1.hide();
            comfirm2.hide();
            comfirm3.hide();
        }
    }

    /// <summary>
    /// Sends countries numbered above the choice off screen to the right and moves the chosen
    /// background (except country1) and the chosen logo to the origin. Only the logo's tween
    /// carries the finishEnd callback.
    /// </summary>
    private void finishAnimation(int selectCountry)
    {
        if (selectCountry == 1)
        {
            iTween.MoveTo(country2.transform.gameObject, outAniHash2);
            iTween.MoveTo(country3.transform.gameObject, outAniHash3);

            iTween.MoveTo(countryLogo1.transform.gameObject, finishHashWithCallback);
        }
        else if (selectCountry == 2)
        {
            iTween.MoveTo(country2.transform.gameObject, finishHash);
            iTween.MoveTo(country3.transform.gameObject, outAniHash3);

            iTween.MoveTo(countryLogo2.transform.gameObject, finishHashWithCallback);
        }
        else if (selectCountry == 3)
        {
            iTween.MoveTo(country3.transform.gameObject, finishHash);

            iTween.MoveTo(countryLogo3.transform.gameObject, finishHashWithCallback);
        }
    }

    /// <summary>
    /// Runs on completion of each background slide tween, up to twice per selection, and shows the
    /// confirm button for whatever currentSelect is at that moment.
    /// </summary>
    private void moveBGEnd()
    {
        if (currentSelect == 1)
        {
            comfirm1.show();
        }
        else if (currentSelect == 2)
        {
            comfirm2.show();
        }
        else if (currentSelect == 3)
        {
            comfirm3.show();
        }
    }

    /// <summary>
    /// Listeners must be attached before the chosen logo's finish tween completes or the choice
    /// goes unreported.
    /// </summary>
    private void finishEnd()
    {
        if (finishSelectEvent != null)
        {
            finishSelectEvent(currentSelect);
        }
    }

    /// <summary>
    /// Requires currentSelect of 1 to 3; otherwise glowToShow stays null and enabling it throws.
    /// Hides the chosen logo, grows its glow to three times scale over 1.8 s while turning it 200
    /// degrees over 2 s, and plays the Spine clip once on track 0.
    /// </summary>
    public void fadeoutAnimation()
    {
        SpriteRenderer glowToShow = null;
        SkeletonAnimation fadeoutToPlay = null;

        if (currentSelect == 1)
        {
            glowToShow = glow1;
            fadeoutToPlay = fadeOut1;
            countryLogo1.hide();
        }
        else if (currentSelect == 2)
        {
            glowToShow = glow2;
            fadeoutToPlay = fadeOut2;
            countryLogo2.hide();
        }
        else if (currentSelect == 3)
        {
            glowToShow = glow3;
            fadeoutToPlay = fadeOut3;
            countryLogo3.hide();
        }

        glowToShow.enabled = true;
        iTween.ScaleTo(glowToShow.gameObject, iTween.Hash("x", 3f, "y", 3f, "time", 1.8f));
        iTween.RotateAdd(glowToShow.gameObject, iTween.Hash("z",200f,"time", 2.0f));

        fadeoutToPlay.enabled = true;
        fadeoutToPlay.state.SetAnimation(0, "country_select_01", false);
    }

    public void onSpineEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        // Matches on the event's string form; white_start starts the camera's fade-to-white
        // coroutine on this component.
        if (e.ToString().Contains("white_start"))
        {
            StartCoroutine(cameraCtrl.fadeTo(Color.white));
        }
    }
}
