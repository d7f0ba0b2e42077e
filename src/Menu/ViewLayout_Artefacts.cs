/*
 * Hooks the grid's UICenterOnChild, if both exist, so each centered child's Item_Artefact is sent
 * through centerGrid for a mediator to act on.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.signal.impl;

	public class ViewLayout_Artefacts : View_Layout
	{
		public Signal<Item_Artefact> centerGrid = new Signal<Item_Artefact>();

		public GameObject itemPrefab;
		public UIGrid grid;

		public override void Init()
		{
			base.Init();

			if (grid)
			{
				UICenterOnChild centerOnChild = grid.GetComponent<UICenterOnChild>();
				if (centerOnChild)
				{
					centerOnChild.onCenter = OnCenterGrid;
				}
			}
		}

		private void OnCenterGrid(GameObject centeredObject)
		{
			// Dispatches null if the centered object has no Item_Artefact.
			centerGrid.Dispatch(centeredObject.GetComponent<Item_Artefact>());
		}
	}
}
