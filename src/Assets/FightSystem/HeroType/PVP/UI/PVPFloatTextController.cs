/*
 * A number popup that is launched with a velocity, shows a value using digit sprites chosen by
 * imageType, and destroys itself after lifeTime seconds. Either init overload must run before the
 * first Update, because imageText is only assigned there. Each frame, Update reapplies scaleSize
 * if it has changed, pushes the popup along z, and multiplies its alpha by the alpha field.
 */
using UnityEngine;

public class PVPFloatTextController : MonoBehaviour
{
	public enum ImageType
	{
		TYPE_0		= 0 ,
		TYPE_1_R	= 1 ,
		TYPE_1_G	= 2 ,
		TYPE_2_R	= 3 ,
		TYPE_2_G	= 4 ,
		TYPE_3_R	= 5 ,
		TYPE_3_G	= 6 
	};
	
	
	public Vector3 force;
	public Vector3 forceScatter;
	
	public Vector3 scaleSize;
	private Vector3 initialScaleSize;
	
	/// <summary>
	/// Starts below zero; init sets it to lifeTime.
	/// </summary>
	private float timer = -1;
	
	public float lifeTime = 0.8f;//漂浮文字生命週期
	
	public float alpha = 0.8f;
	
	public ImageType imageType = ImageType.TYPE_1_R;
	private ImageFloatText imageText;
	
	public bool moveZPosition = true;
	void Awake ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Lets scaleSize be changed or animated after init; the new value is pushed to the text
		// only when it differs from the last one applied.
		if(scaleSize != initialScaleSize)
		{
			imageText.setTextLocalScale(scaleSize);
			initialScaleSize = scaleSize;
		}
		
		// Subtracting a negative offset raises local z by 0.1 every frame.
		if(moveZPosition)
			transform.localPosition -= new Vector3(0.0f,0.0f,-.1f);
			
		// The fade compounds each frame: with alpha 0.8, three frames leave about 0.51 of the
		// starting opacity.
		imageText.setTextColor (imageText.r,imageText.g,imageText.b,imageText.a * alpha);
		timer -= Time.deltaTime;
		if(timer < 0)
		{
			Destroy (this.gameObject);
		}
	}
	
	
	public void init (FloatTextInfo info)
	{
		// Each axis is picked between force plus scatter and force minus scatter; for example,
		// force.x 1 with forceScatter.x 0.5 gives 0.5 to 1.5.
		float xForce = Random.Range (force.x + forceScatter.x , force.x - forceScatter.x);
		float yForce = Random.Range (force.y + forceScatter.y , force.y - forceScatter.y);
		Rigidbody2D rigidbody2D = gameObject.GetComponent <Rigidbody2D>();
		rigidbody2D.velocity = new Vector3(xForce , yForce , 0);
		imageText = GetComponent <ImageFloatText>();
		imageText.init((int)imageType,"PVP/Textures/number");
		imageText.setTextInt (info.hitHP);
		imageText.setTextLocalScale(scaleSize);
		
		
		timer = lifeTime;
		initialScaleSize = scaleSize;
	}
	
	/// <summary>
	/// Shows an arbitrary number instead of a FloatTextInfo hit. The velocity is random only when
	/// forecRandom is true; otherwise it is exactly force. addPlus is passed through to setTextInt.
	/// </summary>
	public void init (int showNumber , bool addPlus = false,bool forecRandom = false)
	{
		float xForce = forecRandom ? Random.Range (force.x + forceScatter.x , force.x - forceScatter.x) : force.x;
		float yForce = forecRandom ? Random.Range (force.y + forceScatter.y , force.y - forceScatter.y) : force.y;
		Rigidbody2D rigidbody2D = gameObject.GetComponent <Rigidbody2D>();
		rigidbody2D.velocity = new Vector3(xForce , yForce , 0);
		imageText = GetComponent <ImageFloatText>();
		imageText.init((int)imageType,"PVP/Textures/number");
		imageText.setTextInt (showNumber,addPlus);
		imageText.setTextLocalScale(scaleSize);
		
		
		timer = lifeTime;
		initialScaleSize = scaleSize;
	}
}
