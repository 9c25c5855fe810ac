using UnityEngine;

public class GhostFireEffectMaker : MonoBehaviour {

    public Transform ghostFireEffectPrefab;

	// Use this for initialization
	void Start () {

     
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void ghostFireEffectMake(GameObject go ){

        if(ghostFireEffectPrefab == null){
            
            return;
        }

        // Spawns at world y 0, keeping this object's x and z. Nothing spawns while no prefab is
        // set.
        Instantiate(ghostFireEffectPrefab, new Vector3(transform.position.x, 0 ,transform.position.z), Quaternion.identity);


    }
}
