using UnityEngine;
using System.Collections.Generic;

// The named sprites sliced from one texture in Resources (house avatars, flags, item icons, image digits).
public class SpriteSheet
{
	private Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	public SpriteSheet(string resourcePath)
	{
		foreach (Sprite sprite in Resources.LoadAll<Sprite>(resourcePath))
			sprites[sprite.name] = sprite;
	}

	// null when the sheet has no sprite of that name
	public Sprite get(string name)
	{
		Sprite sprite;
		if (name == null || !sprites.TryGetValue(name, out sprite))
			return null;
		return sprite;
	}
}
