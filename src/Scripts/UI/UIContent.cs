/*
 * Adds nothing to UIComponent; as a concrete class it can be attached as a component.
 */
using UnityEngine;

public class  UIContent : UIComponent {
}
