/*
 * Drives the victory screen. On registration it sets up the view, binds the replay and next
 * buttons, and fills the hero icon and reward text from the current hero and mission. It then
 * subscribes to three signals: level-passed, layout-switch and panel-tween. When the level is
 * passed, the human player's kill and capture counters and the level time are pushed into the
 * view. OnRemove detaches each subscription before freeing the view.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.impl;

namespace MiroLor.Blitz.Game
{
	public class MediatorLayout_Victory : Mediator_Layout
	{
		[Inject]
		public Host_Heroes hostHeroes { get; set; }
		
		[Inject]
		public Host_Missions hostMissions { get; set; }
		
		[Inject]
		public Model_Level modelLevel { get; set; }
		
		[Inject]
		public Signal_SwitchLayout switchLayout { get; set; }
		
		[Inject]
		public ViewLayout_Victory view { get; set; }
		
		public override void OnRegister()
		{
			base.OnRegister();
			
			view.Init();
			
			// Each handler is passed by name as a string, so the compiler does not check that the
			// method exists.
			SetDelegate(view.buttonReplay, "OnClickButtonReplay");
			SetDelegate(view.buttonNext, "OnClickButtonNext");

			// Stats are written only when levelPassed fires, not at registration.
			modelLevel.levelPassed.Listener += SetStats;

			view.iconHeroName = hostHeroes.currentHero.spriteHeadName;
			view.reward = hostMissions.currentMission.stringReward;
			
			switchLayout.Listener += SwitchLayout;
			view.tweenedPanelMain.Listener += OnTweenPanelMain;
		}
		
		public override void OnRemove()
		{
			DelDelegate(view.buttonReplay);
			DelDelegate(view.buttonNext);
			
			// Each detach here mirrors an attach in OnRegister. A handler left attached would keep
			// this mediator referenced and invoked after removal.
			modelLevel.levelPassed.Listener -= SetStats;

			switchLayout.Listener -= SwitchLayout;
			view.tweenedPanelMain.Listener -= OnTweenPanelMain;
			view.Free();
			
			base.OnRemove();
		}

		private void SetStats()
		{
			int kills = modelLevel.humanPlayer.GetCounter(LevelVO_Player.Counters.KilledUnits_All);
			int grabs = modelLevel.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_All);

			view.kills = kills.ToString();
			view.grabs = grabs.ToString();
			view.time = modelLevel.stringLevelTime;
		}
		
		private void OnClickButtonReplay()
		{
			// Scene names are a prefix plus Model_App.skin. Replay reloads the Game- scene of the
			// current skin, and next loads the Menu- scene of the same skin.
			Application.LoadLevel("Game-" + Model_App.skin);
		}
		
		private void OnClickButtonNext()
		{
			Application.LoadLevel("Menu-" + Model_App.skin);
		}

		private void OnTweenPanelMain(View_Layout.TweenState state)
		{
			switch (state)
			{
			// Any tween state not listed below is ignored.
			case View_Layout.TweenState.AfterHide:
				view.fxVictoryPlay = false;
				break;
			case View_Layout.TweenState.AfterShow:
				view.fxVictoryPlay = true;
				break;
			case View_Layout.TweenState.BeforeShow:
				view.sfxShowPlay = true;
				break;
			}
		}
		
		private void SwitchLayout(Enum_Layout layout)
		{
			switch (layout)
			{
				// Only the Victory layout shows this panel. Switching to any other layout hides
				// it.
				case Enum_Layout.Victory:
				{
					view.ShowPanelMain();
					
					break;
				}
				default:
				{
					view.HidePanelMain();
					
					break;
				}
			}
		}
	}
}
