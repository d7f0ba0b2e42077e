/*
 * Runs the products screen. It reads product names from a text resource and builds one
 * Model_Product per name for the view's grid. It rebinds Model_Product in the injector to
 * whichever item the grid centers. Layout and help signals show or hide its panels.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.mediation.impl;
	using strange.extensions.injector.api;

	public class MediatorLayout_Products : Mediator_Layout
	{
		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		[Inject]
		public Signal_SwitchLayout switchLayout { get; set; }

		[Inject]
		public Signal_SwitchHelp switchHelp { get; set; }

		[Inject]
		public ViewLayout_Products view { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();

			// Products.json lists the product names.
			System.Collections.Generic.Dictionary<string, Model_Product> collection = new System.Collections.Generic.Dictionary<string, Model_Product>();
			foreach (JSONObject jo in new JSONObject(Resources.Load<TextAsset>("Products").text).list)
			{
				// Keying by name means a name listed twice yields a single product, the later
				// entry replacing the earlier.
				collection[jo.str] = new Model_Product(jo.str);
			}
			view.Init(collection.Values);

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

		private void OnCenterGrid(Item_Product item)
		{
			// Removing the old binding first leaves only the most recently centered product bound.
			if (injectionBinder.GetBinding<Model_Product>() != null)
			{
				injectionBinder.Unbind<Model_Product>();
			}
			injectionBinder.Bind<Model_Product>().ToValue(item.Info);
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
				// ProductsWithHelp shows both panels, Products only the main one, and any other
				// layout hides both.
				case Enum_Layout.ProductsWithHelp:
					view.ShowPanelMain();
					view.ShowPanelHelp();
					break;
				
				case Enum_Layout.Products:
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
