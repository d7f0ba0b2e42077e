/*
 * Drives the missions menu screen. It fills the view's grid with one item per mission from
 * Host_Missions and marks the first unfinished mission for the view to scroll to. It also reacts
 * to layout and help signals. Centering an item rebinds Model_Mission in the injector to that
 * item's data. Pressing an item's play button records the mission number and starts loading the
 * game scene once.
 */
using UnityEngine;
using System.Collections;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.mediation.impl;
	using strange.extensions.injector.api;

	public class MediatorLayout_Missions : Mediator_Layout
	{
		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		[Inject]
		public Host_Missions hostMissions { get; set; }

		[Inject]
		public Signal_SwitchLayout switchLayout { get; set; }

		[Inject]
		public Signal_SwitchHelp switchHelp { get; set; }

		[Inject]
		public ViewLayout_Missions view { get; set; }

		/// <summary>
		/// Set by LoadSceneAsync when loading starts; while it is non-null, further play clicks are
		/// ignored.
		/// </summary>
		private AsyncOperation operation;

		public override void OnRegister()
		{
			base.OnRegister();

			view.Init();

			InitGrid(hostMissions.collection);

			view.labelHelpText = Localization.Get("Text_Premium_Missions");

			switchLayout.Listener += SwitchLayout;
			switchHelp.Listener += SwitchHelp;
			view.centerGrid.Listener += OnCenterGrid;
		}

		public override void OnRemove()
		{
			base.OnRemove();

			switchLayout.Listener -= SwitchLayout;
			switchHelp.Listener -= SwitchHelp;
			view.centerGrid.Listener -= OnCenterGrid;
		}

		private void InitGrid(System.Collections.Generic.List<Model_Mission> collection)
		{
			var itemPrefab = view.itemPrefab;

			// Unity objects convert to false when missing, so nothing is built unless the scroll
			// view, grid and prefab all exist.
			if (view.scrollView && view.grid && itemPrefab)
			{
				view.centerItem = null;
				ShadowTools.DestroyAllChildren(view.grid.gameObject);

				foreach(var info in collection)
				{
					Item_Mission item = NGUITools.AddChild(view.grid.gameObject, itemPrefab).GetComponent<Item_Mission>();
					item.Info = info;
					item.clickButtonPlay.Listener += OnClickButtonPlay;
					// The first mission with completed equal to 0 becomes centerItem. For example,
					// completed values 1, 1, 0, 0 pick the third item; if every mission is
					// completed, centerItem stays null and the view does not scroll.
					if (view.centerItem == null && info.completed.value == 0)
					{
						view.centerItem = item.transform;
					}
				}

				view.grid.Reposition();
				NGUITools.NormalizeWidgetDepths(view.grid.gameObject);
			}
		}

		private void OnClickButtonPlay(Model_Mission info)
		{
			if (operation != null)
				return;

			UIButton.current.isEnabled = false;
			hostMissions.currentMissionNum.value = info.num;
			StartCoroutine(LoadSceneAsync("Game-" + Model_App.skin));
			UIButton.current.isEnabled = true;
		}

		private System.Collections.IEnumerator LoadSceneAsync(string levelName)
		{
			operation = Application.LoadLevelAsync(levelName);
			yield return operation;
		}

		private void OnCenterGrid(Item_Mission item)
		{
			if (injectionBinder.GetBinding<Model_Mission>() != null)
			{
				injectionBinder.Unbind<Model_Mission>();
			}
			// Unbinding first replaces the previous binding, so only the most recently centered
			// mission is bound.
			injectionBinder.Bind<Model_Mission>().ToValue(item.Info);
		}

		private void SwitchHelp()
		{
			if (view.isActivePanelMain)
			{
				if (view.isActivePanelHelp) view.HidePanelHelp();
				else view.ShowPanelHelp(); 
			}
		}

		private void SwitchLayout(Enum_Layout layout)
		{
			switch(layout)
			{
				case Enum_Layout.MissionsWithHelp:
					view.ShowPanelMain();
					view.ShowPanelHelp();
					break;
				
				case Enum_Layout.Missions:
					view.ShowPanelMain();
					view.HidePanelHelp();
					break;
				
				default:
					view.HidePanelMain();
					view.HidePanelHelp();
					break;
			}
		}
	}
}
