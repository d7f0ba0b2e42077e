/*
 * Context view of the game scene: it builds the game context when it wakes and, on top of the
 * shared input test, maps keys to debug actions on the level model.
 */
using MiroLor.Blitz;
using UnityEngine;
using strange.extensions.context.impl;

namespace MiroLor.Blitz.Game
{
	public class ContextView_Game : ContextView_Common
	{
		[Inject]
		public Model_Level modelLevel {get;set;}
		
		[Inject]
		public Signal_SwitchLayout switchLayout {get;set;}


		protected override void Awake()
		{
			base.Awake();

			//This context must be created on Awake of the view, since
			//"ContextView's Awake() sets context, so, you can't create a new Context{} instance variable."
			context = new Context_Game(this);
		}
		

		/// <summary>
		/// Q, W, E and R flip the AI flag of players 1 to 4, so players must hold at least five
		/// entries; A, S, D and F make player 1 to 4 the human and G sets 0; Z and X force a won or
		/// lost battle.
		/// </summary>
		protected override void UpdateInputTest()
		{
			base.UpdateInputTest();
			
			if(Input.GetKeyDown(KeyCode.Q))
			{
				modelLevel.players[1].AI = ! modelLevel.players[1].AI;
			}
			
			if(Input.GetKeyDown(KeyCode.W))
			{
				modelLevel.players[2].AI = ! modelLevel.players[2].AI;
			}
			
			if(Input.GetKeyDown(KeyCode.E))
			{
				modelLevel.players[3].AI = ! modelLevel.players[3].AI;
			}
			
			if(Input.GetKeyDown(KeyCode.R))
			{
				modelLevel.players[4].AI = ! modelLevel.players[4].AI;
			}

			if(Input.GetKeyDown(KeyCode.A))
			{
				modelLevel.humanID = 1;
			}

			if(Input.GetKeyDown(KeyCode.S))
			{
				modelLevel.humanID = 2;
			}
			
			if(Input.GetKeyDown(KeyCode.D))
			{
				modelLevel.humanID = 3;
			}
			
			if(Input.GetKeyDown(KeyCode.F))
			{
				modelLevel.humanID = 4;
			}
			
			if(Input.GetKeyDown(KeyCode.G))
			{
				modelLevel.humanID = 0;
			}


			if(Input.GetKeyDown(KeyCode.Z))
			{
				modelLevel.CheatWonBattle();
			}
			
			if(Input.GetKeyDown(KeyCode.X))
			{
				modelLevel.CheatLostBattle();
			}
		}
		
		/// <summary>
		/// Adds nothing to the base update.
		/// </summary>
		protected override void Update()
		{
			base.Update();
		}
	}
}
