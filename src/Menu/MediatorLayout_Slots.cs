/*
 * Runs the slot machine screen. A finished drag on the play button charges the play cost if the
 * view starts a spin. The view's stop signal pays a prize into the current player's coins or
 * stars.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	using strange.extensions.mediation.impl;
	using strange.extensions.injector.api;

	public class MediatorLayout_Slots : Mediator_Layout
	{
		[Inject]
		public Model_Game modelGame { get; set; }

		[Inject]
		public Signal_SwitchLayout switchLayout { get; set; }

		[Inject]
		public ViewLayout_Slots view { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();

			view.Init();

			switchLayout.Listener += SwitchLayout;

			view.buttonDragPlay.onDragFinished += OnDragFinishedButtonPlay;

			view.startGame.Listener += OnStartGame;
			view.stopGame.Listener += OnStopGame;
		}

		public override void OnRemove()
		{
			base.OnRemove();

			switchLayout.Listener -= SwitchLayout;

			view.buttonDragPlay.onDragFinished -= OnDragFinishedButtonPlay;

			view.startGame.Listener -= OnStartGame;
			view.stopGame.Listener -= OnStopGame;
		}

		public void OnDragFinishedButtonPlay()
		{
			// Example: with a cost of 10 and 25 coins the spin starts and 15 remain; with 5 coins
			// nothing happens. Coins are taken only when Play returns true.
			if (modelGame.currentPlayer.cashCoins.value >= view.costToPlay)
			{
				if (view.Play())
				{
					modelGame.currentPlayer.cashCoins.value -= view.costToPlay;
				}
			}
		}

		private void OnStartGame(ViewLayout_Slots.SlotType type)
		{
		}

		private void OnStopGame(ViewLayout_Slots.SlotType type)
		{
			Debug.Log("Slots: end game with <" + type + ">");

			// Three coins, three cash or three stars pay their prize; the other symbols pay nothing.
			switch (type.spriteName)
			{
				case "SFBZUI_Icon_Coin_Gold":
					modelGame.currentPlayer.cashCoins.value += view.coinsPrize;
					break;

				case "SFBZUI_Icon_Cash_Green":
					modelGame.currentPlayer.cashCoins.value += view.coinsPackPrize;
					break;

				case "SFBZUI_Icon_Star_Gold":
					modelGame.currentPlayer.cashStars.value += view.starPrize;
					break;
			}
		}

		private void SwitchLayout(Enum_Layout layout)
		{
			// This screen has no help panel; only Enum_Layout.Slots shows its main panel.
			switch(layout)
			{
				case Enum_Layout.Slots:
					view.ShowPanelMain();
					break;
				
				default:
					view.HidePanelMain();
					break;
			}
		}
	}
}
