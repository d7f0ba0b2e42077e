// Stand-in for the UI toolkit's UIGrid (toolkit not shipped): Reposition lays the active children out in cells, in child order.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	const float cellWidth = 200f;

	// One line growing right from the grid's origin.
	public void Reposition()
	{
		int index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(index * cellWidth, 0f, child.localPosition.z);
			index++;
		}
	}
}
