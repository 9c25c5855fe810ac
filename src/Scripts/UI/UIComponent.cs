/*
 * Base of a tree of UI elements. show and hide pass down to the children and switch the renderer
 * and collider; new elements count as hidden. A cutoff swaps in a clipping material, and it also
 * limits clicks to an area whose corners are (x, y) and (z, w) in world space; a zero vector means
 * no cutoff.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class UIComponent : MonoBehaviour {
	public List<UIComponent> children = new List<UIComponent>();
	private bool _hide = true;
	public int id;
	protected Vector4 cutoffArea;
	protected Material originalMaterial;
	public Material cutoffMaterial;
	
	public float width, height;
	
	public bool isHiding() { return _hide;}

	public bool debugDraw;
	
	void OnDrawGizmosSelected(){
		if(debugDraw){
			float w = width;
			float h = height;
			Gizmos.color = Color.green;
			Gizmos.DrawLine(transform.position, transform.position + new Vector3(w,0,0));
			// Draws the box right and down from the position, so the position is treated as the
			// top-left corner.
			Gizmos.DrawLine(transform.position + new Vector3(w,0,0), transform.position + new Vector3(w,-h,0));
			Gizmos.DrawLine(transform.position + new Vector3(w,-h,0), transform.position + new Vector3(0,-h,0));
			Gizmos.DrawLine(transform.position + new Vector3(0,-h,0), transform.position);
		}
	}
	
	public new Renderer renderer{
		get{return GetComponent<Renderer>();}
	}
	
	public new Collider2D collider2D{
		get{return GetComponent<Collider2D>();}
	}

	protected virtual void Awake() {
		cutoffArea = Vector4.zero;
		if(renderer != null) {
			originalMaterial = renderer.material;
			// Every element starts on sorting layer 0 with order 0.
			renderer.sortingLayerID = 0;
			renderer.sortingOrder = 0;
		}
		
		if(GetComponent<SpriteRenderer>() != null) {
			// Size is taken from the sprite's world-space bounds.
			Bounds b = (renderer as SpriteRenderer).bounds;
			width = b.max.x - b.min.x;
			height = b.max.y - b.min.y;
		}
	}
	
	public virtual void show() {
		foreach(UIComponent c in children) {
			c.show();
		}
		if(renderer != null) {
			renderer.enabled = true;
		}
		if(collider2D != null) {
			collider2D.enabled = true;
		}
		_hide = false;
	}
	
	public virtual void hide() {
		foreach(UIComponent c in children) {
			c.hide();
		}
		if(renderer != null) {
			renderer.enabled = false;
		}
		if(collider2D != null) {
			collider2D.enabled = false;
		}
		_hide = true;
	}
	
	public virtual void setCutoff(bool _cutoff, Vector4 _cutoffArea = new Vector4()) {
		foreach(UIComponent c in children) {
			c.setCutoff(_cutoff, _cutoffArea);
		}
		if(_cutoff) {
			cutoffArea = _cutoffArea;
			if(renderer != null) {
				renderer.material = cutoffMaterial;
				// The clipping material gets the original texture and the clip area, so
				// setCutoff(false) can later restore the original material.
				renderer.material.mainTexture = originalMaterial.mainTexture;
				renderer.material.SetVector("_ClippingArea", _cutoffArea);
			}
		}
		else {
			cutoffArea = Vector4.zero;
			if(renderer != null) {
				renderer.material = originalMaterial;
			}
		}
	}
	
	public bool checkInsideCutoff(Vector3 mousePosition) {
		if(cutoffArea == Vector4.zero) {
			return true;
		}
		Vector2 p = CameraControl.convertMousePositionToWorld(mousePosition, 0f);
		// Half-open ranges: with area (0, 0, 2, 1), the point (2, 0.5) counts as outside.
		if(p.x >= cutoffArea.x && p.x < cutoffArea.z && p.y >= cutoffArea.y && p.y < cutoffArea.w) {
			return true;
		}
		return false;
	}
	
	public void addChild(UIComponent c) {
		children.Add(c);
		c.transform.parent = transform;
		// A new child takes its parent's visibility and cutoff.
		if(isHiding()) {
			c.hide();
		}
		else {
			c.show();
		}
		c.setCutoff(cutoffArea != Vector4.zero, cutoffArea);
	}
	
	public void removeChild(UIComponent c) {
		if(children.Remove(c)) {
			Destroy(c.gameObject);
		}
	}
	
	public void removeAllChildern() {
		// Iterates over a copy, because removeChild changes the list.
		foreach(UIComponent c in children.ToArray()) {
			removeChild(c);
		}
		children.Clear();
	}
}
