using UnityEngine;
using System.Collections.Generic;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.mediation.impl;
	using strange.extensions.injector.api;

	/// <summary>
	/// Mediator for the awards: one grid item per award, each following its statistics counter and
	/// crediting the reward of every level reached.
	/// </summary>
	public class MediatorLayout_Awards : Mediator_Layout
	{
		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		[Inject]
		public Model_Game modelGame { get; set; }

		[Inject]
		public Model_Stats modelStats { get; set; }

		[Inject]
		public Host_Awards hostAwards { get; set; }

		[Inject]
		public Signal_SwitchLayout switchLayout { get; set; }

		[Inject]
		public Signal_SwitchHelp switchHelp { get; set; }

		[Inject]
		public ViewLayout_Awards view { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();

			view.Init();

			// Counters may have grown while the menu was closed (in battle), so each award first
			// catches up with its counter and credits the levels reached meanwhile.
			foreach (Model_Award info in hostAwards.collection)
			{
				info.SetCounter(modelStats.GetCounter(info.counter), modelGame.currentPlayer);
			}

			InitGrid(hostAwards.collection);

			switchLayout.Listener += SwitchLayout;
			switchHelp.Listener += SwitchHelp;
			view.centerGrid.Listener += OnCenterGrid;
			modelStats.changeCounter.Listener += OnChangeCounter;
		}

		public override void OnRemove()
		{
			base.OnRemove();

			switchLayout.Listener -= SwitchLayout;
			switchHelp.Listener -= SwitchHelp;
			view.centerGrid.Listener -= OnCenterGrid;
			modelStats.changeCounter.Listener -= OnChangeCounter;
		}

		private void InitGrid(List<Model_Award> collection)
		{
			if (view.grid && view.itemPrefab)
			{
				ShadowTools.DestroyAllChildren(view.grid.gameObject);

				foreach (Model_Award info in collection)
				{
					Item_Award item = NGUITools.AddChild(view.grid.gameObject, view.itemPrefab).GetComponent<Item_Award>();
					// Named after the award so each item can be found by name.
					item.name = info.name;
					item.info = info;
				}

				view.grid.Reposition();
				NGUITools.NormalizeWidgetDepths(view.grid.gameObject);
			}
		}

		private void OnChangeCounter(Model_Stats.Counters counter, int value)
		{
			foreach (Model_Award info in hostAwards.collection)
			{
				if (info.counter == counter)
				{
					info.SetCounter(value, modelGame.currentPlayer);
				}
			}
		}

		private void OnCenterGrid(Item_Award item)
		{
			// Unbinds first so only one Model_Award value is bound: the item now centered.
			if (injectionBinder.GetBinding<Model_Award>() != null)
			{
				injectionBinder.Unbind<Model_Award>();
			}
			injectionBinder.Bind<Model_Award>().ToValue(item.info);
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
				case Enum_Layout.AwardsWithHelp:
					view.ShowPanelMain();
					view.ShowPanelHelp();
					break;
				
				case Enum_Layout.Awards:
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
