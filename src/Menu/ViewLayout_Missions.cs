/*
 * Holds the missions grid and help label and reports each newly centered grid item through
 * centerGrid.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.signal.impl;

	public class ViewLayout_Missions : View_Layout
	{
		public Signal<Item_Mission> centerGrid = new Signal<Item_Mission>();

		public GameObject itemPrefab;
		public UIScrollView scrollView;
		public UIGrid grid;
		public UILabel labelHelp;
		/// <summary>
		/// Set by the missions mediator to the first unfinished mission, or null if none.
		/// </summary>
		public Transform centerItem;

		public string labelHelpText
		{
			set
			{
				if (labelHelp)
				{
					labelHelp.text = value;
				}
			}
		}

		protected override void Start()
		{
			base.Start();

			if (scrollView && centerItem)
			{
				// Moving by the negative local position brings that item into the scroll view at
				// start.
				scrollView.MoveRelative(-centerItem.localPosition);
			}
		}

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
			centerGrid.Dispatch(centeredObject.GetComponent<Item_Mission>());
		}
	}
}
