using UnityEngine;
using System.Collections.Generic;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.mediation.impl;
	using strange.extensions.injector.api;

	/// <summary>
	/// Mediator for the artefacts: one grid item per artefact, whose pieces are bought with coins
	/// or with stars.
	/// </summary>
	public class MediatorLayout_Artefacts : Mediator_Layout
	{
		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		[Inject]
		public Model_Game modelGame { get; set; }

		[Inject]
		public Model_Stats modelStats { get; set; }

		[Inject]
		public Host_Artefacts hostArtefacts { get; set; }

		[Inject]
		public Signal_SwitchLayout switchLayout { get; set; }

		[Inject]
		public Signal_SwitchHelp switchHelp { get; set; }

		[Inject]
		public ViewLayout_Artefacts view { get; set; }

		private List<Item_Artefact> _items = new List<Item_Artefact>();

		public override void OnRegister()
		{
			base.OnRegister();

			view.Init();

			InitGrid(hostArtefacts.collection);

			switchLayout.Listener += SwitchLayout;
			switchHelp.Listener += SwitchHelp;
			view.centerGrid.Listener += OnCenterGrid;
			modelGame.currentPlayer.cashCoins.signal.Listener += OnChangeCash;
			modelGame.currentPlayer.cashStars.signal.Listener += OnChangeCash;

			OnChangeCash(0);
		}

		public override void OnRemove()
		{
			base.OnRemove();

			switchLayout.Listener -= SwitchLayout;
			switchHelp.Listener -= SwitchHelp;
			view.centerGrid.Listener -= OnCenterGrid;
			modelGame.currentPlayer.cashCoins.signal.Listener -= OnChangeCash;
			modelGame.currentPlayer.cashStars.signal.Listener -= OnChangeCash;

			foreach (Item_Artefact item in _items)
			{
				item.clickButtonCostCoins.Listener -= OnClickButtonCostCoins;
				item.clickButtonCostStars.Listener -= OnClickButtonCostStars;
			}
		}

		private void InitGrid(List<Model_Artefact> collection)
		{
			if (view.grid && view.itemPrefab)
			{
				ShadowTools.DestroyAllChildren(view.grid.gameObject);

				foreach (Model_Artefact info in collection)
				{
					Item_Artefact item = NGUITools.AddChild(view.grid.gameObject, view.itemPrefab).GetComponent<Item_Artefact>();
					// Named after the artefact so each item can be found by name.
					item.name = info.name;
					item.Info = info;
					item.description = info.stringDescription;
					item.clickButtonCostCoins.Listener += OnClickButtonCostCoins;
					item.clickButtonCostStars.Listener += OnClickButtonCostStars;
					_items.Add(item);
				}

				view.grid.Reposition();
				NGUITools.NormalizeWidgetDepths(view.grid.gameObject);
			}
		}

		/// <summary>
		/// Both cost buttons of every item follow the cash, whichever of the two changed.
		/// </summary>
		private void OnChangeCash(int cash)
		{
			foreach (Item_Artefact item in _items)
			{
				item.OnChangeCashCoins(modelGame.currentPlayer.cashCoins.value);
				item.OnChangeCashStars(modelGame.currentPlayer.cashStars.value);
			}
		}

		private void OnClickButtonCostCoins(Model_Artefact info)
		{
			// The cost is taken before the level rises, since it is the price of the next piece.
			int cost = info.currCostCoins;
			if (!info.isMaxLevel && modelGame.currentPlayer.cashCoins.value >= cost)
			{
				Buy(info);
				modelGame.currentPlayer.cashCoins.value -= cost;
			}
		}

		private void OnClickButtonCostStars(Model_Artefact info)
		{
			int cost = info.currCostStars;
			if (!info.isMaxLevel && modelGame.currentPlayer.cashStars.value >= cost)
			{
				Buy(info);
				modelGame.currentPlayer.cashStars.value -= cost;
			}
		}

		/// <summary>
		/// The level rises before the cash falls, so the cash change enables the buttons against
		/// the next piece's price.
		/// </summary>
		private void Buy(Model_Artefact info)
		{
			info.currLevelNum.value += 1;
			modelStats.IncCounter(Model_Stats.Counters.PlayerBoughtArtifacts_All, 1);
			modelStats.IncCounter(info.counter, 1);
		}

		private void OnCenterGrid(Item_Artefact item)
		{
			// Unbinds first so only one Model_Artefact value is bound: the item now centered.
			if (injectionBinder.GetBinding<Model_Artefact>() != null)
			{
				injectionBinder.Unbind<Model_Artefact>();
			}
			injectionBinder.Bind<Model_Artefact>().ToValue(item.Info);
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
				case Enum_Layout.ArtefactsWithHelp:
					view.ShowPanelMain();
					view.ShowPanelHelp();
					break;
				
				case Enum_Layout.Artefacts:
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
