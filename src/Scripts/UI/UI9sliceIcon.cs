/*
 * Adds a single Texture2D field, named sprite, to UIIcon.
 */
using UnityEngine;

public class UI9sliceIcon : UIIcon {
	public Texture2D sprite;
}
