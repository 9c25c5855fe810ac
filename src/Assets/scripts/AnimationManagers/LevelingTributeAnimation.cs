/*
 * Drives one tribute icon in the leveling cutscene. initialize caches the icon and a hidden spark,
 * and begin sets the dino icon sprite and starting angle, then starts the update coroutine. The
 * icon appears on a circle of radius 2.4, orbits at 175 degrees per second, spirals inwards and
 * then destroys its object.
 */
using UnityEngine;
using System.Collections;

public class LevelingTributeAnimation : MonoBehaviour
{
	const float defaultRadius = 2.4f;

	Transform icon;
	SkeletonAnimation spark;
	Transform effectPrefab;
	float angle;
	int n;

	public void initialize()
	{
		icon = transform.Find("Icon");
		spark = transform.Find("Spark").GetComponent<SkeletonAnimation>();
		spark.GetComponent<Renderer>().enabled = false;
		effectPrefab = Resources.Load<Transform>("Animations/DinoLeveling/hitEffect3Base");
	}
	public void begin(int dinoStaticID, float startAngle, int n)
	{
		// The static id is zero-padded to three digits, so 7 loads DinoPick_No007.
		icon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Dino/Icons/DinoPick_No" + dinoStaticID.ToString("000"));
		angle = startAngle;
		this.n = n;
		StartCoroutine("update");
	}

	IEnumerator update()
	{
		icon.localScale = new Vector3(0.1f, 0.1f, 1f);
		moveToPosition(angle, defaultRadius);

		Instantiate(effectPrefab, icon.transform.position, Quaternion.identity);
		StartCoroutine(AnimationManager.smoothMove(icon, icon.transform.localPosition, Vector3.one, 0.9f, 0.8f));

		yield return new WaitForSeconds(0.15f);
		spark.GetComponent<Renderer>().enabled = true;
		spark.state.SetAnimation(0, "growitem_appear", false);

		yield return new WaitForSeconds(0.74f);
		float radius = defaultRadius;
		radius = Mathf.Abs(radius);
		// The index n staggers the departures: tribute 2 orbits 1.6 seconds longer than tribute 0.
		float timer = n * 0.8f;
		while(timer >= 0f)
		{
			angle += Time.deltaTime * 175f;
			moveToPosition(angle, radius);
			timer -= Time.deltaTime;
			yield return null;
		}
		timer = 0.75f;
		float s =1f;
		while(timer >= 0f)
		{
			angle += Time.deltaTime * 175f;
			// Over 0.75 seconds the radius shrinks by 3 per second, from 2.4 to about 0.15, while
			// the icon scale drops from 1 to about 0.63.
			radius = radius - Time.deltaTime * 3f;
			s -= Time.deltaTime * 0.5f;
			moveToPosition(angle, radius);
			icon.localScale = new Vector3(s, s, 1f);
			timer -= Time.deltaTime;
			yield return null;
		}
		
		Destroy(gameObject);
	}

	void moveToPosition(float angle, float radius)
	{
		// The angle is converted from degrees to radians. The spark follows the icon, offset 0.05
		// along negative z.
		angle = angle * Mathf.PI / 180;
		
		Vector3 pos = icon.localPosition;
		pos.x = Mathf.Cos(angle) * radius;
		pos.y = Mathf.Sin(angle) * radius;
		icon.localPosition = pos;
		spark.transform.localPosition = pos + Vector3.back * 0.05f;
	}
}
