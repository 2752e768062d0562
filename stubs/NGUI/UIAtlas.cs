// Replacement for NGUI: UIAtlas, the list of an atlas's sprites by name with their rects in pixels.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name;
		public Rect outer;
	}

	public List<Sprite> spriteList = new List<Sprite>();

	// The sprite of that name, or null.
	public Sprite GetSprite (string name)
	{
		foreach (Sprite sp in spriteList)
			if (sp.name == name) return sp;
		return null;
	}
}
