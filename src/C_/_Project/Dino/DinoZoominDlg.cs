/*
 * Shows a dinosaur's name, model and description, and scrolls the description sideways when it is
 * wider than its scroll field. open stores the static ID and shows the dialog, which runs
 * updateInfo to fill the labels, measure the text and start or stop the scroll timer; Update then
 * moves the text each frame. The cancel and back buttons forward to the exit and back handlers of
 * the parent HouseDialogs object, so this dialog must sit under one.
 */
using UnityEngine;

public class DinoZoominDialog : UIDialog {
	
	private	const	float			stopTime = 1.0f;
	private	const	float			moveSpeed = 0.6f;
	
	private DatabaseManager			dbManager;
	
	private	HouseDialogs			houseDialogs;
	
	private	TextMeshEx				titleLabel;
	private	TextMeshEx				descLabel;
	private	DinoUIDisplay			dinoDisplay;
	
	private	float					maxTime;
	private	float					textWidth;
	private	float					scrollFieldWidth;
	/// <summary>
	/// A negative value means no scrolling; zero or more is the elapsed time in the current scroll
	/// cycle.
	/// </summary>
	private	float					timer = -1.0f;
	
	private int						dinoStaticID;
	
	public override void initialize () {
		
		dbManager = DatabaseManager.getRuntime();
		
		houseDialogs = transform.parent.GetComponent<HouseDialogs>();
		
		titleLabel = transform.Find("Title").GetComponent<TextMeshEx>();
		descLabel = transform.Find("ScrollField/Content/Text").GetComponent<TextMeshEx>();
		dinoDisplay = transform.Find("DinoUIDisplay").GetComponent<DinoUIDisplay>();
		dinoDisplay.initialize();
		scrollFieldWidth = transform.Find("ScrollField").GetComponent<UIComponent>().width;
		
		UIEventListener listener;
		
		listener = transform.Find("ButtonCancel").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += houseDialogs.exit.turnOn;
		listener.OnPressEndDelegateList += houseDialogs.exit.turnOn;
		
		listener = transform.Find("ButtonBack").GetComponent<UIEventListener>();
		listener.OnTapDelegateList += houseDialogs.back.turnOn;
		listener.OnPressEndDelegateList += houseDialogs.back.turnOn;
		
		hide();
	}
	
	void Update () {
		
		if(isHiding() || timer < 0.0f)
			return;
		
		timer += Time.deltaTime;
		// After a stopTime pause, the text slides left at moveSpeed until its right edge meets the
		// field's right edge, at x = scrollFieldWidth - textWidth.
		if(timer > stopTime) {
			// just for safe
			if(descLabel.transform.localPosition.x > (scrollFieldWidth - textWidth))
				descLabel.transform.localPosition += Vector3.left * moveSpeed * Time.deltaTime;
		}
		
		// At the end of the cycle the text jumps back to the start, and the pause repeats.
		if(timer > maxTime) {
			timer = 0.0f;
			descLabel.transform.localPosition = Vector3.zero;
		}
	}
	
	public	void	updateInfo () {
		
		titleLabel.setText(dbManager.localeString("dinos", dinoStaticID.ToString(), "name"));
		descLabel.setText(dbManager.localeString("dinos", dinoStaticID.ToString(), "desc"));
		descLabel.transform.localPosition = Vector3.zero;
		
		dinoDisplay.setDino(dinoStaticID);
		dinoDisplay.setCutoff(true, new Vector4(-200.0f, -200.0f, 200.0f, 200.0f));
		
		textWidth = descLabel.renderer.bounds.size.x;
		
		if(textWidth <= scrollFieldWidth)
			timer = -1.0f;
		else {
			timer = 0.0f;
			// The cycle is three seconds plus the slide time: text 4.0 wide in a 2.8 field slides
			// 1.2 at 0.6 per second, which takes 2 s, so maxTime is 5 s (1 s pause, 2 s slide, 2 s
			// hold).
			maxTime = 3.0f + (textWidth - scrollFieldWidth) / moveSpeed;
			descLabel.transform.localPosition = Vector3.zero;
		}
	}
	
	public override void show () {
		updateInfo();
		base.show();
	}
	
	public void open (bool animated, DinoStaticInfoObject dino)
	{
		this.dinoStaticID = dino.id;
		
		show();
		
		if(animated) {
			gameObject.AddComponent<BouncyEffect>().begin(0.4f, 1.5f, 1.5f, 0.05f, -0.1f);
			SFXspeaker.play(gameObject, "SE_Fuse", 0.5f);
		}
	}
	
	public void close () {
		// Stops scrolling; the next updateInfo starts it again if the text is too wide.
		timer = -1.0f;
		hide();
	}
}
