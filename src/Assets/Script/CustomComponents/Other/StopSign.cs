/*
 * Animates a stop sign that rises from below, bounces, then shows a localized hint, and drops back
 * down on request. The public starters act only when the sign rests exactly at its end position,
 * so a call during motion is ignored. Coroutines are started by name, so StopCoroutine with the
 * same string can cancel them.
 */
using UnityEngine;
using System.Collections;

public class StopSign : MonoBehaviour
{
	/// <summary>
	/// The resting positions are local y values: top when raised and down when hidden.
	/// </summary>
	private const float top = -0.04f;
	private const float down = -0.9f;
	private const float popupSpeed = 3.6f;
	private const float popDelay = 1.1f;
	private const float dropdownSpeed = 3.0f;
	private const float bouncyTime = 0.1f;
	
	private Transform stopSign;
	private TextMeshEx hint;
	
	public void initialize ()
	{
		stopSign = transform.Find("stopsign");
		hint = transform.Find("hint").GetComponent<TextMeshEx>();
		hint.setText(DatabaseManager.getRuntime().localeString("dialogs", "stopSign", "hint"));
		hint.GetComponent<Renderer>().enabled = false;
	}

	public void startPopup ()
	{
		// Runs only from the exact hidden position; dropdown snaps to it when it finishes.
		if (stopSign.localPosition.y != down)
		{
			return;
		}
		StopCoroutine("popup");
		StopCoroutine("dropdown");
		StartCoroutine("popup");
	}
	
	private IEnumerator popup ()
	{
		stopSign.localPosition = Vector3.up * down;
		yield return new WaitForSeconds(popDelay);
		// After a 1.1 s delay, the sign climbs 0.9 units at 3.6 per second, which takes about 0.25
		// s, then snaps to zero.
		while (stopSign.localPosition.y < 0.0f)
		{
			stopSign.localPosition = stopSign.localPosition + Vector3.up * popupSpeed * Time.deltaTime;
			yield return null;
		}
		stopSign.localPosition = Vector3.zero;
		
		float bouncyTimer = 0.0f;
		while (bouncyTimer < bouncyTime)
		{
			bouncyTimer += Time.deltaTime;
			float ratio = bouncyTimer / bouncyTime;
			// Over 0.1 s, the offset from top grows with ratio while its cosine turns negative. At
			// ratio 1, cos(0.75π) ≈ -0.707, so y ≈ -0.04 - 0.028 = -0.068, before the snap back to
			// top.
			stopSign.localPosition = Vector3.up * (top + Mathf.Cos(ratio * 0.75f * Mathf.PI) * 0.04f * ratio);
			yield return null;
		}
		
		stopSign.localPosition = Vector3.up * top;
		yield return new WaitForSeconds(0.5f);
		hint.GetComponent<Renderer>().enabled = true;
	}

	public void startDropdown ()
	{
		if (stopSign.localPosition.y != top)
		{
			return;
		}
		// The hint hides before the drop starts; the sign then falls 0.86 units at 3 per second,
		// about 0.29 s.
		hint.GetComponent<Renderer>().enabled = false;
		StopCoroutine("popup");
		StopCoroutine("dropdown");
		StartCoroutine("dropdown");
	}
	
	private IEnumerator dropdown ()
	{
		stopSign.localPosition = Vector3.up * top;
		while (stopSign.localPosition.y > down)
		{
			stopSign.localPosition = stopSign.localPosition + Vector3.down * dropdownSpeed * Time.deltaTime;
			yield return null;
		}
		stopSign.localPosition = Vector3.up * down;
	}
}
