/*
 * Holds a UI event listener and a set of anchor transforms, assigned in the Inspector.
 */
using UnityEngine;

public class Backdoor: MonoBehaviour
{
    public UIEventListener eventListener = null;

    public Transform[] anchors;
}
