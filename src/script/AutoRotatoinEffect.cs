using UnityEngine;

public class AutoRotatoinEffect : MonoBehaviour {

    public float rotationSpeed;

    float startZ;

    float timer;

	// Use this for initialization
	void Start () {
        startZ = gameObject.transform.rotation.eulerAngles.z;
    }
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        // rotationSpeed is added each frame, so it means degrees per frame and the spin rate
        // depends on frame rate.
        startZ += rotationSpeed;
        gameObject.transform.rotation = Quaternion.Euler(0,0,startZ);
    }
}
