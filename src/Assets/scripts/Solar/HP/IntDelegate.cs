using UnityEngine;

// HPController.hitDelegate (the object hit, the HP it lost) and ResultDinoInfo.summonUICallBack.
public delegate void IntDelegate(GameObject go, int value);
