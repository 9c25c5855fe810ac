/*
 * Behaves exactly as AIidle but is queued under its own type name.
 */
using UnityEngine;


[AddComponentMenu("Scripts/AI/AIhesitate")]
public class AIhesitate : AIidle
{
}
