/*
 * Shows the tribe's flags at full alpha with no fade-in: each pair of flag renderers takes the
 * sprite for the tribe's country from its own texture array, and the third pair's rigidbodies are
 * handed to the camera's wind when one exists.
 */
using UnityEngine;

public class BlessingAnim_201 : BlessingAnim {

	public SpriteRenderer flagA1;
	public SpriteRenderer flagA2;
	public SpriteRenderer flagA3;

	public SpriteRenderer flagB1;
	public SpriteRenderer flagB2;
	public SpriteRenderer flagB3;

	public Sprite[] flagTextureA;
	public Sprite[] flagTextureB;
	public Sprite[] flagTextureC;

	public override void Start() {

		// country counts from 1, so country 1 uses index 0 of each array.
		int country = DatabaseManager.getRuntime().tribeInfo.country;
		flagA1.sprite = flagTextureA[country-1];
		flagB1.sprite = flagTextureA[country-1];
		flagA2.sprite = flagTextureB[country-1];
		flagB2.sprite = flagTextureB[country-1];
		flagA3.sprite = flagTextureC[country-1];
		flagB3.sprite = flagTextureC[country-1];
		
		Wind wind = CameraControl.getRuntime().wind;
		if(wind != null) {
			wind.registerWindTarget(flagA3.GetComponent<Rigidbody2D>());
			wind.registerWindTarget(flagB3.GetComponent<Rigidbody2D>());
		}

		alpha = 1f;
	}


}
