using UnityEngine;

public class NumberAddAnimation : MonoBehaviour
{
	//show number text
	public UILabel targetLable;
	private int targetNumber;
	//number to soon to target
	private int couuntNumber;
	private int intAddSection = 20;
	private int intervalAddNumber;

	private bool setTarget;

	//delegate anim over
	public DelegateList<VoidDelegate> numberAddAnimationOver = new DelegateList<VoidDelegate> ();
	//float add text
	public bool showFloatText;
	public Transform numberAddAnimationFloatText;
	public Transform numberReduceAnimationnFloatText;
	private Transform textCreatPoint;

	// Use this for initialization
	void Start ()
	{
		if (numberAddAnimationFloatText == null)
			numberAddAnimationFloatText = Resources.Load <Transform> ("UI/PVPItem/FloatText/NumberAddAnimation");
		if (numberReduceAnimationnFloatText == null)
			numberReduceAnimationnFloatText = Resources.Load <Transform> ("UI/PVPItem/FloatText/NumberReduceAnimation");
		if (textCreatPoint == null)
			textCreatPoint = transform.FindChild ("TextCreatPoint");
	}
	
	// Update is called once per frame
	void Update ()
	{

		// setTarget is raised only while setNumber or changeTargetNumber run, keeping Update from
		// stepping on half-set values.
		if (couuntNumber == targetNumber || setTarget)
			return;
		
		// The final step snaps to the target, so truncated steps never overshoot. From 0 to 105,
		// step 5 reaches 100 after 20 frames and then snaps to 105. Listeners fire only here;
		// setNumber and soonToTargetNumber never call them.
		if (System.Math.Abs (targetNumber - couuntNumber) <= System.Math.Abs (intervalAddNumber)) {
			couuntNumber = targetNumber;
			if (numberAddAnimationOver.Count != 0) {
				foreach (VoidDelegate voidDel in numberAddAnimationOver)
					//soon to target
					voidDel (gameObject);
			}
			
		} else
			  	couuntNumber += intervalAddNumber;

		if (targetLable != null)
			targetLable.text = couuntNumber.ToString ();

	}
	
	/// <summary>
	/// Init the specified startNumber.
	/// set start number for map and init animation
	/// </summary>
	/// <param name="startNumber">Start number.</param>
	public void init (int startNumber)
	{
		setNumber (startNumber);
		if (numberAddAnimationFloatText == null)
			numberAddAnimationFloatText = Resources.Load <Transform> ("UI/PVPItem/FloatText/NumberAddAnimation");
		if (numberReduceAnimationnFloatText == null)
			numberReduceAnimationnFloatText = Resources.Load <Transform> ("UI/PVPItem/FloatText/NumberReduceAnimation");
		// Unlike Start, init always re-finds TextCreatPoint.
		textCreatPoint = transform.FindChild ("TextCreatPoint");
	}
	
	
	/// <summary>
	/// set Number
	/// set animation start number
	/// </summary>
	/// <param name="start">Start.</param>
	public void setNumber (int start)
	{
		setTarget = true;

		// Setting both values leaves Update idle: no animation, float text or delegates.
		couuntNumber = start;
		targetNumber = start;

		if (targetLable != null)
			targetLable.text = couuntNumber.ToString ();
		setTarget = false;
	}
	
	
	/// <summary>
	/// get Target Number
	/// </summary>
	/// <returns>The target number.</returns>
	public int getTargetNumber ()
	{
		return targetNumber;
	}
	
	
	/// <summary>
	/// change set animation will go to number
	/// animation will start go to new target
	/// </summary>
	/// <param name="target">Target.</param>
	public void changeTargetNumber (int target)
	{
		if (target == targetNumber)
			return;
		
		setTarget = true;
		
		// The float text shows the change from the previous target, not the shown count. With
		// target 100, count 50 and a new target 120, it shows +20.
		if (showFloatText) {
			if (target > targetNumber)
				addNumberAddAnimationFloatText (target - targetNumber);
			else if (target < targetNumber)
				reduceNumberAnimationFloatText (target - targetNumber);
		}
		
		targetNumber = target;
		// The step is taken from the count on screen, so retargeting mid-animation starts a fresh
		// run of about 20 frames from there.
		setIntervalAddNumber (couuntNumber, target);

		setTarget = false;
	}
	
	
	/// <summary>
	/// show changed float text
	/// </summary>
	/// <param name="floatNumber">Float number.</param>
	public void showFloatTextAnimation (int floatNumber)
	{
		if (floatNumber > 0)
			addNumberAddAnimationFloatText (floatNumber);
		else if (floatNumber < 0)
			reduceNumberAnimationFloatText (floatNumber);
	}
	
	
	/// <summary>
	/// let number soom to target
	/// </summary>
	public void soonToTargetNumber ()
	{
		couuntNumber = targetNumber;
		if (targetLable != null)
			targetLable.text = couuntNumber.ToString ();
	}
	
	public int getNumber ()
	{
		return couuntNumber;
	}
	
	#region private function
	/// <summary>
	/// set Interval AddNumber
	/// set add number for map update
	/// </summary>
	/// <param name="start">Start.</param>
	/// <param name="target">Target.</param>
	private void setIntervalAddNumber (int start, int target)
	{
		int moneySub = target - start;
		if (moneySub == 0) {
			intervalAddNumber = 0;
			return;
		}
		// Gaps under 20 move by ±1 per frame. Larger gaps use gap/20 truncated toward zero: -45
		// steps by -2.
		intervalAddNumber = System.Math.Abs (moneySub) < intAddSection ? 1 * (moneySub / System.Math.Abs (moneySub)) : (target - start) / intAddSection;
	}

	
	/// <summary>
	/// add int add text
	/// </summary>
	/// <param name="addNumber">Add number.</param>
	private void addNumberAddAnimationFloatText (int addNumber)
	{
		if (numberAddAnimationFloatText == null) {
			return;
		}
		// Falls back to this object's position when no TextCreatPoint child exists.
		Vector3 pos = (textCreatPoint != null) ? textCreatPoint.position : transform.position;
		Transform t = Instantiate (numberAddAnimationFloatText, pos, Quaternion.identity) as Transform;
		PVPFloatTextController pvpFloaText = t.GetComponent <PVPFloatTextController> ();
		pvpFloaText.init (addNumber, true);
	}
	
	
	/// <summary>
	/// add int reduce text
	/// </summary>
	/// <param name="number">Number.</param>
	private void reduceNumberAnimationFloatText (int number)
	{
		if (numberReduceAnimationnFloatText == null) {
			return;
		}
		Vector3 pos = (textCreatPoint != null) ? textCreatPoint.position : transform.position;
		Transform t = Instantiate (numberReduceAnimationnFloatText, pos, Quaternion.identity) as Transform;
		
		PVPFloatTextController pvpFloaText = t.GetComponent <PVPFloatTextController> ();
		// Receives the negative difference unchanged.
		pvpFloaText.init (number, true);
	}
	#endregion
}
