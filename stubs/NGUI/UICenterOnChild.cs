// Stand-in for the UI toolkit's UICenterOnChild (toolkit not shipped): brings a child of its grid to the centre of the scroll view above and reports it.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	public GameObject centeredObject { get; private set; }

	// Centres the active child nearest the view's centre (the first one without a scroll view).
	public void Recenter()
	{
		UIScrollView view = FindScrollView();
		Transform nearest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			if (view == null || view.panel == null)
			{
				nearest = child;
				break;
			}
			float distance = (PanelPoint(view.panel, child) - PanelCentre(view.panel)).sqrMagnitude;
			if (distance < best)
			{
				best = distance;
				nearest = child;
			}
		}
		if (nearest != null) CenterOn(nearest);
	}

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
