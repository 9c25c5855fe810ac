using UnityEngine;

// Keeps the particle effects of the battle in step with the game: they emit only while the battle plays (not while it
// is paused, e.g. by the tutorial, nor after its end).
public class PVPParticleManager : MonoBehaviour
{
	private PVPGameManager gameManager;
	private Transform abilityLayer;
	private bool emitting = true;

	void Start()
	{
		gameManager = GetComponent<PVPGameManager>();
		GameObject layer = GameObject.Find("AbilityLayer");
		if (layer != null)
		{
			abilityLayer = layer.transform;
		}
	}

	void Update()
	{
		if (gameManager == null || abilityLayer == null)
		{
			return;
		}
		bool play = !gameManager.pause && gameManager.gameStep <= PVPGameManager.PVPGameStep.GameOver;
		if (play == emitting)
		{
			return;
		}
		emitting = play;
		foreach (ParticleSystem particle in abilityLayer.GetComponentsInChildren<ParticleSystem>())
		{
			particle.enableEmission = play;
		}
	}
}
