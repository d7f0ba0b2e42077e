/*
 * Sets up the menu's dependency wiring and chooses which layout opens first.
 * Context_Menu.mapBindings pairs each menu view with its mediator, binds Signal_StartContext to
 * Command_StartContext for one firing, and registers the layout and help signals as singletons.
 * Command_StartContext then checks the player's tutorial flags in a fixed order. It dispatches
 * Signal_SwitchLayout with either a help variant of a layout or the plain Missions layout.
 */
using UnityEngine;

using strange.extensions.context.api;
using strange.extensions.context.impl;

using strange.extensions.command.api;

namespace MiroLor.Blitz.Menu {
									
	public class Context_Menu : Context_Common {

		public Context_Menu(MonoBehaviour contextView) : base(contextView) {}

		/// <summary>
		/// The common bindings are mapped first; the menu's own views, command and signals are
		/// added after them.
		/// </summary>
		protected override void mapBindings() {
			base.mapBindings();

			// Map bindings
			mediationBinder.Bind<ViewLayout_Background>()		.To<MediatorLayout_Background>();
			mediationBinder.Bind<ViewLayout_Controls>()			.To<MediatorLayout_Controls>();
			mediationBinder.Bind<ViewLayout_Options>()			.To<MediatorLayout_Options>();
			mediationBinder.Bind<ViewLayout_PlayerSkills>()		.To<MediatorLayout_PlayerSkills>();
			mediationBinder.Bind<ViewLayout_Artefacts>()		.To<MediatorLayout_Artefacts>();
			mediationBinder.Bind<ViewLayout_Awards>()			.To<MediatorLayout_Awards>();
			mediationBinder.Bind<ViewLayout_Missions>()			.To<MediatorLayout_Missions>();
			mediationBinder.Bind<ViewLayout_Products>()			.To<MediatorLayout_Products>();
			mediationBinder.Bind<ViewLayout_Slots>()			.To<MediatorLayout_Slots>();
			
			mediationBinder.Bind<ViewLayout_DialogBox>()		.To<MediatorLayout_DialogBox>();

			// Map Command
			commandBinder.Bind<Signal_StartContext>().To<Command_StartContext>().Once();
		
			// Map singletons
			injectionBinder.Bind<Signal_SwitchLayout>()			.ToSingleton();
			injectionBinder.Bind<Signal_SwitchHelp>()			.ToSingleton();
		}

	}

	public class Command_StartContext : strange.extensions.command.impl.Command {
		[Inject]										public Host_Missions		hostMissions		{ get; set; }
		[Inject]										public Model_Game			modelGame			{ get; set; }
		
		[Inject]										public Signal_SwitchLayout	switchLayout		{ get; set; }
		[Inject]										public Signal_SwitchHelp	switchHelp			{ get; set; }

		[Inject (strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]		public GameObject contextView	{ get; set; }
			
		/// <summary>
		/// The branches are tried in order and at most one runs. Each tutorial flag is set to 1 as
		/// its help layout is shown, so that branch is skipped on later starts. Example: if
		/// tutorialMenuMissions is 1, currentMission.num is 3 and tutorialMenuArtefacts is 0, the
		/// skills branch fails on the mission number and ArtefactsWithHelp opens.
		/// </summary>
		public override void Execute() {
			// The missions help depends only on the two flags, not on the mission number; both
			// flags are flipped, so the condition is false afterwards.
			if (modelGame.currentPlayer.tutorialMenuMissions.value == 0 && modelGame.currentPlayer.eventFirstEnterMenu.value == 1) {
				modelGame.currentPlayer.eventFirstEnterMenu.value = 0;
				modelGame.currentPlayer.tutorialMenuMissions.value = 1;
				switchLayout.Dispatch(Enum_Layout.MissionsWithHelp);
			} else if (modelGame.currentPlayer.tutorialMenuPlayerSkills.value == 0 && hostMissions.currentMission.num == 2) {
				modelGame.currentPlayer.tutorialMenuPlayerSkills.value = 1;
				switchLayout.Dispatch(Enum_Layout.SkillsWithHelp);
			} else if (modelGame.currentPlayer.tutorialMenuArtefacts.value == 0 && hostMissions.currentMission.num == 3) {
				modelGame.currentPlayer.tutorialMenuArtefacts.value = 1;
				switchLayout.Dispatch(Enum_Layout.ArtefactsWithHelp);
			} else if (modelGame.currentPlayer.tutorialMenuAwards.value == 0 && hostMissions.currentMission.num == 4) {
				modelGame.currentPlayer.tutorialMenuAwards.value = 1;
				switchLayout.Dispatch(Enum_Layout.AwardsWithHelp);
			} else {
				switchLayout.Dispatch(Enum_Layout.Missions);
			}
		}

	}
	
	/// <summary>
	/// Carries the layout to show as its single argument.
	/// </summary>
	public class Signal_SwitchLayout : strange.extensions.signal.impl.Signal<Enum_Layout> {}
	
	public class Signal_SwitchHelp : strange.extensions.signal.impl.Signal {}
	
}
