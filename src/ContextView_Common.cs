using UnityEngine;
using strange.extensions.context.impl;

namespace MiroLor.Blitz
{
    /// <summary>
    /// Base of both scene roots. The derived Awake makes the context; Start injects this view and
    /// launches the context.
    /// </summary>
    public class ContextView_Common : ContextView
    {
        [Inject] public Model_App modelApp { get; set; }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
            ((Context)context).injectionBinder.Inject(this);
            context.Launch();
        }

        protected virtual void Update()
        {
            UpdateInputTest();
        }

        /// <summary>
        /// The debug keys of each scene.
        /// </summary>
        protected virtual void UpdateInputTest()
        {
        }

        private void OnApplicationFocus(bool focus)
        {
            modelApp.applicationFocus.Dispatch(focus);
        }

        private void OnApplicationPause(bool pause)
        {
            modelApp.applicationPause.Dispatch(pause);
        }
    }
}
