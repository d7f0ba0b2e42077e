/*
 * Game context bindings: on top of the common bindings it registers the building tables, the level
 * model, view-to-mediator pairs for the level layers and layouts, the start command and the two
 * game signals.
 */
using MiroLor.Blitz;

using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;


namespace MiroLor.Blitz.Game
{
	public class Context_Game : Context_Common
	{
		public Context_Game(MonoBehaviour contextView) : base(contextView)
		{
		}


	 	protected override void mapBindings()
	 	{
			base.mapBindings();
			
			// The Host_Buildings instance is built right here at mapping time, so its constructor
			// fills the static building tables before anything is injected.
			injectionBinder.Bind<Host_Buildings>().ToValue(new Host_Buildings());
			injectionBinder.Bind<Model_Level>().To<Model_Level>().ToSingleton();
			
			mediationBinder.Bind<ViewLayout_Level>().To<MediatorLayout_Level>();
			mediationBinder.Bind<View_GameLayerGround>().To<Mediator_GameLayerGround>();
			mediationBinder.Bind<View_GameLayerRoute>().To<Mediator_GameLayerRoute>();
			mediationBinder.Bind<View_GameLayerObjects>().To<Mediator_GameLayerObjects>();
			mediationBinder.Bind<ViewLayout_Controls>().To<MediatorLayout_Controls>();
			mediationBinder.Bind<ViewLayout_LevelUI>().To<MediatorLayout_LevelUI>();
			mediationBinder.Bind<ViewLayout_Tutorial>().To<MediatorLayout_Tutorial>();
			mediationBinder.Bind<ViewLayout_Briefing>().To<MediatorLayout_Briefing>();
			mediationBinder.Bind<ViewLayout_Defeat>().To<MediatorLayout_Defeat>();
			mediationBinder.Bind<ViewLayout_Victory>().To<MediatorLayout_Victory>();
			
			// Once unbinds the command after its first run, so a later dispatch of the start
			// signal does not run Command_StartContext again.
			commandBinder.Bind<Signal_StartContext>().To<Command_StartContext>().Once();

			//Bind our additional service signal
			injectionBinder.Bind<Signal_SwitchLayout>().ToSingleton();

			//Bind tutorial signal
			injectionBinder.Bind<Signal_ShowTutorial>().ToSingleton();
	 	}
	}

	/// <summary>
	/// Bound as singletons, so the start command and any injected listener share one instance of
	/// each signal.
	/// </summary>
	public class Signal_SwitchLayout : Signal<Enum_Layout> {}

	public class Signal_ShowTutorial : Signal<Model_Tutorial> {}
}
