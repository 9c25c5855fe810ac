/*
 * A clickable sprite button. Its sprite and collider follow two flags: _shown, set by show and
 * hide, and _enabled. The normal sprite is read from the SpriteRenderer in Awake, replacing
 * whatever the field held before. The pressed sprite appears only if the press falls inside the
 * cutoff, and the click sound plays on every release.
 */
using UnityEngine;

[RequireComponent (typeof (Collider2D))]
public class UIButton : UIComponent {
	private SpriteRenderer sprite;
	public Sprite normal;
	public Sprite pressed;
	public Sprite disabled;
	private bool _enabled;
	private bool _shown = true;
	public string audioName = "click" ;
	
	protected override void Awake() {
		base.Awake();
		sprite = GetComponent<SpriteRenderer>();
		normal = sprite.sprite;
		_enabled = true;
	}
	
	public override void show() {
		base.show();
		_shown = true;
		if(_enabled) {
			sprite.sprite = normal;
			collider2D.enabled = true;
		}
		else {
			sprite.sprite = disabled;
			collider2D.enabled = false;
		}
	}
	
	public override void hide() {
		base.hide();
		_shown = false;
		collider2D.enabled = false;
	}
	
	public bool enabled {
		get {
			return _enabled;
		}
		set {
			if(_enabled == value){
				return;
			}
			
			_enabled = value;
			// The collider turns on only when the button is enabled and shown.
			collider2D.enabled = value && _shown;
			if(_enabled) {
				sprite.sprite = normal;
			}
			else {
				sprite.sprite = disabled;
			}
		}
	}
	
	public void OnMouseDown() {
		if(enabled && checkInsideCutoff(Input.mousePosition)) {
			sprite.sprite = pressed;
		}
	}
	
	public void OnMouseUp() {
		if(enabled) {
			sprite.sprite = normal;
		}
		SFXspeaker.play(gameObject, audioName, 0.2f);
	}
}
