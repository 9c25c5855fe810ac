using UnityEngine;
using System.Collections.Generic;

public class RandomPicSelect : MonoBehaviour 
{
	
	public List<Sprite> spriteList = new List<Sprite>();
	
	// Use this for initialization
	void Start () 
	{
		SpriteRenderer spriteRender = GetComponent<SpriteRenderer>();
		
		// An empty list leaves the current sprite. The int Range excludes Count, so every index is
		// valid.
		if(spriteList.Count == 0)
		{
			return;
		}
		
		
		spriteRender.sprite = spriteList[Random.Range(0, spriteList.Count)];
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
