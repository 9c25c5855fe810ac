/*
 * Shows and hides a small text popup. Start falls back to the child named InfoText when no text
 * component was assigned, then hides the popup. Each show variant sets the text, optionally moves
 * the object in world or local space, and then activates it.
 */
using UnityEngine;

public class AbilityInfoSmall : MonoBehaviour {

	public TextMeshEx infoText;

	void Start () {
		if (infoText == null) {
			infoText = transform.Find("InfoText").GetComponent<TextMeshEx>();
		}
		hide();
	}
	
	void Update () {
	}

	public void show(string desc) {
		infoText.setText(desc); gameObject.SetActive(true);
	}

	public void showAtPosition(string desc, Vector3 position) {
		infoText.setText(desc);
		transform.position = position;
		gameObject.SetActive(true);
	}

	public void showAtLocalPosition(string desc, Vector3 localPosition) {
		infoText.setText(desc);
		transform.localPosition = localPosition;
		gameObject.SetActive(true);
	}

	public void hide() {
		(infoText.gameObject.GetComponent<UILabel>()).text = " ";
		infoText.setText(" "); gameObject.SetActive(false);
	}
}
