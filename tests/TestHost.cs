using UnityEngine;
using Xunit;
using strange.extensions.context.impl;
using MiroLor.Blitz.Host;

// The engine stand-in is one static world: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiroLor.Blitz.Tests
{
    /// <summary>
    /// Starts the game as the host does, on a fresh engine with PlayerPrefs in memory.
    /// </summary>
    public static class TestHost
    {
        public static void Start()
        {
            Engine.Reset();
            PlayerPrefs.Open(null);
            PlayerPrefs.DeleteAll();
            MiroLor.Blitz.Host.Host.Start(null);
        }

        public static string Run(string line)
        {
            return MiroLor.Blitz.Host.Host.Run(line);
        }

        public static T Find<T>(string path) where T : Component
        {
            GameObject go = GameObject.Find(path);
            return go ? go.GetComponent<T>() : null;
        }

        /// <summary>
        /// What the current scene's context injects for T.
        /// </summary>
        public static T Get<T>()
        {
            foreach (GameObject root in Engine.roots)
            {
                ContextView_Common view = root.GetComponent<ContextView_Common>();
                if (view) return ((Context)view.context).injectionBinder.GetInstance<T>();
            }
            return default(T);
        }
    }
}
