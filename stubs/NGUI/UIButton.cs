// Stand-in for the UI toolkit's UIButton (toolkit not shipped): the "OnClick" message runs onClick when the button is enabled and active.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isEnabled = true;

	private string mNormalSprite;

	// Shown at once on the sprite of the same object.
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	private void OnClick()
	{
		if (!isEnabled || !enabled || !gameObject.activeInHierarchy) return;
		UIButton previous = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = previous;
	}
}
