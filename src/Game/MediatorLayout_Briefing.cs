using UnityEngine;
using System;

namespace MiroLor.Blitz.Game
{
	/// <summary>
	/// Mediator for the briefing screen: shows the current hero's head and the mission's reward on
	/// the Briefing layout; Play starts the battle and Back returns to the menu.
	/// </summary>
	public class MediatorLayout_Briefing : Mediator_Layout
	{
		[Inject]
		public Host_Heroes hostHeroes { get; set; }
		
		[Inject]
		public Host_Missions hostMissions { get; set; }
		
		[Inject]
		public Signal_SwitchLayout switchLayout { get; set; }
		
		[Inject]
		public ViewLayout_Briefing view { get; set; }
		
		public override void OnRegister()
		{
			base.OnRegister();
			
			view.Init();
			
			SetDelegate(view.buttonBack, "OnClickButtonBack");
			SetDelegate(view.buttonPlay, "OnClickButtonPlay");
			
			switchLayout.Listener += SwitchLayout;
		}
		
		public override void OnRemove()
		{
			DelDelegate(view.buttonBack);
			DelDelegate(view.buttonPlay);
			
			switchLayout.Listener -= SwitchLayout;
			view.Free();
			
			base.OnRemove();
		}
		
		private void OnClickButtonBack()
		{
			Application.LoadLevel("Menu-" + Model_App.skin);
		}
		
		/// <summary>
		/// The Gameplay layout shows the level and unpauses the battle through the level
		/// mediator; this panel hides itself in SwitchLayout.
		/// </summary>
		private void OnClickButtonPlay()
		{
			switchLayout.Dispatch(Enum_Layout.Gameplay);
		}
		
		private void SwitchLayout(Enum_Layout layout)
		{
			switch (layout)
			{
				// Hero and reward are read each time the briefing opens, so they match the
				// mission the start command has just loaded.
				case Enum_Layout.Briefing:
				{
					view.iconHeroName = hostHeroes.currentHero.spriteHeadName;
					view.reward = hostMissions.currentMission.stringReward;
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
