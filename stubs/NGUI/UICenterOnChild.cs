// Stand-in for the UI toolkit's UICenterOnChild (toolkit not shipped): brings a child of its grid to the centre of the scroll view above and reports it.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	public GameObject centeredObject { get; private set; }

	public void CenterOn(Transform target)
	{
		UIScrollView view = FindScrollView();
		if (view != null && view.panel != null)
		{
			Vector2 offset = PanelCentre(view.panel) - PanelPoint(view.panel, target);
			view.MoveRelative(new Vector3(offset.x, offset.y, 0f));
		}
		centeredObject = target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
	}

	private UIScrollView FindScrollView()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIScrollView view = t.GetComponent<UIScrollView>();
			if (view != null) return view;
		}
		return null;
	}

	private static Vector2 PanelCentre(UIPanel panel)
	{
		return new Vector2(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y);
	}

	private static Vector2 PanelPoint(UIPanel panel, Transform target)
	{
		Vector3 p = panel.transform.InverseTransformPoint(target.position);
		return new Vector2(p.x, p.y);
	}
}
