/*
 * A UIComponent subtype that adds no members of its own.
 */
using UnityEngine;

public class UIIcon : UIComponent 
{	


}
