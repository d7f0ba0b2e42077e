using UnityEngine;
using strange.extensions.context.impl;

namespace MiroLor.Blitz
{
    /// <summary>
    /// The bindings both scenes share. The models keep their state in PlayerPrefs, so each scene's
    /// fresh singletons read what the previous scene wrote.
    /// </summary>
    public class Context_Common : Context
    {
        public Context_Common(MonoBehaviour contextView) : base(contextView) {}

        protected override void mapBindings()
        {
            base.mapBindings();

            // The localization service sets the language as it is made, before any text is read.
            injectionBinder.Bind<IServiceLocalization>().ToValue(new ServiceLocalization_Local());
            injectionBinder.Bind<IServiceAnalytics>().To<ServiceAnalytics_Flurry>().ToSingleton();
            injectionBinder.Bind<IRoutineRunner>().To<RoutineRunner>().ToSingleton();

            injectionBinder.Bind<Model_App>().ToSingleton();
            injectionBinder.Bind<Model_Game>().ToSingleton();
            injectionBinder.Bind<Model_Stats>().ToSingleton();
            injectionBinder.Bind<Model_Social>().ToSingleton();

            injectionBinder.Bind<Host_Missions>().ToSingleton();
            injectionBinder.Bind<Host_Tutorials>().ToSingleton();
            injectionBinder.Bind<Host_Heroes>().ToSingleton();
            injectionBinder.Bind<Host_Artefacts>().ToSingleton();
            injectionBinder.Bind<Host_Awards>().ToSingleton();
        }

        /// <summary>
        /// Called by ContextView_Common.Start: every view under the context view registered in its
        /// own Awake, so the start command finds all mediators listening.
        /// </summary>
        public override void Launch()
        {
            base.Launch();

            injectionBinder.GetInstance<Signal_StartContext>().Dispatch();
        }
    }
}
