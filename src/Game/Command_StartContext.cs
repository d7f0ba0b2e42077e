/*
 * Runs when a game context starts. It clears the player's first-enter flag, loads the current
 * mission into the level model, then picks the opening layout. Missions 1 to 4 each map to one
 * tutorial: if that tutorial exists and is not complete, the tutorial layout is shown and the
 * tutorial dispatched, otherwise the briefing layout is shown.
 */
using MiroLor.Blitz;
using strange.extensions.command.impl;

namespace MiroLor.Blitz.Game
{
	public class Command_StartContext : Command
	{
		[Inject]
		public Host_Missions hostMissions {get;set;}

		[Inject]
		public Host_Tutorials hostTutorials {get;set;}

		[Inject]
		public Model_Game modelGame {get;set;}

		[Inject]
		public Model_Level modelLevel {get;set;}

		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public UnityEngine.GameObject contextView {get;set;}
		
		[Inject]
		public Signal_SwitchLayout switchLayout {get;set;}

		[Inject]
		public Signal_ShowTutorial showTutorial {get;set;}
		

		public override void Execute()
		{
			// The flag is only lowered here, from 1 to 0; any other value is left as it is.
			if (modelGame.currentPlayer.eventFirstEnterGame.value == 1)
			{
				modelGame.currentPlayer.eventFirstEnterGame.value = 0; 
			}

			Model_Mission currentMission = hostMissions.currentMission;
			modelLevel.Load(currentMission);


			if (currentMission.num == 1 || 
				currentMission.num == 2 ||
				currentMission.num == 3 ||
				currentMission.num == 4
			)
			{
				// The mission number is padded to three digits and a suffix appended, so mission 3
				// gives "Tutorial_M003_ForgeShow".
				string tutorialID = string.Format("Tutorial_M{0:d3}_", currentMission.num);
				
				switch(currentMission.num)
				{
				case 1:
					tutorialID += "SingleAttack";
					break;
				case 2:
					tutorialID += "DoubleAttack";
					break;
				case 3:
					tutorialID += "ForgeShow";
					break;
				case 4:
					tutorialID += "StableShow";
					break;
				}

				Model_Tutorial tutorial = hostTutorials.GetTutorial(tutorialID);

				// A missing tutorial is treated like a finished one and falls through to the
				// briefing.
				if (tutorial != null && tutorial.complete.value == 0)
				{
					switchLayout.Dispatch(Enum_Layout.Tutorial);
					showTutorial.Dispatch(tutorial); 
				}
				else
				{
					switchLayout.Dispatch(Enum_Layout.Briefing);
				}
			}
			else
			{
				switchLayout.Dispatch(Enum_Layout.Briefing);
			}
		}
	}
}
