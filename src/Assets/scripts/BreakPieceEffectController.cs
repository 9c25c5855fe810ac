/*
 * initialize, which must run before breakPiece, records every child and its resting local
 * position. breakPiece puts the children back there, shows them, and gives each a random launch
 * velocity and spin. Update then moves them under gravity until lifeTime has passed and hides the
 * whole object, so breakPiece can replay the effect.
 */
using UnityEngine;

// The pieces of the front gate broken in: each child flies off, spinning, and falls; then they are gone.
public class BreakPieceEffectController : MonoBehaviour
{
	private const float lifeTime = 1.2f;
	private const float gravity = -9.81f;

	private Transform[] pieces;
	private Vector3[] origins;
	private Vector3[] velocities;
	private float[] spins;
	/// <summary>
	/// A negative timer means idle: Update does nothing until breakPiece sets it to 0, and it
	/// returns to -1 at the end.
	/// </summary>
	private float timer = -1f;

	public void initialize()
	{
		pieces = new Transform[transform.childCount];
		origins = new Vector3[pieces.Length];
		int i = 0;
		foreach (Transform piece in transform)
		{
			pieces[i] = piece;
			origins[i] = piece.localPosition;
			i++;
		}
		velocities = new Vector3[pieces.Length];
		spins = new float[pieces.Length];
	}

	public void breakPiece()
	{
		for (int i = 0; i < pieces.Length; i++)
		{
			pieces[i].localPosition = origins[i];
			pieces[i].gameObject.SetActive(true);
			velocities[i] = new Vector3(Random.Range(-2f, 2f), Random.Range(2f, 5f), 0f);
			spins[i] = Random.Range(-540f, 540f);
		}
		timer = 0f;
	}

	void Update()
	{
		if (timer < 0f)
			return;
		float dt = Time.deltaTime;
		timer += dt;
		for (int i = 0; i < pieces.Length; i++)
		{
			velocities[i].y += gravity * dt;
			pieces[i].localPosition += velocities[i] * dt;
			pieces[i].Rotate(Vector3.forward, spins[i] * dt);
		}
		if (timer >= lifeTime)
		{
			timer = -1f;
			gameObject.SetActive(false);
		}
	}
}
