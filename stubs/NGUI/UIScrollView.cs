// Stand-in for the UI toolkit's UIScrollView (toolkit not shipped): moves its content and the clip of its panel; drag amounts are only kept.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	private UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public float dragAmountX { get; private set; }
	public float dragAmountY { get; private set; }

	// The clip moves against the content so that the view window stays where it was.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel == null) return;
		panel.clipOffset = new Vector2(panel.clipOffset.x - relative.x, panel.clipOffset.y - relative.y);
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		dragAmountX = x;
		dragAmountY = y;
	}
}
