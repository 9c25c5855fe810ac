/*
 * A floating defense popup that shows a defense icon beside the hit value as a negative number.
 * init sets the popup drifting slowly upward and gives it one second of life. Update then fades
 * both texts by 5% per frame during the last 0.6 seconds and destroys the object at zero.
 */
using UnityEngine;

public class PVPDefanseTextController : MonoBehaviour
{
	
	private float timer;
	
	public ImageText defanseImageText;
	public ImageFloatText imageFloatText;
	
	private float lifeTime = 1.0f;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		timer -= Time.deltaTime;
		// The fade is applied per frame, so its speed depends on the frame rate.
		if(timer < 0.6f)
		{
			if(defanseImageText!=null)
			{
				defanseImageText.setTextColor (defanseImageText.r,defanseImageText.g,defanseImageText.b,defanseImageText.a * 0.95f);
			}
			if(imageFloatText!=null)
			{
				imageFloatText.setTextColor (imageFloatText.r,imageFloatText.g,imageFloatText.b,imageFloatText.a * 0.95f);
			}
		}
		if(timer < 0)
		{
			Destroy(gameObject);
		}
	}
	
	public void init (int defenseType , int defensesHit)
	{
		if(defanseImageText!=null)
		{
			defanseImageText.anchor = ImageText.AnchorType.Right;
			defanseImageText.init(defenseType,"Defense");
		}
		if(imageFloatText!=null)
		{
			imageFloatText.anchor = ImageText.AnchorType.Left;
			imageFloatText.init(3,"PVP/Textures/number");
			// The hit value is negated for display, so a defensesHit of 12 appears as -12.
			imageFloatText.setTextInt(defensesHit*-1,false,true);
			imageFloatText.setTextLocalScale(new Vector3(2.0f,2.0f));
		}
		Rigidbody2D rigidbody2D = GetComponent <Rigidbody2D>();
		rigidbody2D.velocity = new Vector3(0 , .1f , 0);
		// The negative gravity makes the popup speed up slowly upward after it starts at 0.1.
		rigidbody2D.gravityScale = -.01f;
		timer = lifeTime;
	}
	
}
