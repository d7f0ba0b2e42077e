/*
 * Satisfies IServiceAnalytics with methods that do nothing, so events and view logs sent through
 * it have no effect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiroLor.Blitz
{
    public class ServiceAnalytics_Google : IServiceAnalytics
    {
        public void LogEvent(string name)
        {
        }

        public void LogEvent(string name, Dictionary<string, string> dict)
        {
        }

        public void ViewEvent(string name)
        {
        }
    }
}
