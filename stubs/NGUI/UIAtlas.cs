// Stand-in for the UI toolkit's UIAtlas and UISpriteData (toolkit not shipped; the art is missing): a blank atlas answering a 64x64 sprite for any name.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
	public string name;
	public int x;
	public int y;
	public int width;
	public int height;
	public int paddingLeft;
	public int paddingRight;
	public int paddingTop;
	public int paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
	public const int placeholderSize = 64;

	private Dictionary<string, UISpriteData> mSprites = new Dictionary<string, UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		UISpriteData sprite;
		if (!mSprites.TryGetValue(name, out sprite))
		{
			sprite = new UISpriteData { name = name, width = placeholderSize, height = placeholderSize };
			mSprites[name] = sprite;
		}
		return sprite;
	}
}
