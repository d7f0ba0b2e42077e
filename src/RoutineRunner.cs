/*
 * Lets objects without a MonoBehaviour start Unity coroutines by routing them to a
 * RoutineRunnerBehaviour, added to the injected context view once injection has finished.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.injector.api;

namespace MiroLor.Blitz
{
    [Implements(typeof(IRoutineRunner), InjectionBindingScope.CROSS_CONTEXT)]
    public class RoutineRunner : IRoutineRunner
    {
        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }


        private RoutineRunnerBehaviour mb;


        [PostConstruct]
        public void PostConstruct()
        {
            // Coroutines run on this component, so they stop if the context view is deactivated or
            // destroyed.
            mb = contextView.AddComponent<RoutineRunnerBehaviour>();
        }


        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return mb.StartCoroutine(routine);
        }
    }
}
